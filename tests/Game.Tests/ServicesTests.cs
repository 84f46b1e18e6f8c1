/*
 * Tests two services. ResourcesHelper loads configs and textures, and part of a texture path
 * resolves by Application.platform. GameSettings mute options reach SoundManager and MusicManager
 * and are stored in prefs. Both tests change process-wide state and restore it in finally blocks,
 * so later tests start unchanged.
 */
using System.IO;
using Audio;
using UnityEngine;
using Xunit;

public class ServicesTests : PlayerTest
{
	[Fact]
	public void ConfigsLoadFromResourcesAndThePlatformPartOfAPathFollowsTheDevice()
	{
		var config = ResourcesHelper.Load("TeamColorsConfig", typeof(TextAsset)) as TextAsset;
		Assert.Contains("<TeamColorsConfig>", config.text);

		string path = "Textures/" + StringTable.Get(1168641690) + "bg";
		Assert.Equal(StringTable.Get(1168641916) + "bg", ResourcesHelper.Load(path).name);
		// The same path now resolves to a different texture. The finally block resets the platform
		// even if the assert fails, so Android does not leak into other tests.
		Application.platform = RuntimePlatform.Android;
		try
		{
			Assert.Equal(StringTable.Get(1168641905) + "bg", ResourcesHelper.Load(path).name);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
		// Given the Texture2D type, the load returns the asset named by the path's own segment,
		// unlike the untyped load above.
		Assert.Equal(StringTable.Get(1168641690) + "bg", ResourcesHelper.Load(path, typeof(Texture2D)).name);
	}

	[Fact]
	public void SoundAndMusicOptionsReachTheirManagers()
	{
		GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, false);
		GameSettings.Instance.setOption(GameSettings.Options.MUSIC_MUTE, false);
		var clip = Resources.Load<AudioClip>("Sounds/click");
		var playing = SoundManager.Instance.PlaySound(new Sound(clip), 10f);
		Assert.True(MusicManager.Instance.PlaySound(new Sound(clip)));
		try
		{
			// Muting sound also mutes the clip that is already playing, and music stays unmuted,
			// because each option reaches only its own manager.
			GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, true);
			Assert.True(SoundManager.Instance.Muted);
			Assert.True(playing.audio.mute);
			Assert.False(MusicManager.Instance.Muted);

			GameSettings.Instance.setOption(GameSettings.Options.MUSIC_MUTE, true);
			Assert.True(MusicManager.Instance.Muted);
			Assert.True(SoundManager.Instance.PlaySound(new Sound(clip), 10f).audio.mute);
			Assert.Contains("\"SOUND_MUTE\":true", PlayerPrefsExt.GetString("optionSettings"));

			GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, false);
			Assert.False(playing.audio.mute);
		}
		finally
		{
			GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, false);
			GameSettings.Instance.setOption(GameSettings.Options.MUSIC_MUTE, false);
			MusicManager.Instance.Stop();
		}
	}
}
