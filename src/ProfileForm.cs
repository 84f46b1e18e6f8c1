/*
 * Drives the player profile screen. It switches between the profile, cards, trophies and daily
 * quests tabs through the Page property. It fills the profile tab from values stored in
 * PlayerPrefsExt, and rebuilds the card and daily quest lists as data arrives. OnEnable hides the
 * profile, cards and trophies tabs, opens the profile tab and subscribes handlers to
 * NotificationController events. OnDisable removes those same handlers and hides the tabs again.
 * Requests go out through ShopController and NetworkController, and the answers come back through
 * events or callbacks that redraw the affected part.
 */
using System;
using UnityEngine;

public partial class ProfileForm : MonoBehaviour
{
	public GameObject tabProfile;

	public GameObject tabCards;

	public GameObject tabTrophies;

	public GameObject tabDailyQuests;

	public UITexture avatar;

	public UILabel nickName;

	public UISprite hostColor;

	public UISprite guestColor;

	public GameObject changeAvatarPopup;

	public GameObject changeColorPopup;

	public UILabel gamesWon;

	public UILabel gamesLost;

	public UILabel skillRatingLabel;

	public UILabel skillRatingNameLabel;

	public UITexture rankPicture;

	public UILabel XPLevelLabel;

	public UILabel XPScoresLabel;

	public UISlider XPScoresSlider;

	public UIGrid cardsList;

	public UIGrid trophiesList;

	public UIGrid dailyQuestsList;

    public UITab buttonProfile;

    public UITab buttonDailyQuests;

    public GameObject cardInfoPrefab;

	public GameObject trophiePrefab;

	public GameObject cardsOwned;

	public GameObject cardsEmpty;

	public UILabel trophiesDescription;

	public GUIController guiController;

    public GameObject dailyQuestPrefab;
    
    public ClockTimer timerForDailyQuest;
    
    /// <summary>
    /// This is static, so the stamp outlives any one form instance. ShowTabDailyQuests stores each
    /// response's lastUpdate here, and SM_ShowTabDailyTabs sends it back with the next request.
    /// </summary>
    public static int lastUpdateDailyQuest = 0;

	public GameObject gameCenterButton;

    /// <summary>
    /// Holds the rows created by ShowCards.
    /// </summary>
    BetterList<GameObject> instantiatedTrophies = new BetterList<GameObject>();

	private GameObject page;
    /// <summary>
    /// Assigning a different page hides the old one through guiController, then activates and shows
    /// the new one. Assigning the current page again does nothing, and assigning null only hides
    /// the old page.
    /// </summary>
    private GameObject Page
    {
        get
        {
            return page;
        }

        set
        {
            if (page != value)
            {
                if (page != null)
                {
                    guiController.HideObject(page);
                }

                page = value;

                if (page != null)
                {
                    page.SetActive(true);
                    guiController.ShowObject(page);
                }
            }
        }
    }

    void OnEnable ()
	{
		trophiesDescription.width = 490;
		if (gameCenterButton != null) {
			// Removes the object in gameCenterButton on enable while it still exists. Once it is
			// destroyed, Unity's null check makes later enables skip this.
			Destroy(gameCenterButton);
		}
		trophiesDescription.width = 590;
		// Asks the shop for the card list, then draws the cards tab from whatever currentCards
		// holds right now.
		LoadUserProducts ();
		UpdateCardsList ();
        tabCards.SetActive(false);
        tabTrophies.SetActive(false);
        tabProfile.SetActive(false);
        // Clears the backing field directly, skipping the setter. No HideObject call is made for
        // an already hidden tab, and the next Page assignment always counts as a change that shows
        // its tab.
        page = null;
		SM_ShowTabProfile ();
		// Each handler registered here is removed in OnDisable with the same method, so they run
		// only while the form is enabled.
		NotificationController.Instance.addEventHandler (Consts.TRANSACTIONS_LIST_LOADED, LoadUserProducts);
		// The shop announces the player's card list, loaded or changed, as CraftUpdateView.
		NotificationController.Instance.addEventHandler (EventId.CraftUpdateView, UpdateCardsList);
		NotificationController.Instance.addEventHandler (Consts.PREFERENCES, OnPreferences);
		// UserController announces the trophies synced from the server as OnTrophiesSynced.
		NotificationController.Instance.addEventHandler (Constants.OnTrophiesSynced, UpdateProfile);
		NotificationController.Instance.addEventHandler (Consts.USER_SCORES_UPDATED, OnUserScoresUpdated);
		NotificationController.Instance.addEventHandler (Consts.USER_SCORE_LOADED, OnUserScoreLoaded);
		NotificationController.Instance.addEventHandler<DailyQuestsResponse> (Consts.DAILY_QUESTS_RESPONCE, ShowTabDailyQuests);
	}

