/*
 * Drives the settings, credits and rate-us screens through the UI, advancing frames with
 * PlayerLoop so the screens can appear and update. OpenSettings is the shared entry: it opens the
 * settings form from the splash view and returns it after five frames. Tests that change
 * Application.systemLanguage put it back in finally.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : ServerTest
{
	static SettingsForm OpenSettings(GUIController gui)
	{
		var splash = gui.viewSplash.GetComponent<MainMenuForm>();
		splash.SM_ShowSettings();
		PlayerLoop.RunFrames(5);
		return splash.settings.GetComponent<SettingsForm>();
	}

	[Fact]
	public void SoundMusicAndTheChosenLanguageAreKeptAfterARestartAndArabicIsReported()
	{
		var settings = OpenSettings(StartMenu());
		Assert.Equal("English", settings.buttonLanguage.GetComponentInChildren<UILabel>().text);
		settings.buttonMusic.SendMessage("OnClick");
		settings.buttonSound.SendMessage("OnClick");
		settings.buttonLanguage.SendMessage("OnClick");
		PlayerLoop.RunFrames(2);
		// Opening the language button builds the language grid, and after two frames its
		// checkboxes exist, so the Arabic one can be picked by its code.
		var arabic = settings.languageGrid.GetComponentsInChildren<LanguageCheckboxValue>().Single(c => c.language == "ar");
		arabic.SendMessage("OnClick");
		PlayerLoop.RunFrames(30);

		Assert.True(RTLSupport.IsArabicCurrent());
		Assert.Equal("Arabic", settings.buttonLanguage.GetComponentInChildren<UILabel>().text);
		Assert.False(settings.languageSelector.activeSelf);

		// After the restart the same choices must come back from storage: the music and sound
		// toggles read unchecked and MUSIC_MUTE is still active.
		RestartPlayer();
		settings = OpenSettings(StartMenu());

		Assert.Equal("ar", Localization.instance.currentLanguage);
		Assert.True(RTLSupport.IsArabicCurrent());
		Assert.Equal("Arabic", settings.buttonLanguage.GetComponentInChildren<UILabel>().text);
		Assert.False(settings.buttonMusic.isChecked);
		Assert.False(settings.buttonSound.isChecked);
		Assert.True(GameSettings.Instance.hasOptionActive(GameSettings.Options.MUSIC_MUTE));
	}

	static string FirstCreditsTitle(GUIController gui)
	{
		gui.SM_ShowCreditsForm();
		PlayerLoop.RunFrames(10);
		var panel = gui.viewCredits.GetComponent<CreditsForm>().panel.transform;
		// The credits panel must hold exactly two blocks, and the title is read from a named child
		// label of the first block.
		Assert.Equal(2, panel.childCount);
		return panel.GetChild(0).Find(StringTable.Get(1168685968)).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheCreditsShowTheBlocksOfTheCreditsDataInTheChosenLanguage()
	{
		var gui = StartMenu();
		Assert.Equal("Development", FirstCreditsTitle(gui));
		Assert.Equal("Credits", GlobalController.Instance.GetCurrentView());

		gui.ShowSplash();
		var settings = OpenSettings(gui);
		settings.buttonLanguage.SendMessage("OnClick");
		PlayerLoop.RunFrames(2);
		// No frames run after picking German; the ten frames inside FirstCreditsTitle are what let
		// the credits rebuild in the new language.
		settings.languageGrid.GetComponentsInChildren<LanguageCheckboxValue>().Single(c => c.language == "de").SendMessage("OnClick");
		Assert.Equal("Entwicklung", FirstCreditsTitle(gui));
	}

	[Fact]
	public void ADeviceInALanguageTheGameLacksStartsInTheDefaultLanguage()
	{
		// Dutch stands as a language the game lacks, so startup must fall back to English.
		Application.systemLanguage = SystemLanguage.Dutch;
		try
		{
			var settings = OpenSettings(StartMenu());
			Assert.Equal("en", Localization.instance.currentLanguage);
			Assert.Equal("English", settings.buttonLanguage.GetComponentInChildren<UILabel>().text);
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	/// <summary>
	/// Returns null when no popup is open or when the top popup is not the rate-us prompt.
	/// </summary>
	static RateUsPopup Prompt() { return PopupStack.popupsOpen ? PopupStack.CurrentPopup.GetComponent<RateUsPopup>() : null; }

	[Fact]
	public void TheRateUsPromptComesWithTheFirstGamePlayedAndItsButtonsPutTheNextOneOff()
	{
		var gui = SignIn("Rater");
		gui.SM_ShowLobby();
		PlayerLoop.RunFrames(5);
		Assert.Null(Prompt());

		// A game won on another device: the rival gives it up.
		var rival = new OtherPlayer(server, "Quitter");
		// The rival sets up a game against this player's userId. The playerTurn value it returns
		// is then used as the challenge id.
		string game = rival.Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "1", "gameType", "0").GetProperty("playerTurn").ToString();
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/setup", "challengeId", game, "team", "2");
		rival.Call("game/quit", "challengeId", game);
		// Waits until no preference update is pending and gamesPlayed has reached one from the
		// forfeited game.
		RunUntil(() => !NetworkController.Instance.UpdatePreferences() && PlayerPrefsExt.GetEncryptedInt("gamesPlayed") == 1);
		gui.SM_ShowProfile();
		gui.SM_ShowLobby();
		Assert.True(RunUntil(() => Prompt() != null));
		Assert.True(Prompt().isAuto);

		// Cancelling counts one prompt and schedules the next one for tomorrow. Rating afterwards
		// resets the count and moves the next prompt a year ahead.
		Prompt().SM_OnCancelRateUs();
		PlayerLoop.RunFrames(5);
		Assert.Null(Prompt());
		Assert.Equal(1, PlayerPrefsExt.GetInt(PrefsKeys.RateUsCount));
		Assert.Equal(DateTime.Now.AddDays(1).Date, DateTime.Parse(PlayerPrefsExt.GetString(PrefsKeys.RateUsNextPopup)).Date);

		gui.viewLobby.GetComponent<RateUsController>().OnClick();
		Prompt().SM_RateUs();
		Assert.Equal(0, PlayerPrefsExt.GetInt(PrefsKeys.RateUsCount));
		Assert.Equal(DateTime.Now.AddDays(365).Date, DateTime.Parse(PlayerPrefsExt.GetString(PrefsKeys.RateUsNextPopup)).Date);
	}
}
