using System;
using UnityEngine;

/// <summary>
/// The tuning values, resource names and links of GameSettings that the screens and the match
/// read beside the option table.
/// </summary>
public partial class GameSettings {
    /// <summary>
    /// Hand rules: the hand is refilled up to MAX_HAND_CARDS_COUNT; while fewer than
    /// respectCardCount unit cards remain in the deck, the refill favours them.
    /// </summary>
    public static class Cards {
        public const int MAX_HAND_CARDS_COUNT = 6;
        public const int respectCardCount = 5;
    }

    public const string blitzConfirmationPopupName = "blitzConfirmationPopupName";
    public const string blitzChallengeHasBeenMadePopupName = "blitzChallengeHasBeenMadePopupName";
    public const string blitzRandomHasBeenMadePopupName = "blitzRandomHasBeenMadePopupName";
    public const string userActiveBlitzPopupName = "userActiveBlitzPopupName";
    public const string sectionContainer = "sectionContainer";
    public const string ChallengeTitleLabelName = "ChallengeTitleLabelName";
    public const string ChallengeTitleIcon = "ChallengeTitleIcon";
    public const string PopupCloseMessageForController = "SM_ClosePopup";
    public const string acceptOrDeclinePopup = "acceptOrDeclinePopup";
    public const string challengeConfirmationPopup = "challengeConfirmationPopup";
    public const string popupTemplate = "popupTemplate";
    public const string PopupTitleLabel = "PopupTitleLabel";
    public const string playerProfilePopup = "playerProfilePopup";
    public const string ShopHalfTab = "ShopHalfTab";
    public const string ShopBoosterTab = "ShopBoosterTab";
    public const string ShopFullTab = "ShopFullTab";
    public const string FlurryId = "FlurryId";
    public const string tapjoyActionNameSet = "tapjoyActionNameSet";
    public const string tapjoyActionTutorialCompleted = "tapjoyActionTutorialCompleted";
    public const string tapjoyTutorialComplete = "tapjoyTutorialComplete";
    public const string tapjoyGameComplete = "tapjoyGameComplete";

    // Blitz timers, in seconds.
    public const int BLITZ_CONNECTION_TIMER = 30;
    public const int SessionTimeoutDefault = 60;
    public const int SetupBasedTimerDefault = 60;
    public const int TurnBasedTimerDefault = 30;
    public const int MatchIsQueuedConfirmationHideTimeoutDefault = 5;

    public const float ARABIC_FONT_SCALE = 1.2f;
    public const float ARABIC_FONT_SCALE_SMALL = 1.1f;

    // Seconds between polls of the chat conversations, closed and opened.
    public readonly int REFRESH_LIST_CONVERSATION_TIME = 30;
    public readonly int REFRESH_LIST_CONVERSATION_TIME_OPENED = 5;
    public readonly float lobbyAutorefreshTime = 10f;
    public readonly float checkGamesListDynamicsTime = 10f;
    public readonly float CheckGamesDelay = 10f;

    public readonly int maxActionsPerTurn = 3;
    public readonly int CardCountOnHand = 3;
    public readonly int startingHandSize = 6;

    // Seconds an idle unit waits between its idle animations, and how long after a match ends
    // idling goes on.
    public readonly float minTimeBetweenAnimationPlays = 4f;
    public readonly float maxTimeBetweenAnimationPlays = 10f;
    public readonly float idleStateIdleIntervalExpiration = 5f;
    public readonly float ImmideatelyAfterBattleEndAnimDelayMin = 0.2f;
    public readonly float ImmideatelyAfterBattleEndAnimDelayMax = 1f;

    /// <summary>
    /// Days before the rate-us prompt returns, indexed by how often it was put off; the last entry
    /// repeats.
    /// </summary>
    public readonly float[] rateUsDelayDays = new float[] {1f, 3f, 7f};

    public readonly Color specSkyllColor = new Color32(255, 233, 0, 255);
    public readonly Color defenceColor = new Color32(65, 153, 185, 255);
    public readonly Color reducedRangeColor = new Color32(252, 80, 80, 255);
    public readonly Color mediumHealthColor = new Color32(255, 233, 0, 255);
    public readonly Color greenTextColor = new Color32(59, 213, 85, 255);
    public readonly Color ColorFullHealth = new Color32(59, 213, 85, 255);
    public readonly Color ColorNormalHealth = new Color32(255, 233, 0, 255);
    public readonly Color ColorHalfHealth = new Color32(252, 80, 80, 255);
    public readonly Color ColorVictory = new Color32(59, 213, 85, 255);
    public readonly Color ColorDefeat = new Color32(252, 80, 80, 255);

    public float musicVolume = 1f;
    public float GameVolume = 1f;
    public bool hasTutorial;
    public bool IsMaximized;

    /// <summary>
    /// The kind of tutorial the game being loaded carries (a Constants.TUTORAL_TYPE_… value);
    /// empty when it carries none.
    /// </summary>
    public string tutorialType = string.Empty;

    /// <summary>
    /// The message the menu shows for a challenge scored for the first time.
    /// </summary>
    public string messageState = string.Empty;

    /// <summary>
    /// Whether each move waits for the player's confirmation; set from the settings screen.
    /// </summary>
    public bool showAcceptMoveForm;

    /// <summary>
    /// An id for this installation, made once and kept in preferences.
    /// </summary>
    public string GetClientID() {
        string clientId = PlayerPrefsExt.GetString("clientId");
        if (string.IsNullOrEmpty(clientId)) {
            clientId = Guid.NewGuid().ToString("N");
            PlayerPrefsExt.SetString("clientId", clientId);
            PlayerPrefsExt.Save();
        }
        return clientId;
    }

    public string TutorialLoaded() {
        return tutorialType;
    }

    public void SetMessageState(string message, int packIndex) {
        messageState = message;
    }

    public void OpenNewsPage() {
        Application.OpenURL(NEWS_URL + LANGUAGE_QUERY + getOption(GameSettings.Options.LANGUAGE));
    }

    /// <summary>
    /// The store page of the game for this platform: App Store on iOS, Google Play elsewhere.
    /// </summary>
    public void OpenRateUsURL() {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? EPIC_ARENA_ITUNES_URL : EPIC_ARENA_GOOGLE_URL);
    }
}
