using System.Collections.Generic;
using UnityEngine;


namespace Audio
{
/// <summary>
/// Single shared instance. It keeps every playing source so that mute and volume changes also reach
/// sounds that are already playing.
/// </summary>
public class SoundManager
{	
	/// <summary>
	/// IsMuted starts false, so a saved mute of true goes through the Muted setter and also
	/// silences NGUI. A saved false changes nothing.
	/// </summary>
	protected SoundManager()
	{
		//	Subscribe for notifications
		EventBus.Subscribe<GameSettings.Options, object>(NotifyCode.SettingsChanged, OnMessage);
		
		//	Load initial mute state
		Muted = GameSettings.Instance.hasOptionActive(GameSettings.Options.SOUND_MUTE);
	}	
	
	public static readonly SoundManager Instance = new SoundManager();
	
	protected bool IsMuted = false;
	
	protected LinkedList<AudioSource> ActiveSources = new LinkedList<AudioSource>();
	protected float MasterVolume = GameSettings.Instance.GameVolume;
	
	private void OnMessage(GameSettings.Options opt, object data)
	{
		if (opt == GameSettings.Options.SOUND_MUTE)
		{
			// data must be a boxed bool; any other type throws on the cast.
			Muted = (bool)data;
		}
	}

	#region Attach audio sources

	/// <summary>
	/// Attaches the audio source
	/// </summary>
	/// <param name="src">Source</param>
	public void RegisterSource(AudioSource src)
	{
		if (src != null)
		{
			// There is no duplicate check, so a source added twice needs two removals.
			ActiveSources.AddLast(src);
		}
	}
	
	protected void OnComponentEvent(AudioComponent obj, AudioComponentEvent eventID)
	{
		if (eventID == AudioComponentEvent.Destroy)
		{
			//	Unsubscribe event
			obj.Listner -= OnComponentEvent;
			
			//	Delete audio source
			UnregisterSource(obj.audio);
		}
	}

	#endregion

	#region Play / Stop

	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='id'>
	/// Id.
	/// </param>
	public bool TryPlay(string id)
	{
		Sound snd = ResourceManager.Get.GetSound(id);
		return PlaySound(snd) != null;
	}
	
	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='sound'>
	/// Sound.
	/// </param>
	public GameObject PlaySound(Sound sound)
	{
		if (sound != null && sound.Clip != null)
		{
			return PlaySound(sound, sound.Clip.length);
		}
		
		return null;
	}

	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='sound'>
	/// Sound.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	public GameObject PlaySound(Sound sound, float time)
	{
		return PlaySound(sound, time, true);
	}

	/// <summary>
	/// Play the specified sound, time and attach.
	/// </summary>
	/// <param name='sound'>
	/// Sound.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	/// <param name='autoDispose'>
	/// Auto dispose.
	/// </param>
	public GameObject PlaySound(Sound sound, float time, bool autoDispose)
	{
		if (sound == null || sound.Clip == null)
		{
			return null;
		}
		
		GameObject obj = new GameObject("SoundObject");		
		obj.transform.position = Vector3.zero;
		obj.AddComponent<AudioSource>();	//	Make source
		
		AudioComponent audioComponent = obj.AddComponent<AudioComponent>();
		// Sources leave ActiveSources only through this Destroy event or through UnregisterSource.
		audioComponent.Listner += OnComponentEvent;
		audioComponent.BaseVolume = sound.Volume;
		
		obj.audio.playOnAwake = false;
		obj.audio.clip = ~sound;	//	Set clip
		// For example, master 0.5 and sound 0.8 give 0.4. BaseVolume keeps the 0.8 so SetVolume
		// can recompute the level later.
		obj.audio.volume = MasterVolume * sound.Volume;	//	Set volume
		
		obj.audio.loop = sound.Loop;
		
		//	Start playing manually
		obj.audio.Play();
		
		//	Mute if needed
		obj.audio.mute = IsMuted;

		//	Delete object after the clip expred
		if (autoDispose)
		{
			// time is in seconds. PlaySound(Sound) passes the clip length, so a 2.5 s looping clip is
			// still destroyed after 2.5 s.
			Object.Destroy(obj, time);
		}
		
		//	Attach to non-stop list.
		RegisterSource(obj.audio);
		
		return obj;
	}
	
	#endregion

	/// <summary>
	/// Deattachs the source
	/// </summary>
	/// <param name="src">Source</param>
	public void UnregisterSource(AudioSource src)
	{
		if (src != null)
		{
			ActiveSources.Remove(src);
		}
	}
	
	/// <summary>
	/// Sets the mute.
	/// </summary>
	/// <param name='mute'>
	/// Mute.
	/// </param>
	public void SetMuted(bool mute)
	{
		IsMuted = mute;
		LinkedListNode<AudioSource> sourceNode = ActiveSources.First;
		while (sourceNode != null)
		{
			sourceNode.Value.mute = mute;
			sourceNode = sourceNode.Next;
		}
	}

	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name='vol'>
	/// Volume.
	/// </param>
	public void SetVolume(float vol)
	{
		MasterVolume = vol;
		LinkedListNode<AudioSource> sourceNode = ActiveSources.First;
		while (sourceNode != null)
		{
			AudioComponent audio = sourceNode.Value.GetComponent<AudioComponent>();
			
			if (audio != null)
			{
				sourceNode.Value.volume = audio.BaseVolume*vol;
			}
			else
			{
				// A source registered without an AudioComponent gets the master volume alone.
				sourceNode.Value.volume = vol;
			}
			
			sourceNode = sourceNode.Next;
		}
	}
	
	public void Reset()
	{
		
	}
	
	#region Properties
	/// <summary>
	/// Gets or sets a value indicating whether this instance is mute.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is mute; otherwise, <c>false</c>.
	/// </value>
	public bool Muted
	{
		get
		{
			return IsMuted;
		}
		set
		{
			// Only an actual change reaches NGUI and the sources.
			if (IsMuted != value)
			{
				// NGUI sounds are switched fully on or off here, apart from Volume.
				NGUITools.soundVolume = !value ? 1 : 0;
				SetMuted(value);
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the volume.
	/// </summary>
	/// <value>
	/// The volume.
	/// </value>
	public float Volume
	{
		get
		{
			return MasterVolume;
		}
		set
		{
			// The value is clamped to 0..1, so 1.3 becomes 1. An unchanged value skips the walk
			// over the sources.
			float v = Mathf.Clamp01(value);
			if (MasterVolume != v)
			{
				SetVolume(v);
			}
		}
	}
	#endregion
	
}
}
