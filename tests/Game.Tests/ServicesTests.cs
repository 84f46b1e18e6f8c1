using System.IO;
using Audio;
using UnityEngine;
using Xunit;

public class ServicesTests : PlayerTest
{
	static readonly Color HostMain = new Color32(40, 90, 200, 255);
	static readonly Color GuestMain = new Color32(200, 50, 40, 255);
	static readonly Color HostGreen = new Color32(50, 170, 70, 255);

	[Fact]
	public void ConfigsLoadFromResourcesAndThePlatformPartOfAPathFollowsTheDevice()
	{
		var config = ResourcesHelper.Load("TeamColorsConfig", typeof(TextAsset)) as TextAsset;
		Assert.Contains("<TeamColorsConfig>", config.text);

		string path = "Textures/" + StringTable.Get(1168641690) + "bg";
		Assert.Equal(StringTable.Get(1168641916) + "bg", ResourcesHelper.Load(path).name);
		Application.platform = RuntimePlatform.Android;
		try
		{
			Assert.Equal(StringTable.Get(1168641905) + "bg", ResourcesHelper.Load(path).name);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
		Assert.Equal(StringTable.Get(1168641690) + "bg", ResourcesHelper.Load(path, typeof(Texture2D)).name);
	}

	[Fact]
	public void ATeamsColourIsTheOneChosenInTheStoreElseItsMainColour()
	{
		Assert.Equal(HostMain, TeamHelper.GetTeamColor(Team.TEAM_1));
		Assert.Equal(GuestMain, TeamHelper.GetTeamColor(Team.TEAM_2));
		Assert.Equal(Color.white, TeamHelper.GetTeamColor(Team.NONE));

		var go = PlayerLoop.CreateSceneObject("colour", typeof(TeamColorButton), typeof(UIToggle));
		go.SetActive(true);
		var button = go.GetComponent<TeamColorButton>();
		button.TeamColor = TeamColorsConfig.Instance.GetTeamColorsList(Team.TEAM_1).Find(c => !c.main);
		Assert.False(go.GetComponent<UIToggle>().value);
		button.SM_OnActivate(true);

		Assert.Equal(HostGreen, TeamHelper.GetTeamColor(Team.TEAM_1));
		Assert.Equal(GuestMain, TeamHelper.GetTeamColor(Team.TEAM_2));
		button.TeamColor = button.TeamColor;
		Assert.True(go.GetComponent<UIToggle>().value);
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