	void OnDisable ()
	{
		NotificationController.Instance.removeEventHandler (Consts.TRANSACTIONS_LIST_LOADED, LoadUserProducts);
		NotificationController.Instance.removeEventHandler (EventId.CraftUpdateView, UpdateCardsList);
		NotificationController.Instance.removeEventHandler (Consts.PREFERENCES, OnPreferences);
		NotificationController.Instance.removeEventHandler (Constants.OnTrophiesSynced, UpdateProfile);
		NotificationController.Instance.removeEventHandler (Consts.USER_SCORES_UPDATED, OnUserScoresUpdated);
		NotificationController.Instance.removeEventHandler (Consts.USER_SCORE_LOADED, OnUserScoreLoaded);
		NotificationController.Instance.removeEventHandler<DailyQuestsResponse> (Consts.DAILY_QUESTS_RESPONCE, ShowTabDailyQuests);

        // Unity reports destroyed objects as null, so these checks skip tabs that are already torn
        // down.
        if (tabCards != null)
        {
            tabCards.SetActive(false);
        }

        if (tabTrophies != null)
        {
            tabTrophies.SetActive(false);
        }

        if (tabProfile != null)
        {
            tabProfile.SetActive(false);
        }

        if (tabDailyQuests != null)
        {
            tabDailyQuests.SetActive(false);
        }

        // Same reset as in OnEnable, so the next enable starts with no current page.
        page = null;
	}

	private void OnUserScoresUpdated()
	{
		// SendMessage calls a TweenComplete method on any component of the profile button's
		// GameObject.
		buttonProfile.gameObject.SendMessage ("TweenComplete");
	}

	private void OnPreferences()
	{
		UpdateUserProfile ();
	}

	private void LoadUserProducts()
	{
		ShopController.Instance.GetCardsFromServer ();
	}

	/// <summary>
	/// Builds one trophy row per entry in the user's trophiesDetails, parented to trophiesList at
	/// the origin. Rows for trophies not yet opened stay inactive.
	/// </summary>
	private void ShowCards()
	{
		int trophiesCount = UserController.Instance.userTrophies.trophiesDetails.Length;
		GameObject trophy;
		for (int i = 0; i < trophiesCount; i++) {
			trophy = (GameObject) Instantiate(trophiePrefab);
			trophy.transform.parent = trophiesList.transform;
			trophy.transform.localPosition = Vector3.zero;
			trophy.GetComponent<ProfileTrophy>().SetData(UserController.Instance.userTrophies.trophiesDetails[i]);
			if (!UserController.Instance.userTrophies.trophiesDetails[i].IsOpened) {
				trophy.SetActive(false);
			}
			instantiatedTrophies.Add(trophy);
		}
		trophiesList.repositionNow = true;
	}
	
