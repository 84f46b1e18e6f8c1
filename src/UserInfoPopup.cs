/*
 * Shows a popup about one team's player in a match: team name and icon, an avatar tinted with a
 * team color, nickname, round number, card and reinforcement counts, and a profile tab with rating
 * and win/loss figures. InitializeWith stores the team and an optional preferences reply, and
 * every other member reads those two stored values, so it has to run first. The match info, player
 * profile and loading tabs are switched through the SelectedTab setter. When the opponent's
 * profile is missing, a network request is sent and the loading tab shows until the reply arrives
 * through the user-preferences event, which is only heard while the component is enabled. Buttons
 * push further popups onto PopupStack for reinforcements, team info, daily quests and friend
 * requests.
 */
using UnityEngine;

public class UserInfoPopup : MonoBehaviour {
	public UILabel labelNickName;
	public UILabel lableTeamName;
	public UILabel labelCardsCount;
	public UILabel labelRoundNumber;
	public UITexture teamIcon;
	/// <summary>
	/// Set by InitializeWith and compared with GameController.Instance.OwnTeam throughout to tell
	/// the local player's side from the opponent's.
	/// </summary>
	private Team Team;
	public UITexture avatar;
	public GameObject reinforcementButton;
	public SlidingPopupForStack slidingPopup;
	public GameObject buttons;
	/// <summary>
	/// Filled by SetCardsCount and read by SetGUIforReinforcements, so the counts have to be
	/// computed before the button state is chosen.
	/// </summary>
	private int cardsCount;
	private int reinforcementCount;
	public GameObject tabMatchInfo;
	public GameObject tabPlayerProfile;
	public GameObject tabLoading;
	public UILabel elo;
	public UILabel level;
	public UILabel rankName;
	public UISprite rankBigSprite;
	public UILabel wins;
	public UILabel looses;
	public GameObject iconMyCards;
	public GameObject iconReinforcement;
	public GameObject DailyQuestsButton;
	public GameObject FriendRequestButton;
	public GameObject FriendRequestSentLabel;
	public Indicator FriendRequestIndicator;
	public GameObject friendDescription;
	/// <summary>
	/// May be null; the opponent profile tab and the friend request controls use it only when it is
	/// set.
	/// </summary>
	private PreferencesResponse response;
	private GameObject selectedTab;

	/// <summary>
	/// Deactivates the previously selected tab before activating the new one, so at most one tab
	/// shown through the setter is active. Assigning the current value does nothing, and assigning
	/// null only hides the current tab.
	/// </summary>
	private GameObject SelectedTab {
		set {
			if (selectedTab != value) {
				if (selectedTab != null) {
					selectedTab.SetActive(false);
				}
				selectedTab = value;
				if (selectedTab != null) {
					selectedTab.SetActive(true);
				}
			}
		}
		get { return selectedTab; }
	}

	public void OnEnable() {
		// Resetting to null first means the setter below starts from no selection and activates
		// the match info tab even if it was selected before the popup was disabled.
		SM_HideAllTabs();
		SM_ShowTabMatchInfo();
		// Registered here and removed in OnDisable, so replies that arrive while the popup is
		// disabled are never applied.
		EventDispatcher.AddEventListener<PreferencesResponse>(Consts.EventUserPrefs, OnPlayerPreferencesChanged);
	}

	public void OnDisable() {
		EventDispatcher.RemoveEventListener<PreferencesResponse>(Consts.EventUserPrefs, OnPlayerPreferencesChanged);
	}
	
	public void SM_ShowTabMatchInfo() {
		SelectedTab = tabMatchInfo;
	}

	public void SM_ShowTabPlayerProfile() {
		ShowTabPlayerProfile();
	}

	public void SM_HideAllTabs() {
		tabMatchInfo.SetActive(false);
		tabPlayerProfile.SetActive(false);
		tabLoading.SetActive(false);
		// Writes the backing field directly, bypassing the setter, because all three tabs were
		// already deactivated above.
		selectedTab = null;
	}

