/*
 * Plays an audio clip once at Start and destroys that sound's instance when the DICTIONARY_CLEARED
 * event fires while the object is enabled.
 */
using UnityEngine;
using Audio;

public class PlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    private GameObject soundInstance;

    public bool ignoreActiveAnimation;

    public void OnEnable()
    {
        EventManager.AddListener("DICTIONARY_CLEARED", DictionaryClearedEventHandler);
    }

    public void OnDisable()
    {
        EventManager.RemoveListener("DICTIONARY_CLEARED", DictionaryClearedEventHandler);
    }

    private void Start()
    {
        Audio.Sound sound = new Audio.Sound(audioClip);

        // Sound plays only if an ActiveAnimation on this object is playing at Start or
        // ignoreActiveAnimation is set; otherwise soundInstance stays null.
        if ((GetComponent<ActiveAnimation>() != null && GetComponent<ActiveAnimation>().isPlaying) || ignoreActiveAnimation)
        {
            soundInstance = SoundManager.Instance.PlaySound(sound);
        }
    }

    public void DictionaryClearedEventHandler()
    {
        if (soundInstance != null)
        {
            Destroy(soundInstance);
        }
    }
}