	public void UpdateUserProfile()
	{
		UpdateProfile ();
		nickName.text = NicknamesController.GetPlayerNickname ();
		gamesWon.text = PlayerPrefsExt.GetEncryptedInt (Consts.UserData.win).ToString ();
		gamesLost.text = PlayerPrefsExt.GetEncryptedInt (Consts.UserData.losses).ToString ();
		skillRatingLabel.text = PlayerPrefsExt.GetEncryptedInt (Consts.UserData.skillRating).ToString ();
		// The rank level picks both the localization key and the icon path; for example, level 3
		// gives "Skills_Level_3" and "ratingIcon3".
		skillRatingNameLabel.text = Localization.Localize("Skills_Level_" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ());
		rankPicture.mainTexture = ResourcesHelper.Load ("Textures/Profile/Leaderboard/ratingIcon" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ()) as Texture2D;
		// A UITexture without a material gets one built from its shader and the texture just
		// loaded. Once it is set, later calls skip this.
		if (rankPicture.material == null) {
			Material mat = new Material(rankPicture.shader);
			mat.mainTexture =  rankPicture.mainTexture;
			
			rankPicture.material = mat;
		}
		XPLevelLabel.text = PlayerPrefsExt.GetEncryptedInt (Consts.UserData.level) .ToString();
		// The label shows the raw points over the next threshold, for example "200/300", while the
		// slider shows progress within the current level.
		XPScoresLabel.text = PlayerPrefsExt.GetInt (Consts.UserData.twoWinsPoints) .ToString ()+"/"+PlayerPrefsExt.GetInt (Consts.UserData.pointsNextLevel).ToString ();
		// The fraction is measured from the previous threshold. With prev 100, next 300 and points
		// 200 it is (200-100)/(300-100) = 0.5. A next threshold of 0 leaves the bar empty instead.
		if (PlayerPrefsExt.GetInt (Consts.UserData.pointsNextLevel) == 0) {
			XPScoresSlider.value = 0;
		} else {
			XPScoresSlider.value = ((float)PlayerPrefsExt.GetInt (Consts.UserData.twoWinsPoints) - (float)PlayerPrefsExt.GetInt (Consts.UserData.pointsPrevLevel)) / ((float)PlayerPrefsExt.GetInt (Consts.UserData.pointsNextLevel) - (float)PlayerPrefsExt.GetInt (Consts.UserData.pointsPrevLevel));
		}
	}

	private void UpdateProfile()
	{
		avatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().BigIconTexture;
		// SetColor below needs a material, so one is created from the shader when none exists.
		if (avatar.material == null) {
			Material mat = new Material(avatar.shader);
			mat.mainTexture =  avatar.mainTexture;
			
			avatar.material = mat;
		}
		avatar.material.SetColor (Consts.BorderColor, TeamHelper.GetTeamColor(Team.TEAM_1));
		// Refreshing the avatar's UIPanel redraws it with the new texture and border colour.
		UIPanel.Find (avatar.transform).Refresh ();
		hostColor.color =TeamHelper.GetTeamColor(Team.TEAM_1);
		guestColor.color = TeamHelper.GetTeamColor(Team.TEAM_2);
	}

	public void SM_ShowTabProfile()
	{
        Page = tabProfile;
		// The stats are refilled each time the tab opens, so they match the currently stored
		// values.
		UpdateUserProfile ();
	}

	public void SM_ShowTabTrophies()
	{
		Page = tabTrophies;
		// Scrolls the trophy list back to its start; the trophy rows themselves are not rebuilt
		// here.
		trophiesList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		NetworkController.Instance.GetDailyQuests (Consts.Server.SIDE_DAILY_QUESTS);
	}

    public void SM_ShowTabDailyTabs()
    {
        // The callback passed, ShowTabProfile, puts the profile tab back on screen. The quest
        // timer also calls this method when it runs out.
        NetworkController.Instance.GetDailyQuests(lastUpdateDailyQuest, Consts.Server.SIDE_DAILY_QUESTS, ShowTabProfile);
    }

    void ShowTabProfile()
    {
        Page = tabProfile;
        // Checks the profile button as well, so the tab buttons match the page shown.
        buttonProfile.isChecked = true;
    }

