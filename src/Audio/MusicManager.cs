/*
 * Plays one looping music track at a time through a singleton. PlaySound first destroys any
 * current player object, then builds a new one with an AudioSource and AudioComponent, using
 * master volume times the sound's own volume. The mute flag follows the MUSIC_MUTE option from the
 * event bus. Muted and Volume store their value and change the live source only while it plays.
 */
using System;
using UnityEngine;

namespace Audio
{

public class MusicManager
{
	protected GameObject musicObject;
	protected bool isMuted = false;
	/// <summary>
	/// Read once when the singleton is built, so GameSettings.Instance must exist by first use of
	/// MusicManager.
	/// </summary>
	protected float masterVolume = GameSettings.Instance.musicVolume;

	protected MusicManager()
	{
		// Only the MUSIC_MUTE option has an effect, and its value is cast to bool.
		EventBus.AddEvent<GameSettings.Options, object>("change_option", handleEvent);
		isMuted = GameSettings.Instance.hasOptionActive(GameSettings.Options.MUSIC_MUTE);
	}

	public static readonly MusicManager Instance = new MusicManager();

	/// <summary>
	/// Detaches this handler from a component once it reports Destroy.
	/// </summary>
	protected void OnComponentEvent(AudioComponent src, AudioComponentEvent evnt)
	{
		if (evnt == AudioComponentEvent.Destroy)
		{
			src.Listner -= OnComponentEvent;
		}
	}

	void handleEvent(GameSettings.Options key, object value)
	{
		if (key == GameSettings.Options.MUSIC_MUTE)
		{
			Muted = (bool) value;
		}
	}

	public bool Play(string resource)
	{
		Sound sound = ResourceManager.Get.GetSound(resource);
		return PlaySound(sound);
	}

	public bool PlaySound(Sound sound)
	{
		if (sound == null)
		{
			return false;
		}

		Stop();

		musicObject = new GameObject("MusicPlayer");
		musicObject.transform.position = Vector3.zero;

		musicObject.AddComponent<AudioSource>();

		AudioComponent comp = musicObject.AddComponent<AudioComponent>();
		comp.Listner += OnComponentEvent;
		comp.BaseVolume = sound.Volume;

		musicObject.audio.playOnAwake = false;
		musicObject.audio.clip = ~sound;
		musicObject.audio.volume = masterVolume * sound.Volume;
		musicObject.audio.loop = true;
		musicObject.audio.Play();

		musicObject.audio.mute = isMuted;

		return true;
	}

	public bool Stop()
	{
		if (musicObject == null)
		{
			return false;
		}

		if (musicObject.audio != null && musicObject.audio.isPlaying)
		{
			musicObject.audio.Stop();
		}

		UnityEngine.Object.Destroy(musicObject);
		musicObject = null;

		return true;
	}

	public bool IsPlaying
	{
		get
		{
			return musicObject != null && musicObject.audio.isPlaying;
		}
	}

	public bool Muted
	{
		// The flag is kept even when nothing plays, so the next PlaySound uses it.
		set
		{
			isMuted = value;
			if (IsPlaying)
			{
				musicObject.audio.mute = value;
			}
		}
		get
		{
			return isMuted;
		}
	}

	public float Volume
	{
		set
		{
			// Clamped to the range 0 to 1, so 1.5 becomes 1. The live volume is recomputed as this
			// value times the component's BaseVolume, the same product PlaySound uses.
			masterVolume = Math.Max(Math.Min(1.0f, value), 0.0f);
			if (IsPlaying)
			{
				AudioComponent comp = musicObject.GetComponent<AudioComponent>();
				if (comp != null)
				{
					musicObject.audio.volume = masterVolume * comp.BaseVolume;
				}
				else
				{
					musicObject.audio.volume = masterVolume;
				}
			}
		}
		get
		{
			return masterVolume;
		}
	}

	public AudioClip GetClip()
	{
		if (musicObject != null)
			return musicObject.audio.clip;

		return null;
	}
}
}
