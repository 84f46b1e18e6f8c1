/*
 * Reports its own creation and destruction to a listener delegate, passing itself and an event
 * kind, and carries a clamped base volume and a resource id.
 */
using UnityEngine;
using Audio;
using System;

public class AudioComponent : MonoBehaviour
{
    protected AudioComponentListener m_pAudioComponentListener;
    protected float m_fBaseVolume = 1.0f;
    protected string m_szResourceId = string.Empty;

    public float BaseVolume
    {
        get { return m_fBaseVolume; }
        // Clamps into the 0 to 1 range, so 1.3 becomes 1.0 and -0.5 becomes 0.
        set { m_fBaseVolume = Math.Max(Math.Min(1.0f, value), 0.0f); }
    }
    public AudioComponentListener Listner
    {
        get { return m_pAudioComponentListener; }
        set { m_pAudioComponentListener = value; }
    }
    public string ResourceId
    {
        get { return m_szResourceId; }
        set { m_szResourceId = value; }
    }

    /// <summary>
    /// Fires only when the game object has an audio component and a listener is already set at this
    /// point; otherwise the Create event is dropped.
    /// </summary>
    void Awake()
    {
        if (audio != null)
        {
            if (m_pAudioComponentListener != null)
            {
                m_pAudioComponentListener(this, AudioComponentEvent.Create);
            }
        }
    }

    void OnDestroy()
    {
        if (audio != null)
        {
            if (m_pAudioComponentListener != null)
            {
                m_pAudioComponentListener(this, AudioComponentEvent.Destroy);
            }
        }
    }
}