	/// <summary>
	/// Shows the daily quests tab and arms the countdown from the server time, so that on timeout
	/// SM_ShowTabDailyTabs asks again. Rows are rebuilt only when the response type is 200; any
	/// other type keeps the existing rows.
	/// </summary>
	void ShowTabDailyQuests(DailyQuestsResponse responce)
	{
		Page = tabDailyQuests;
		// The button is checked while startEvent is off, and the flag is restored right after.
		buttonDailyQuests.startEvent = false;
		buttonDailyQuests.isChecked = true;
		buttonDailyQuests.startEvent = true;
		lastUpdateDailyQuest = responce.lastUpdate;
		timerForDailyQuest.StartTime = responce.server_time;
		timerForDailyQuest.timeoutCallback = SM_ShowTabDailyTabs;
		if (responce.type == 200) {
			// Walks the children from last to first because detaching one shrinks the child list.
			// Detaching also takes the row out of the grid at once, since Destroy only completes
			// at the end of the frame.
			for (int i = dailyQuestsList.transform.childCount-1; i >= 0; i--) {
				GameObject go = dailyQuestsList.transform.GetChild(i).gameObject;
				go.transform.parent = null;
				UnityEngine.Object.Destroy(go);
			}
			foreach (DailyQuest quest in responce.quests) {
				GameObject dailyQuest = NGUITools.AddChild(dailyQuestsList.gameObject, dailyQuestPrefab);
				dailyQuest.GetComponent<DailyQuestPrefab> ().Setup (quest);
			}
		}
		dailyQuestsList.Reposition ();
		// After later repositions, the list's scroll view jumps back to its start.
		dailyQuestsList.onReposition = dailyQuestsList_onReposition;
	}

	public void SM_ShowChangeAvatarPopup()
	{
        GameObject go = (GameObject)Instantiate(changeAvatarPopup);
        PopupStack.Instance.AddPopUp(go);
	}

	public void SM_ShowChangeColorPopup()
	{
		// Owning the team colours product opens the colour popup; otherwise the shop opens
		// on the team colours config.
		if (ShopController.Instance.IsProductInInventory (TeamColorsConfig.Instance.sku)) {
            GameObject go = (GameObject)Instantiate(changeColorPopup);
            PopupStack.Instance.AddPopUp(go);
		} else {
			NotificationController.Instance.fireEvent<BaseProductConfig> (Consts.GO_TO_SHOP, TeamColorsConfig.Instance);
		}
	}

	private void OnUserScoreLoaded()
	{
		// Redraws only the rating part of the profile, the same way UpdateUserProfile does.
		skillRatingLabel.text = PlayerPrefsExt.GetEncryptedInt (Consts.UserData.skillRating).ToString ();
		skillRatingNameLabel.text = Localization.Localize("Skills_Level_" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ());
		rankPicture.mainTexture = ResourcesHelper.Load ("Textures/Profile/Leaderboard/ratingIcon" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ()) as Texture2D;
		if (rankPicture.material == null) {
			Material mat = new Material(rankPicture.shader);
			mat.mainTexture =  rankPicture.mainTexture;
			
			rankPicture.material = mat;
		}
	}

    void dailyQuestsList_onReposition()
    {
        dailyQuestsList.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

	BetterList<GameObject> instantiatedCards = new BetterList<GameObject>();

	/// <summary>
	/// Rebuilds the cards tab from the shop's card list: a row for each card the player owns
	/// (available or in use), or the empty state when there is none.
	/// </summary>
	private void UpdateCardsList()
	{
		// Rows from the previous build are destroyed first, so repeated events do not stack
		// duplicates.
		for (int i = 0; i < instantiatedCards.size; i++) {
			Destroy(instantiatedCards[i]);
		}
		instantiatedCards.Clear();
		// A card counts as owned when Available plus Counter is above zero: Available 0 with
		// Counter 2 is kept, while both 0 is dropped. Exactly one of the empty and owned panels
		// ends up active.
		CardProfile[] cards = Array.FindAll<CardProfile>(ShopController.Instance.currentCards, cca => cca.Available + cca.Counter > 0);
		cardsEmpty.SetActive(cards.Length == 0);
		cardsOwned.SetActive(cards.Length > 0);
		foreach (CardProfile c in cards) {
			GameObject go = (GameObject)Instantiate(cardInfoPrefab);
			go.transform.parent = cardsList.transform;
			go.transform.localPosition = Vector3.zero;
			go.GetComponent<ProfileCard>().Setup(c);
			instantiatedCards.Add(go);
		}
		// The grid lays out the new rows on its next update rather than in this call.
		cardsList.repositionNow = true;
	}
}