	private void OnPlayerPreferencesChanged(PreferencesResponse response) {
		this.response = response;
		// Rebuilds the whole view with the stored Team so that parts depending on the reply, such
		// as the friend request controls, are refreshed.
		InitializeWith(Team, this.response);
		// Only when ShowTabPlayerProfile left the loading tab showing does a non-null reply switch
		// to the filled profile tab; otherwise the current tab stays.
		if (SelectedTab == tabLoading && this.response != null) {
			OpponentTabPlayerProfile(this.response);
		}
	}

	public void InitializeWith(Team team, PreferencesResponse response) {
		Team = team;
		this.response = response;
		if (response != null) {
			Debug.Log(response.elo + "||" + response.id);
		} else {
			Debug.LogWarning("No response");
		}		
		// The team config is looked up by id once for the localized name and again below for the
		// icon.
		lableTeamName.text = Localization.Localize(TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(team)).name);				
		TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(team));

		teamIcon.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.icon, typeof(Texture2D));
		// Order matters: SetCardsCount must come before SetGUIforReinforcements, which decides the
		// button state from the counts it leaves behind.
		SetSendDailyQuestsButton();
		SetFriendRequestButton();
		SetRoundCount();
		SetCardsCount();		
		SetCurrentPlayerName();
		SetAvatar();
		SetGUIforReinforcements();
		SetGUIButtonActiveness();
	}

	/// <summary>
	/// Only ever hides the buttons, in HotSeat, Challenge and Tutorial; in other modes their
	/// current state is left unchanged.
	/// </summary>
	public void SetGUIButtonActiveness() {
		if (GameController.gameMode == GameMode.HotSeat || 
			GameController.gameMode == GameMode.Challenge || 
			GameController.gameMode == GameMode.Tutorial) {
			buttons.SetActive(false);
		}
	}

	public void SetRoundCount() {
		// Half turns are counted from zero, so half turn 0 is shown as round 1.
		int roundNumber = GameController.Instance.CurrentHalfTurn() + 1;
		labelRoundNumber.text = roundNumber.ToString();	
	}

	private void SetGUIforCards() {
		// Exactly one of the two icons is active: the cards icon for the local player's team, the
		// reinforcement icon for any other team.
		iconMyCards.SetActive(Team == GameController.Instance.OwnTeam);
		iconReinforcement.SetActive(!(Team == GameController.Instance.OwnTeam));
	}

	private void SetGUIforReinforcements() {
		SetGUIforCards();
		// In Tutorial and Challenge the button is always dimmed; in other modes it is dimmed only
		// when both counts are zero.
		if ((cardsCount == 0 && reinforcementCount == 0) || (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)) {
			DeactivateReinforcementsButton(reinforcementButton.transform);

		} else {
			ActivateReinforcementsButton(reinforcementButton.transform);			
		}
	}

	/// <summary>
	/// Over 0.05 s, brings every child widget except the button's tween target to full alpha and
	/// fades the tween target to alpha 0, then re-enables the collider so the button takes clicks
	/// again.
	/// </summary>
	private void ActivateReinforcementsButton(Transform button) {
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		Color c;
		foreach (UIWidget w in widgets) {
			if (w != button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>()) {
				c = w.color;
				c.a = 1.0f;
				TweenColor.Begin(w.gameObject, 0.05f, c);
			}
		}
		c = button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		c.a = 0;
		TweenColor.Begin(button.GetComponent<UIButton>().tweenTarget, 0.05f, c);
		button.collider.enabled = true;
	}

	private void DeactivateReinforcementsButton(Transform button) {
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		Color c;
		foreach (UIWidget w in widgets) {
			// Widgets that are already fully transparent, such as a tween target faded out by
			// activation, are skipped so they stay hidden; all others go to half alpha.
			if (w.color.a != 0) {
				c = w.color;
				c.a = 0.5f;
				TweenColor.Begin(w.gameObject, 0.05f, c);
			}
		}
		button.collider.enabled = false;
	}

	private void SetAvatar() {
		// In the local modes, TEAM_1 shows the local player's avatar and TEAM_2 the avatar named
		// in gameData2; any other team value leaves the avatar unchanged.
		if (GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			// A material is built from the widget's shader only once, keeping the current texture,
			// so that the _TintColor set below has a material to go on.
			if (avatar.material == null) {
				Material material = new Material(avatar.shader);
				material.mainTexture = avatar.mainTexture;
				avatar.material = material;
			}
			
			if (Team == Team.TEAM_1) {
				avatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
				avatar.material.SetColor("_TintColor", TeamHelper.GetTeamColor(Team.TEAM_1));
			} else if (Team == Team.TEAM_2) {
				// If there is no second player's data, or its EnemyAvatarUID is -1, this falls back to the
				// local player's avatar.
				avatar.mainTexture = (GameController.Instance.gameData2 == null || GameController.Instance.gameData2.EnemyAvatarUID == -1) ? 
					AvatarsConfig.Instance.GetCurrentAvatar().IconTexture : 
					AvatarsConfig.Instance.GetAvatarByUID(GameController.Instance.gameData2.EnemyAvatarUID).IconTexture;
				avatar.material.SetColor("_TintColor", TeamHelper.GetTeamColor(Team.TEAM_2));
			}
		} else {
			// Without a current network game, the avatar and tint keep whatever they had before.
			if (NetworkController.Instance.currentGame == null)
				return;
			// isRelativeFirst decides which side TEAM_1 is: when true, TEAM_1 shows the owner's
			// avatar and own team color and TEAM_2 the opponent's; when false, the two are
			// swapped.
			Texture avatarForPlayer = AvatarsConfig.Instance.GetAvatarByUID(NetworkController.Instance.Current.OpponentAvatarUID).IconTexture;
			Texture avatarForOwner = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
			Color playerTeamColor = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.OpponentTeamColor);
			Color ownTeamColor = (TeamHelper.GetTeamColor(GameController.Instance.OwnTeam));
			if (Team == Team.TEAM_1) {								
				// An opponent team color id of 0 is replaced with TeamHelper's color for the team
				// being shown.
				if (NetworkController.Instance.Current.OpponentTeamColor == 0)
					playerTeamColor = TeamHelper.GetTeamColor(Team.TEAM_1);
				
				avatar.mainTexture = NetworkController.Instance.currentGame.isRelativeFirst ? avatarForOwner : avatarForPlayer;
				Color teamColor = NetworkController.Instance.currentGame.isRelativeFirst ? ownTeamColor : playerTeamColor;
				
				// The material is created after the texture is chosen, so a new material starts
				// with the chosen avatar texture.
				if (avatar.material == null) {
					Material material = new Material(avatar.shader);
					material.mainTexture = avatar.mainTexture;
					avatar.material = material;
				}
				avatar.material.SetColor("_TintColor", teamColor);
			} else if (Team == Team.TEAM_2) {
				if (NetworkController.Instance.Current.OpponentTeamColor == 0)
					playerTeamColor = TeamHelper.GetTeamColor(Team.TEAM_2);
				
				avatar.mainTexture = NetworkController.Instance.currentGame.isRelativeFirst ? avatarForPlayer : avatarForOwner;
				Color teamColor = NetworkController.Instance.currentGame.isRelativeFirst ? playerTeamColor : ownTeamColor;
				
				if (avatar.material == null) {
					Material material = new Material(avatar.shader);
					material.mainTexture = avatar.mainTexture;
					avatar.material = material;
				}
				avatar.material.SetColor("_TintColor", teamColor);
			}
			
		}
	}

	private void SetCurrentPlayerName() {
		string ownName = NicknamesController.GetPlayerNickname();
		string opponentName = NicknamesController.GetOpponentNickname();
		// Any team other than the local player's shows the opponent's nickname.
		if (Team == GameController.Instance.OwnTeam) {
			labelNickName.text = ownName;
		} else {
			labelNickName.text = opponentName;	
		}
	}

	private void SetCardsCount() {
		// Both counts are reset first, so nothing from an earlier call survives; the label shows 0
		// until a count is found.
		cardsCount = 0;
		reinforcementCount = 0;
		labelCardsCount.text = cardsCount.ToString();
		// In Challenge and Tutorial, only the local player's team gets a count (its non-extra
		// cards in CurrentDeck), and reinforcementCount stays 0, which keeps the reinforcements
		// button dimmed.
		if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			if (Team == GameController.Instance.OwnTeam) {
				cardsCount = GameController.Instance.CurrentDeck.cards.FindAll(delegate(Card obj) {
					return !obj.IsExtra;
				}).Count;
			} else {
				cardsCount = 0;
			}
			labelCardsCount.text = cardsCount.ToString();
			return;
		}
		if (Team == GameController.Instance.OwnTeam) {
			// Which deck holds a team's cards follows whose turn it is: the local team's cards are
			// read from CurrentDeck on its own turn and from OpponentsDeck otherwise.
			if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				cardsCount = GameController.Instance.CurrentDeck.cards.FindAll(delegate(Card obj) {
					return !obj.IsExtra;
				}).Count;
				reinforcementCount = GameController.Instance.CurrentDeck.GetCardsUsed().Count;						
			} else {				
				cardsCount = GameController.Instance.OpponentsDeck.cards.FindAll(delegate(Card obj) {
					return !obj.IsExtra;
				}).Count;				
				reinforcementCount = GameController.Instance.OpponentsDeck.GetCardsUsed().Count;
			}
		} else {
			// For the other team, extra cards still in the deck are added, so 10 non-extra cards
			// plus 2 extras in deck show as 12. The local team's count leaves extras out.
			if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				cardsCount = GameController.Instance.OpponentsDeck.cards.FindAll(delegate(Card obj) {
					return !obj.IsExtra;
				}).Count +
					GameController.Instance.OpponentsDeck.GetExtraCardsInDeck().Count;
				reinforcementCount = GameController.Instance.OpponentsDeck.GetCardsUsed().Count;			
			} else {
				cardsCount = GameController.Instance.CurrentDeck.cards.FindAll(delegate(Card obj) {
					return !obj.IsExtra;
				}).Count +
					GameController.Instance.CurrentDeck.GetExtraCardsInDeck().Count;
				reinforcementCount = GameController.Instance.CurrentDeck.GetCardsUsed().Count;
			}					
		}
		labelCardsCount.text = cardsCount.ToString();
	}

	public void SM_ShowReinforcements() {
		// The reinforcement list opens for the local team, or when the shop inventory holds the
		// reinforcements product with the sku suffix, or the current network game has the opponent
		// reinforcements product; otherwise a purchase description is shown.
		if (Team == GameController.Instance.OwnTeam || ShopController.Instance.IsProductInInventory(Consts.getIdReinforcementsProduct() + ShopController.skuSuffix) || NetworkController.Instance.currentGame.HasProduct(Consts.getopponentReinforcementsProduct())) {
			GameObject popup = (GameObject)Instantiate(ResourcesHelper.Load("PopupReinforcement", typeof(GameObject)) as GameObject);
			popup.GetComponentInChildren<ReinforcementContentPrefab>().UpdateView(Team);
			PopupStack.Instance.AddPopUp(popup);			
		} else {
			BaseProductConfig productReinforcement = new BaseProductConfig();
			productReinforcement.sku = Consts.getIdReinforcementsProduct();
			productReinforcement.name = "ProductDescriptionReinforcements";
			// The suffix is appended before the nameIDs entry, so the map is keyed on the same
			// suffixed sku that the inventory check above uses. The opponent sku gets no suffix.
			productReinforcement.sku = productReinforcement.sku + ShopController.skuSuffix;
			BaseProductConfig.nameIDs[productReinforcement.sku] = productReinforcement.name;
			BaseProductConfig productReinforcementOpponent = new BaseProductConfig();
			productReinforcementOpponent.sku = Consts.getopponentReinforcementsProduct();
			productReinforcementOpponent.name = "ProductDescriptionReinforcements";
			BaseProductConfig.nameIDs[productReinforcementOpponent.sku] = productReinforcement.name;
			// The sliding popup is cloned from the assigned template and set to width 800, and the
			// description is parented to its slide panel at x 270, z -1 before the panel is shown
			// and pushed onto the stack.
			GameObject popup = (GameObject)Instantiate(this.slidingPopup.gameObject);
			SlidingPopupForStack slidingPopup = popup.GetComponent<SlidingPopupForStack>();
			slidingPopup.width = 800;
			GameObject granny = (GameObject)Instantiate(ResourcesHelper.Load("PopupPurchaseConfirmDescription", typeof(GameObject)) as GameObject);
			granny.GetComponent<SpyglassDescriptionPopup>().SetProducts(productReinforcement, productReinforcementOpponent);			
			granny.transform.parent = slidingPopup.slidePanel.transform;
			granny.transform.localPosition = new Vector3(270, 0, -1);
			slidingPopup.ShowPanel();				
			PopupStack.Instance.AddPopUp(popup);				
		}
	}

	public void SM_ShowTeamInfo() {
		// The spyglass sku, with the suffix, is registered in nameIDs under the reinforcements
		// description key; the config object itself is not passed to the popup.
		BaseProductConfig product = new BaseProductConfig();
		product.sku = Consts.getIdSpyGlass();
		product.name = "ProductDescriptionReinforcements";
		product.sku = product.sku + ShopController.skuSuffix;
		BaseProductConfig.nameIDs[product.sku] = product.name;
		GameObject popup = (GameObject)Instantiate(this.slidingPopup.gameObject);
		SlidingPopupForStack slidingPopup = popup.GetComponent<SlidingPopupForStack>();
		slidingPopup.width = 850;
		GameObject granny = (GameObject)Instantiate(ResourcesHelper.Load("TeamDescriptionPopup", typeof(GameObject)) as GameObject);
		granny.GetComponent<TeamDescriptionPopup>().team = Team;
		granny.GetComponent<TeamDescriptionPopup>().Initialize(TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(Team)));
		granny.transform.parent = slidingPopup.slidePanel.transform;
		granny.transform.localPosition = new Vector3(330, 0, -1);
		
		// Passing true also collects panels on inactive children, so every panel in the team
		// description gets depth 1.
		UIPanel[] panels = granny.GetComponentsInChildren<UIPanel>(true);		
		foreach(UIPanel p in panels)
			p.depth = 1;
		
		slidingPopup.ShowPanel();		
		PopupStack.Instance.AddPopUp(popup);
	}

	public void ShowTabPlayerProfile() {
		// The local team's profile comes from saved preferences. For the opponent, a cached reply
		// is used; otherwise user info is requested for OpponentUID and the loading tab waits for
		// OnPlayerPreferencesChanged.
		if (Team == GameController.Instance.OwnTeam) {
			SelfTabPlayerProfile();
		} else {
			if(response != null) {
				OpponentTabPlayerProfile(response);
			} else {
				NetworkController.Instance.GetUserInfo(NetworkController.Instance.Current.OpponentUID, false);								
				SelectedTab = tabLoading;				
			}
		}	
	}

	private void OpponentTabPlayerProfile(PreferencesResponse res) {		
		// The rank number builds both the localization key and the sprite name; rank 3 gives
		// "ProfileRank3" and "Rank3". The rank label and sprite are optional and skipped when not
		// assigned.
		SelectedTab = tabPlayerProfile;	
		response = res;
		elo.text = res.elo.ToString();
		level.text = res.level.ToString();
		if (rankName != null)
			rankName.text = Localization.Localize("ProfileRank" + res.rank.ToString());			
		
		if (rankBigSprite != null) {	
			rankBigSprite.spriteName = "Rank" + res.rank.ToString();			
		}

		wins.text = res.wins.ToString();
		looses.text = res.losses.ToString();
	}

	/// <summary>
	/// Fills the same labels as the opponent tab, reading the Elo, Level, Rank, Wins and Losses
	/// keys from PlayerPrefsExt.
	/// </summary>
	private void SelfTabPlayerProfile() {
		SelectedTab = tabPlayerProfile;			
		elo.text = PlayerPrefsExt.GetInt("Elo").ToString();
		level.text = PlayerPrefsExt.GetInt("Level").ToString();
		if (rankName != null)
			rankName.text = Localization.Localize("ProfileRank" + PlayerPrefsExt.GetInt("Rank").ToString());			
		
		if (rankBigSprite != null) {	
			rankBigSprite.spriteName = "Rank" + PlayerPrefsExt.GetInt("Rank").ToString();			
		}
		
		wins.text = PlayerPrefsExt.GetInt("Wins").ToString();
		looses.text = PlayerPrefsExt.GetInt("Losses").ToString();
	}

	private void SetSendDailyQuestsButton() {
		if (Team == GameController.Instance.OwnTeam) {
			DailyQuestsButton.SetActive(true);
		} else {
			DailyQuestsButton.SetActive(false);
		}
	}

	private void SetFriendRequestButton() {	
		// Hidden for the local team or when not online. Online with a null reply, neither branch
		// runs and both objects keep their previous state.
		if (Team == GameController.Instance.OwnTeam || !GameController.IsInOnlineMode()) {
			FriendRequestButton.SetActive(false);
			FriendRequestSentLabel.SetActive(false);	
		} else if(GameController.IsInOnlineMode() && response != null) {			
			// Status 2 sets the indicator to 1; all other statuses set it to 0. Statuses 0 and 2
			// show the button, 3 shows the sent label, 1 hides both, and any other value leaves
			// them as they were.
			FriendRequestIndicator.LablelValue = response.friendStatus==2 ? 1 : 0;
			if(response.friendStatus == 0 || response.friendStatus == 2) {
				FriendRequestButton.SetActive(true);
				FriendRequestSentLabel.SetActive(false);
			} else if(response.friendStatus == 3) {
				FriendRequestButton.SetActive(false);
				FriendRequestSentLabel.SetActive(true);	
			} else if(response.friendStatus == 1) {
				FriendRequestButton.SetActive(false);
				FriendRequestSentLabel.SetActive(false);				
			}
		}							
	}

	public void SM_ShowDailyQuests() {
		// Closes the top popup on the stack before requesting the daily quests.
		PopupStack.Instance.ClosePopUp();
		NetworkController.Instance.GetDailyQuests(0, "dailyQuests", null);
	}

	public void SM_SendFriendRequest() {
		// Status 2 opens the accept or reject popup; any other status sends a friend request. This
		// relies on response being set, which is the only case in which SetFriendRequestButton can
		// show the button.
		if(response.friendStatus != 2) {						
			NetworkController.Instance.AddFriend(response);	
		} else {
			AcceptOrRejectPopup();						
		}
	}
	
	public void AcceptOrRejectPopup() {
		GameObject popup = (GameObject)Instantiate(this.slidingPopup.gameObject);
		SlidingPopupForStack slidingPopup = popup.GetComponent<SlidingPopupForStack>();
		slidingPopup.width = 700;
		GameObject granny = (GameObject)Instantiate(friendDescription);
		FriendDescription friendDescriptionObj = granny.GetComponent<FriendDescription>();
		// Both buttons under FriendButtons are pointed at the clone, so their messages reach this
		// clone rather than the prefab.
		granny.transform.FindChild("FriendButtons").FindChild("Button1").gameObject.GetComponent<UIButtonMessage>().target = granny;
		granny.transform.FindChild("FriendButtons").FindChild("Button2").gameObject.GetComponent<UIButtonMessage>().target = granny;
		friendDescriptionObj.SetData(response);		
		friendDescriptionObj.onAccept = OnAcceptFriendPopup;
		friendDescriptionObj.onDecline = OnRejectFriendPopup;
		granny.transform.parent = slidingPopup.slidePanel.transform;
		granny.transform.localPosition = new Vector3(0, 0, 0);
		slidingPopup.ShowPanel();
		PopupStack.Instance.AddPopUp(popup);		
	}

	private void OnAcceptFriendPopup() {
		// On success, closes the two topmost popups: the accept or reject popup pushed by
		// AcceptOrRejectPopup and the one beneath it.
		NetworkController.Instance.AcceptFriend(response.id, 
		delegate() {					
			PopupStack.Instance.ClosePopUp();					
			PopupStack.Instance.ClosePopUp();
		});		
	}
	
	private void OnRejectFriendPopup() {
		// Mirrors OnAcceptFriendPopup, sending a decline for the same id and closing the same two
		// popups on success.
		NetworkController.Instance.DeclineFriend(response.id, 
		delegate() {
			PopupStack.Instance.ClosePopUp();					
			PopupStack.Instance.ClosePopUp();
		});	
	}
}
