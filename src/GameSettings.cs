/*
 * Holds the game's fixed tuning values, colours and URLs, plus a lazily built singleton that keeps
 * the player's options in a table saved as JSON through PlayerPrefsExt. The Instance getter loads
 * that table and the music mute flag. It then picks a language from the stored choice or the
 * device, passes it to Localization and subscribes to the settings form's language event. Options
 * are read with getOption or hasOptionActive and written with the setOption overloads, each of
 * which raises OPTION_CHANGED and saves the whole table. The other methods open web pages with the
 * chosen language appended, switch the screen mode and build a share link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Neon;



[System.Serializable]
public partial class GameSettings {
    /// <summary>
    /// Page paths such as FORGOT_PASSWORD_URL and RESET_PASSWORD_URL are appended to baseUrl,
    /// followed by LANGUAGE_QUERY and the language code; for example guide with fr gives
    /// guide/?lang=fr.
    /// </summary>
    public const string FORGOT_PASSWORD_URL = "guide";
    public const string NEWS_PAGE = "news";
    public const string RESET_PASSWORD_URL = "reset-password-request";
    public const string LANGUAGE_QUERY = "/?lang=";
    public const string EPIC_ARENA_ITUNES_URL = "https://itunes.apple.com/app/epic-arena/idYOUR_APP_ID?ls=1&mt=8";
    public const string EPIC_ARENA_GOOGLE_URL = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
    public const string EPIC_ARENA_EMAIL_URL = "http://www.game-portal.example/email-invite";
    public readonly float MAX_TIME_CONNECTION;
    public readonly float MAX_RETRY_CONNECTION_TIME;
    public readonly int MAX_COINS_BONUS_100_GOLD;
    public readonly int MAX_COINS_BONUS_250_GOLD;
    public readonly float MAX_TIME_PROCESSING_ANIMATION;
    public readonly float MAX_TIME_LEVEL_UP_ANIMATION;
    public readonly float MAX_INITIAL_DELAY_FOR_AUTOSAVE;
    public readonly float MAX_TIME_TO_LOAD_TILES;
    public readonly float MAX_TIME_TO_LOAD_TILES_ON_TOURNAMENT;
    public readonly float[] STUCK_TIMES;
    public readonly float GAME_SPEED;
    public readonly float GAME_SPEED_ANIM;
    public readonly int MAX_LEVELS_UNDO;
    public readonly int MAX_CARDS_SHOWN_IN_CAST_MENU;
    public readonly int MAX_TILES_IN_AOE;
    public readonly int MAX_LEVELS_TO_CALCULATE_PLAYER_POWER;
    public readonly float RETRY_TIME_TO_LOAD_TILES;
    public readonly float MIN_INITIAL_DELAY_FOR_TRIBUTE;
    public readonly float MAX_INITIAL_DELAY_FOR_TRIBUTE;
    public static readonly float MIN_TIME_TO_SHOW_PERMADEATH_CARD;
    public static readonly float ANIMFACTOR;
    /// <summary>
    /// Keyed by two-letter strings, with only the two entries set in the static constructor; any
    /// other key misses, so readers need TryGetValue or ContainsKey.
    /// </summary>
    public static readonly Dictionary<string,int> CARDS_PER_LEVEL;
    public static readonly string BASE_URL;
    public static readonly int MASTER_SPOT_ID;
    public static readonly int MAX_CARDS_IN_DECK_FOR_LEVEL_1;
    public static readonly int MAX_CARDS_IN_DECK_FOR_LEVEL_2;
    public static readonly int MAX_CARDS_IN_DECK_FOR_LEVEL_3;
    public static readonly float MINIMUM_AI_DELAY_TIME;
    public static readonly string HELP_URL;
    public static readonly string NEWS_URL;
    public static readonly string GOOGLE_ANALYTICS_TRACKING_ID;
    public static readonly string STREAM_URL;
    /// <summary>
    /// Working language code. It stays "en" until isDeviceLanguageAvailable or
    /// isSupportedLanguage(string) overwrites it, and Instance stores it as the fallback choice.
    /// </summary>
    public string currentLanguage = "en";
    public bool isAnimating;
    public bool isPickingMove;
    public bool isTrainMode;
    public bool DONT_USE_ANIMATIONS;
    public bool IS_DEVELOPER_BUG_FIX_MODE;
    public bool musicIsActive;

    public readonly Color32 COHERENT2_GREEN;
    public readonly Color32 COHERENT2_RED;
    public readonly Color32 COHERENT2_YELLOW;
    public readonly Color32 COHERENT2_WHITE;
    public readonly Color32 COHERENT2_LIGHT_GREY;
    public readonly Color32 COHERENT2_BLUE;
    public readonly Color32 COHERENT2_GREY;

    /// <summary>
    /// Starts true, which matches the stored default of 1 read in Instance, so a first run writes
    /// nothing back.
    /// </summary>
    private bool _musicIsMuted = true;

    public bool musicIsMuted
    {
        get { return _musicIsMuted; }
        // Writes only on a real change, storing 1 for muted and 0 for unmuted, then saves at once.
        // Example: a stored 0 at startup turns true into false and writes 0 back; with nothing
        // stored the default 1 gives true and nothing is written.
        set {
            if (_musicIsMuted != value)
            {
                _musicIsMuted = value;
                PlayerPrefsExt.SetInt("musicIsMuted", !_musicIsMuted ? 0 : 1);
                PlayerPrefsExt.Save();
            }
        }
    }

    /// <summary>
    /// Set by the Instance getter; isDeviceLanguageAvailable and the parameterless
    /// isSupportedLanguage read it directly, so they need it set first.
    /// </summary>
    static GameSettings _instance;

    /// <summary>
    /// Language code to English name, thirteen entries; isSupportedLanguage(string) accepts a code
    /// only if it is a key here.
    /// </summary>
    public readonly Dictionary<string,string> supportedLanguages = new Dictionary<string,string>() {
        {"en","English"},
        {"de","German"},
        {"es","Spanish"},
        {"fr","French"},
        {"pt","Portuguese"},
        {"ru","Russian"},
        {"uk","Ukrainian"},
        {"tr","Turkish"},
        {"ar","Arabic"},
        {"he","Hebrew"},
        {"zh","Chinese"},
        {"ko","Korean"},
        {"ja","Japanese"}
    };

    /// <summary>
    /// Device language to code, twelve entries; any device language not listed, Hebrew among them,
    /// makes isDeviceLanguageAvailable return false.
    /// </summary>
    public readonly Dictionary<SystemLanguage, string> systemSupportedLanguages = new Dictionary<SystemLanguage, string>() {
        {SystemLanguage.English, "en"},
        {SystemLanguage.Russian, "ru"},
        {SystemLanguage.German, "de"},
        {SystemLanguage.French, "fr"},
        {SystemLanguage.Portuguese, "pt"},
        {SystemLanguage.Ukrainian, "uk"},
        {SystemLanguage.Spanish, "es"},
        {SystemLanguage.Arabic, "ar"},
        {SystemLanguage.Chinese, "zh"},
        {SystemLanguage.Korean, "ko"},
        {SystemLanguage.Japanese, "ja"},
        {SystemLanguage.Turkish, "tr"}
    };

    private string baseUrl = "http://www.game-portal.example/index.php/";
    /// <summary>
    /// Numbered from 1, but the option table stores entries under the member name from ToString,
    /// such as LANGUAGE, so renaming a member orphans the value already saved under the old name.
    /// </summary>
    public enum Options { SOUND_MUTE = 1, MUSIC_MUTE, LANGUAGE, CAMERA_FOLLOW_ON_ACTION };
    /// <summary>
    /// Maps option name to value. As Instance fills it, LANGUAGE holds a string and the two mutes
    /// and CAMERA_FOLLOW_ON_ACTION hold bools; it is replaced by the parsed JSON in Instance and
    /// written back whole by Save.
    /// </summary>
    private Hashtable _optionSettings = new Hashtable();
    private bool _isCameraFollowingActionActive;
    private string _languageCode;

    public GameSettings()
    {
        MAX_TIME_CONNECTION = 15f;
        MAX_RETRY_CONNECTION_TIME = 50f;
        MAX_COINS_BONUS_100_GOLD = 30;
        MAX_COINS_BONUS_250_GOLD = 5;
        MAX_TIME_PROCESSING_ANIMATION = 5f;
        MAX_TIME_LEVEL_UP_ANIMATION = 10f;
        MAX_INITIAL_DELAY_FOR_AUTOSAVE = 5f;
        MAX_TIME_TO_LOAD_TILES = 60f;
        MAX_TIME_TO_LOAD_TILES_ON_TOURNAMENT = 60f;
        STUCK_TIMES = new float[] {10f, 30f, 365f};
        GAME_SPEED = 1f;
        GAME_SPEED_ANIM = 1f;
        MAX_LEVELS_UNDO = 3;
        MAX_CARDS_SHOWN_IN_CAST_MENU = 6;
        MAX_TILES_IN_AOE = 5;
        MAX_LEVELS_TO_CALCULATE_PLAYER_POWER = 100;
        MIN_INITIAL_DELAY_FOR_TRIBUTE = 0.4f;
        MAX_INITIAL_DELAY_FOR_TRIBUTE = 15f;

        COHERENT2_GREEN = new Color32(59, 213, 85, 255);
        COHERENT2_RED = new Color32(252, 80, 80, 255);
        COHERENT2_YELLOW = new Color32(255, 233, 0, 255);
        COHERENT2_WHITE = new Color32(255, 238, 188, 255);
        COHERENT2_LIGHT_GREY = new Color32(208, 206, 200, 255);
        COHERENT2_BLUE = new Color32(65, 153, 185, 255);
        COHERENT2_GREY = new Color32(160, 160, 160, 255);
    }

    static GameSettings()
    {
        ANIMFACTOR = 1f;
        MIN_TIME_TO_SHOW_PERMADEATH_CARD = 1f;
        CARDS_PER_LEVEL = new Dictionary<string,int>() {
            {"ko",10},
            {"tr",6}
        };
        BASE_URL = "http://www.game-portal.example/index.php/";
        MASTER_SPOT_ID = 15;
        MAX_CARDS_IN_DECK_FOR_LEVEL_1 = 20;
        MAX_CARDS_IN_DECK_FOR_LEVEL_2 = 60;
        MAX_CARDS_IN_DECK_FOR_LEVEL_3 = 600;
        MINIMUM_AI_DELAY_TIME = 30f;
        HELP_URL = "http://www.game-portal.example/index.php/support";
        NEWS_URL = "http://www.game-portal.example/index.php/news";
        GOOGLE_ANALYTICS_TRACKING_ID = TrackingServicesConfig.GOOGLE_ANALYTICS_TRACKING_ID;
        STREAM_URL = "http://stream.game-portal.example";
    }

	/// <summary>
	/// The first call builds the object and restores the preferences, and later calls return the
	/// same object. _instance must be assigned before the loading steps, since
	/// isDeviceLanguageAvailable reaches the option table through _instance.
	/// </summary>
	public static GameSettings Instance {
		get {
			if (_instance == null) {
				_instance = new GameSettings ();

				_instance._optionSettings = MiniJsonExtensions.hashtableFromJson (PlayerPrefsExt.GetString ("optionSettings", "{}"));
				_instance.musicIsMuted = PlayerPrefsExt.GetInt ("musicIsMuted", 1) == 1;
				if (_instance.isEditingMultiplayerOptions () && !_instance._optionSettings.Contains (Options.LANGUAGE.ToString ())) {
					_instance._optionSettings [Options.LANGUAGE.ToString ()] = _instance.currentLanguage;
				}
				// A fresh install takes the device's language when the game has it, else the default
				// (the language configs load from its folder); a stored choice is kept.
				if (!_instance.isDeviceLanguageAvailable () && _instance.getLanguage () == string.Empty) _instance._optionSettings [Options.LANGUAGE.ToString ()] = _instance.currentLanguage;
				// The texts show the stored language, and a language chosen in the settings is stored.
				Localization.instance.currentLanguage = _instance.getLanguage ();
				// Each change from the settings form goes through setOption, so it is saved and
				// raises OPTION_CHANGED; the listener is added once, together with the singleton.
				EventBus.AddListener<string> (GameEvent.SettingsForm_ChangedLanguage, language => _instance.setOption (Options.LANGUAGE, language));
				
				// These defaults fill options a first run lacks; they stay in memory until the
				// next Save, since Instance itself never saves.
				if (!_instance._optionSettings.Contains (Options.SOUND_MUTE.ToString ())) {
					_instance._optionSettings [Options.SOUND_MUTE.ToString ()] = false;
				}
				
				if (!_instance._optionSettings.Contains (Options.MUSIC_MUTE.ToString ())) {
					_instance._optionSettings [Options.MUSIC_MUTE.ToString ()] = false;
				}

				if (!_instance._optionSettings.Contains (Options.CAMERA_FOLLOW_ON_ACTION.ToString ())) {
					_instance._optionSettings [Options.CAMERA_FOLLOW_ON_ACTION.ToString ()] = true;
				}
			}
									
			return _instance;
		}
	}

	/// <summary>
	/// Takes a two-letter code as it is, or reduces a longer culture name to its parent (for
	/// example pt-BR to pt), and on a match also sets currentLanguage. An unknown culture name
	/// throws inside GetCultureInfo and gives false; lang must not be null, because Length is read
	/// outside the try.
	/// </summary>
	bool isSupportedLanguage(string lang) {
		string result;
		if (lang.Length == 2) {
			result = lang;
		} else {
			try {
				result = CultureInfo.GetCultureInfo (lang).Parent.Name;
			} catch {
				return false;
			}
		}
		
		if (supportedLanguages.ContainsKey (result)) {
			currentLanguage = result;
			return true;
		}
		return false;
	}

	/// <summary>
	/// On a hit it overwrites currentLanguage and fills LANGUAGE only when none is stored, so an
	/// earlier choice survives.
	/// </summary>
	public bool isDeviceLanguageAvailable() {
		SystemLanguage sysLang = Application.systemLanguage;
		
		if (systemSupportedLanguages.ContainsKey (sysLang)) {
			currentLanguage = systemSupportedLanguages [sysLang];
			if (!_instance._optionSettings.Contains (Options.LANGUAGE.ToString ())) {
				_instance._optionSettings [Options.LANGUAGE.ToString ()] = _instance.currentLanguage;
			}		
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns string.Empty for an absent key. A present value is cast to string, so this suits
	/// only string options such as LANGUAGE and throws InvalidCastException on the bool ones.
	/// </summary>
	public string getOption(GameSettings.Options key) {
		if(_optionSettings.Contains(key.ToString())) {
			return (string)_optionSettings[key.ToString()];
		}
		return string.Empty;
	}

	/// <summary>
	/// Both overloads store the value, announce OPTION_CHANGED with it boxed as object, and then
	/// save the whole table, so listeners run before the write to PlayerPrefsExt.
	/// </summary>
	public void setOption(GameSettings.Options key, string value) {
		_optionSettings[key.ToString()]=value;
		notifyOptionChanged(key, value);
		Save();
	}

	/// <summary>
	/// False for an absent key; a present value is unboxed to bool, so calling this on LANGUAGE
	/// throws InvalidCastException.
	/// </summary>
	public bool hasOptionActive(GameSettings.Options key) {
		return _optionSettings.Contains(key.ToString()) && (bool)_optionSettings[key.ToString()];
	}

	public void setOption(GameSettings.Options key, bool value) {
		_optionSettings[key.ToString()] = value;
		notifyOptionChanged(key, value);
		Save();
	}

	private void notifyOptionChanged(GameSettings.Options key, object value) {
		EventMessenger.TriggerEvent<GameSettings.Options, object>(Neon.GameEvent.OPTION_CHANGED, key, value);
	}

	/// <summary>
	/// Serialises the entire table under optionSettings, the key Instance reads, and then flushes
	/// PlayerPrefsExt.
	/// </summary>
	public void Save () {
		PlayerPrefsExt.SetString ("optionSettings", MiniJsonExtensions.toJson (_optionSettings));
		PlayerPrefsExt.Save ();
	}

    public bool isCameraFollowingActionsActive
    {
        get
        {
            return _isCameraFollowingActionActive;
        }
        set
        {
            if (_isCameraFollowingActionActive != value)
            {
                _isCameraFollowingActionActive = value;
            }
        }
    }

    public string getLanguage() {
		return getOption(GameSettings.Options.LANGUAGE);
	}

	/// <summary>
	/// Full screen uses the last listed resolution, taken as the largest. Windowed mode uses
	/// 1024x768, or 80% of that largest size when 1024x768 does not fit; for example, a largest
	/// size of 1280x720 gives a 1024x576 window. The list must not be empty, or index -1 fails.
	/// FULL_SCREEN is raised after the resolution is set.
	/// </summary>
	public void doFullScreen(bool b) {
		// Default resolution.
		int screenX = 1024;
		int screenY = 768;
		Resolution maxResolution = Screen.GetResolution [Screen.GetResolution.Length - 1];
		if (!b) {
			if (screenX > maxResolution.width || screenY > maxResolution.height) {
				screenX = (int)(maxResolution.width * 0.8f);
				screenY = (int)(maxResolution.height * 0.8f);
			}
		}
		if (b) {
			screenX = maxResolution.width;
			screenY = maxResolution.height;
		}
		Screen.SetResolution (screenX, screenY, b);
		EventMessenger.TriggerEvent(Neon.GameEvent.FULL_SCREEN, b);
	}

	public void goHelpPage () {
		string helpURL = baseUrl + "support?lang=" + getOption(GameSettings.Options.LANGUAGE);
        Application.OpenURL(helpURL);
	}

    public void goToCustomURL(string url)
    {
        Application.OpenURL(url);
    }
    
    public void goForgotPasswordGuidePage()
    {
        string forgotPasswordURL = baseUrl + FORGOT_PASSWORD_URL + LANGUAGE_QUERY + getOption(GameSettings.Options.LANGUAGE);
        Application.OpenURL(forgotPasswordURL);
    }

    public void goResetPasswordPage()
    {
        string resetPasswordURL = baseUrl + RESET_PASSWORD_URL + LANGUAGE_QUERY + getOption(GameSettings.Options.LANGUAGE);
        Application.OpenURL(resetPasswordURL);
    }

	public void shareToFacebook(string appId, int elapsedTime)
	{
	
	}

    public void goToEpicArena()
    {
        Application.OpenURL("http://www.game-portal.example/");
    }

    public void shareToFacebook()
    {
        // Both localized parts are escaped with EscapeDataString, so spaces and ampersands stay
        // inside their own query parameters.
        string url = System.Uri.EscapeDataString(Localization.Localize("fbEpicArenaURL"));
        string message = System.Uri.EscapeDataString(Localization.Localize("iPlayedEA"));
        string postToDialogURL = "https://www.facebook.com/dialog/feed?display=popup&" +
                                "app_id=YOUR_FACEBOOK_APP_ID&" +
                                  "link=" + url + "&" +
                                  "description=" + message + "&" +
                                  "name=My Game Scores&" +
                                  "redirect_uri=http://www.game-portal.example/";
        Application.OpenURL(postToDialogURL);
    }

	private bool isEditingMultiplayerOptions() {
		return false;
	}

    /// <summary>
    /// Unlike the private overload, this checks only for Arabic, either as the device language or
    /// in the singleton's _languageCode.
    /// </summary>
    public bool isSupportedLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Arabic || _instance._languageCode == "ar")
        {
            return true;
        }
        return false;
    }
}
