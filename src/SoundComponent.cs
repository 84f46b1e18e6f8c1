/*
 * Plays an ambient sound clip when its object wakes. With TypeOfPlaying.Always it plays once, or
 * loops, in which case the looping sound object is kept so it can be destroyed on UnloadLevel or,
 * with autoDestroySound, when this component is destroyed. With TypeOfPlaying.Delay it reschedules
 * itself through Invoke at random intervals, optionally picking a random clip and firing two
 * LightFlash events a quarter second apart.
 */
using System;
using Audio;
using UnityEngine;

public class SoundComponent : MonoBehaviour
{
    public AudioClip sound;
    public float volume = 1.0f;
    
    public bool loop; 

    public TypeOfPlaying typePlaying;
    public float minDelay;
    public float maxDelay = 1.0f;

    public bool playEffectWithSound = false;
    private Sound _sound;

    public int countOfSounds;
    public AudioClip[] soundsForRandomPlay;

    private GameObject _loopSound;

    public bool autoDestroySound;
    
    void Awake()
    {
        // Without a clip nothing is set up, including delayed playback.
        if (sound == null)
            return;

        _sound = new Sound(sound);
        _sound.Volume = volume;
        if (typePlaying == TypeOfPlaying.Always)
        {
            if (loop) 
            {
                _sound.Loop = true;
                _loopSound = SoundManager.Instance.PlaySound(_sound, sound.length);
            }
            else
                SoundManager.Instance.PlaySound(_sound);
        }
        else if (typePlaying == TypeOfPlaying.Delay)
        {
            Invoke("IM_PlayDelay", UnityEngine.Random.Range(minDelay, maxDelay));
        }
    }

    void OnEnable()
    {
        EventBus.AddListener(EventId.UnloadLevel, UnloadLevel);
    }

    void OnDisable()
    {
        EventBus.RemoveListener(EventId.UnloadLevel, UnloadLevel);
    }

    void OnDestroy()
    {
        if (autoDestroySound)
            GameObject.Destroy(_loopSound);
    }

    void UnloadLevel()
    {
        if (_loopSound != null)
        {
            GameObject.Destroy(_loopSound);
        }
    }

    void IM_PlayLoop()
    {
        SoundManager.Instance.PlaySound(_sound);
        Invoke("IM_PlayLoop", sound.length);
    }

    void IM_PlayDelay()
    {
        // Plays only when there is no HUD or its in-game camera is active, but the next play is
        // scheduled either way.
        if (HUD.Instance == null || (HUD.Instance != null && HUD.Instance.inGameCameraObj.activeSelf))
        {
            if (soundsForRandomPlay.Length > 0)
            {
                _sound = new Sound(soundsForRandomPlay[UnityEngine.Random.Range(0, soundsForRandomPlay.Length)]);
            }
            SoundManager.Instance.PlaySound(_sound);
            if (playEffectWithSound)
            {
                EventBus.SendEvent(EventId.LightFlash);
                Invoke("IM_SecondBlick", 0.25f);
            }
        }
        // The next gap is a random delay plus the length of sound, not of any random clip chosen;
        // with minDelay 0, maxDelay 1 and a 3-second clip, the next play comes 3 to 4 seconds
        // later.
        var newDelay = UnityEngine.Random.Range(minDelay, maxDelay) + sound.length;
        Invoke("IM_PlayDelay", newDelay);
    }

    void IM_SecondBlick()
    {
        EventBus.SendEvent(EventId.LightFlash);
    }
}
