using UnityEngine;

/// <summary>
/// The voice of a wandering animal: a random bleat when it stops walking, a random action sound
/// when it is clicked. A list with no clips stays silent.
/// </summary>
public class SheepBleater : MonoBehaviour {

    public AudioClip[] bleaterSounds;
    public AudioClip[] actionSounds;

    public void PlayBleater()
    {
        PlayRandom(bleaterSounds);
    }

    public void PlayActionSound()
    {
        PlayRandom(actionSounds);
    }

    private static void PlayRandom(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
        {
            return;
        }
        AudioClip clip = clips[Random.Range(0, clips.Length)];
        if (clip != null)
        {
            Audio.SoundManager.Instance.PlaySound(new Audio.Sound(clip));
        }
    }
}
