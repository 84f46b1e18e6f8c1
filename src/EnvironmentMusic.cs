/*
 * Plays a random track from its playlist when enabled if the app is unblocked, and listens for
 * blocker removal while enabled. BlockerRemoved is static and only sets the shared reset flag.
 * LateUpdate consumes the flag and starts another random track.
 */
using UnityEngine;
using Audio;               

public class EnvironmentMusic : MonoBehaviour
{
    public AudioClip[] playList;
	/// <summary>
	/// Static, so the flag is shared by every instance; the first instance whose LateUpdate sees it
	/// plays a track and clears it.
	/// </summary>
	static public bool reset = false;
    void OnEnable()
    {
        EventManager.GetEvent(EventId.BlockerRemove, new Callback(BlockerRemoved));
        
        if (NetworkController.Instance.IsAppUnblocked)
        {
            PlayNext();
        }
    }

    private void OnDisable()
    {
        EventManager.UnregisterEvent(EventId.BlockerRemove, new Callback(BlockerRemoved));
    }

    private void PlayNext()
    {
        if (playList != null && playList.Length > 0)
        {
            // Random.Range with int bounds excludes the upper one, so any index from 0 to Length -
            // 1 can be picked.
            AudioClip clip = playList[Random.Range(0, playList.Length)];
            Sound s = new Sound(clip);
            MusicManager.Instance.PlaySound(s);
        }
    }

	private void LateUpdate()
	{
		if(reset)
		{
			PlayNext();
			reset = false;
		}
	}

    /// <summary>
    /// Any instance can be reached through this static method.
    /// </summary>
    public static void BlockerRemoved()
    {
        // Flags a replay once the app reports being unblocked, unless music already plays.
        if (NetworkController.Instance.IsAppUnblocked && !MusicManager.Instance.IsPlaying)
        {
            reset = true;
        }
    }
}
