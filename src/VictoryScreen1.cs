/*
 * Runs a post-match results screen as three tabs that fade in one after another, each step started
 * by the previous tween's finish callback or by an Invoke. UpdateData reads the game reference and
 * response from NetworkController, fills avatars and team icons, and fades in the first tab. When
 * that fade ends, the winner and extra-card slots appear, and then the second tab shows rating,
 * coins and XP. Coin counting is a chain of coroutines, one per bonus, that share bonusesRemains
 * and currentCoinsCount and finish with the XP count and level-up check. The current field records
 * which tab is filled, so SM_Exit can advance one tab or leave the game.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public partial class VictoryScreen1 : MonoBehaviour
{
	public UITexture myAvatar;
	public UITexture opponentAvatar;

	public UILabel myNickname;
	public UILabel opponentNickname;

	public UISprite myColorSprite;
	public UISprite opponentColorSprite;

	public UILabel currentTurnLabel;

	public UITexture myTeam;
	public UITexture opponentTeam;

	public GameObject myCrow;
	public GameObject opponentCrow;

	public GameObject myWinnerLabel;
	public GameObject opponentWinnerLabel;

	public GameObject TabFirst;
	public GameObject TabSecond;
	public GameObject TabRematch;

	public GameObject TabLeftAvatars;
	public GameObject TabRightAvatars;

	public VersusIconsSwitcher versusIconsSwitcher2;

	public GameObject extraCardsSlot;
	public UITablePositioned myExtraCardsGrid;
	public UITablePositioned opponentExtraCardsGrid;

	public UILabel skillRatingLabel;
	public UILabel skillRatingDeltaLabel;
	public UILabel skillRatingNameLabel;
	public GameObject skillRatingRankedObj;
	public GameObject skillRatingCasualObj;
	public UITexture rankPicture;
	public UILabel looseRankLabel;

	public UILabel XPScoresLabel;
	public UISprite XPStar;
	public UILabel coinsLabel;

	public GameObject tabCoinsEarned;
	public GameObject tabNoCoinsEarned;

	public UIGrid coinsGrid;
	public GameObject coin;
	public UILabel bonusNameLabel;
	public UILabel bonusLabel;

	public GameObject levelUpPopup;

	public AudioClip coinsSound;

	/// <summary>
	/// Sprites of the hidden card icons, added by DrawAddedCards in slot order; ShowExtraCards
	/// reveals them by the same index.
	/// </summary>
	private List<UISprite> myExtraCards = new List<UISprite>();
	private List<UISprite> opponentExtraCards = new List<UISprite>();

	/// <summary>
	/// Coins per coin icon: an icon is added each time the running total passes another multiple of
	/// this. DrawCoinsAndXPInfo may raise it for large rewards, and the raised value stays on the
	/// field.
	/// </summary>
	private float custCoinsCount = 40f;
	/// <summary>
	/// Used only to cap the icon count. DrawCoinsAndXPInfo raises custCoinsCount once earnings
	/// exceed custCoinsCount * 2 * this.
	/// </summary>
	private float custCoinsAddInterval = 18f;

	/// <summary>
	/// Index of the next bonus in the reward's bonus list. Each bonus step of DrawCoins reads it
	/// and then advances it.
	/// </summary>
	private int bonusesRemains;
	public GameObject arabicGirl;

	/// <summary>
	/// Coin icons placed so far in coinsGrid. It is kept across bonus steps, so icons keep adding
	/// up instead of starting again.
	/// </summary>
	private int currentCoinsCount;

	public VersusIconsSwitcher versusIconsSwitcher;

	/// <summary>
	/// The tab whose content has been filled, set once its fade-in finishes. SM_Exit reads it to
	/// choose the next step.
	/// </summary>
	private GameObject current;

	private GameReference gameRef;

	private GameResponse response;

	/// <summary>
	/// Entry point of the screen. Fading in the first tab triggers IM_EndClicked, which in turn
	/// schedules the second tab.
	/// </summary>
	public void UpdateData()
	{
		gameRef = NetworkController.Instance.Current;
		response = NetworkController.Instance.currentGame;
		UpdateAvatars();
		UpdateTeamsIcons();
		TweenAlpha tweenAlpha = TweenAlpha.Begin(TabFirst, 0.23f, 1f);
		// The true flag registers the callback as one-shot, so a later tween on TabFirst does not
		// run IM_EndClicked again.
		EventDelegate.Add(tweenAlpha.onFinished, OnFirstTabShown, true);
		TweenAlpha.Begin(TabRightAvatars, 0.23f, 1f);
		TweenAlpha.Begin(TabLeftAvatars, 0.23f, 1f);
		skillRatingRankedObj.SetActive(gameRef.IsRanked);
		skillRatingCasualObj.SetActive(!gameRef.IsRanked);
		if (arabicGirl != null)
		{
			arabicGirl.SetActive(Localization.instance.currentLanguage == "ar" || GameSettings.Instance.isSupportedLanguage());
		}
		versusIconsSwitcher2.IsRanked = NetworkController.Instance.Current.IsRanked;
	}

	/// <summary>
	/// Crossfades from the first tab to the second and hides the right avatars. The second tab's
	/// content is filled only after its fade-in completes.
	/// </summary>
	public void IM_ShowSecondTab()
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(TabSecond, 0.23f, 1f);
		EventDelegate.Add(tweenAlpha.onFinished, OnSecondTabShown, true);
		TweenAlpha.Begin(TabFirst, 0.23f, 0f);
		TweenAlpha.Begin(TabRightAvatars, 0.23f, 0f);
	}

	/// <summary>
	/// Brings the right avatars back with the rematch tab. SetRematchTabInfo runs when the fade-in
	/// completes.
	/// </summary>
	public void IM_ShowRematchTab()
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(TabRematch, 0.23f, 1f);
		EventDelegate.Add(tweenAlpha.onFinished, OnRematchTabShown, true);
		TweenAlpha.Begin(TabRightAvatars, 0.23f, 1f);
		TweenAlpha.Begin(TabSecond, 0.23f, 0f);
		versusIconsSwitcher2.IsRanked = NetworkController.Instance.Current.IsRanked;
	}

	public void UpdateTeamsIcons()
	{
		// CurrentHalfTurn is shown plus one, so a value of 0 displays as 1.
		currentTurnLabel.text = (GameController.Instance.CurrentHalfTurn() + 1).ToString();
		TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam));
		myTeam.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.largeIcon, typeof(Texture2D));
		// The opponent is the side that is not ours: OpponentsTeam when it is our turn, otherwise
		// the team whose turn it is.
		if (GameController.Instance.CurrentTeam == GameController.Instance.OwnTeam)
		{
			teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OpponentsTeam));
			opponentTeam.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.largeIcon, typeof(Texture2D));
		}
		else
		{
			teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam));
			opponentTeam.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.largeIcon, typeof(Texture2D));
		}
	}

	public void UpdateAvatars()
	{
		myAvatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().BigIconTexture;
		// A material is created only when the widget has none, copying its texture, so the team
		// tint can be set through _Color.
		if (myAvatar.material == null)
		{
			Material material = new Material(myAvatar.shader);
			material.mainTexture = myAvatar.mainTexture;
			myAvatar.material = material;
		}
		myAvatar.material.SetColor("_Color", TeamHelper.GetTeamColor(GameController.Instance.OwnTeam));
		myColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
		opponentAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(gameRef.OpponentAvatarUID).BigIconTexture;
		if (opponentAvatar.material == null)
		{
			Material material = new Material(opponentAvatar.shader);
			material.mainTexture = opponentAvatar.mainTexture;
			opponentAvatar.material = material;
		}
		Color color = TeamColorsConfig.Instance.GetTeamColorByUID(gameRef.OpponentTeamColor);
		// An opponent colour UID of 0 falls back to the opponent team's colour, with the side
		// chosen as in UpdateTeamsIcons.
		if (gameRef.OpponentTeamColor == 0)
		{
			if (GameController.Instance.CurrentTeam == GameController.Instance.OwnTeam)
			{
				color = TeamHelper.GetTeamColor(GameController.Instance.OpponentsTeam);
			}
			else
			{
				color = TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam);
			}
		}
		opponentAvatar.material.SetColor("_Color", color);
		opponentColorSprite.color = color;
		opponentNickname.text = gameRef.OpponentName;
		myNickname.text = PlayerPrefsExt.GetString("playerNickname");
		// The crown goes to the side with the positive goal difference; when goalsDiff is 0,
		// neither crown shows.
		myCrow.SetActive(response.goalsDiff > 0);
		opponentCrow.SetActive(response.goalsDiff < 0);
	}

	public void IM_EndClicked()
	{
		current = TabFirst;
		DrawAddedCards();
		UpdateWinner();
		// The second tab is delayed 1.3 s so the winner pop can play. SM_Exit cancels this delay
		// when the user skips ahead.
		Invoke("IM_ShowSecondTab", 1.3f);
	}

	public void IM_PlayEffect()
	{
		StartCoroutine(ShowExtraCards());
	}

	/// <summary>
	/// Makes extraCardsCount empty slots for each side and hides each icon child until
	/// ShowExtraCards reveals it. Reposition runs once per grid, after all of its slots are added.
	/// </summary>
	public void DrawAddedCards()
	{
		for (int i = 0; i < response.extraCardsCount; i++)
		{
			GameObject gameObject = Instantiate(extraCardsSlot) as GameObject;
			gameObject.transform.parent = myExtraCardsGrid.transform;
			Transform transform = gameObject.transform.FindChild("ThumbsIconSprite");
			if (transform != null)
			{
				myExtraCards.Add(transform.GetComponent<UISprite>());
			}
			transform.gameObject.SetActive(false);
		}
		myExtraCardsGrid.Reposition();
		for (int j = 0; j < response.extraCardsCount; j++)
		{
			GameObject gameObject2 = Instantiate(extraCardsSlot) as GameObject;
			gameObject2.transform.parent = opponentExtraCardsGrid.transform;
			Transform transform2 = gameObject2.transform.FindChild("ThumbsIconSprite");
			if (transform2 != null)
			{
				opponentExtraCards.Add(transform2.GetComponent<UISprite>());
			}
			transform2.gameObject.SetActive(false);
		}
		opponentExtraCardsGrid.Reposition();
	}

	private IEnumerator ShowExtraCards()
	{
		// Reveals the first player's cards on our side, then the second player's cards on the
		// opponent side, one every 0.2 s. Each list index must have a matching slot from
		// DrawAddedCards.
		int count = response.extraCardsFirstPlayerList.Count;
		for (int i = 0; i < count; i++)
		{
			myExtraCards[i].gameObject.SetActive(true);
			string cardId = (string)response.extraCardsFirstPlayerList[i];
			// The sprite name is the segment after the first colon of the config's iconName.
			myExtraCards[i].spriteName = ExtraCardsConfig.Instance.GetConfigBySKU(cardId).iconName.Split(':')[1];
			Color color = myExtraCards[i].color;
			// Alpha is set to zero first, so the fade starts from invisible rather than from the
			// sprite's current alpha.
			color.a = 0f;
			myExtraCards[i].color = color;
			TweenAlpha.Begin(myExtraCards[i].gameObject, 0.4f, 1f);
			yield return new WaitForSeconds(0.2f);
		}
		count = response.extraCardsSecondPlayerList.Count;
		for (int j = 0; j < count; j++)
		{
			opponentExtraCards[j].gameObject.SetActive(true);
			string cardId = (string)response.extraCardsSecondPlayerList[j];
			opponentExtraCards[j].spriteName = ExtraCardsConfig.Instance.GetConfigBySKU(cardId).iconName.Split(':')[1];
			Color color = opponentExtraCards[j].color;
			color.a = 0f;
			opponentExtraCards[j].color = color;
			TweenAlpha.Begin(opponentExtraCards[j].gameObject, 0.4f, 1f);
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Counts from start up to start + finish, adding finish per second, so each segment lasts
	/// about one second whatever its size; a zero segment skips the count. The first call passes
	/// the earned coins without bonuses, and each bonus call starts from the previous total.
	/// </summary>
	private IEnumerator DrawCoins(int start, int finish, bool isBonus)
	{
		if (isBonus)
		{
			bonusNameLabel.transform.parent.gameObject.SetActive(true);
			Bonus bonus = response.ReceivedReward.GetBonusData()[bonusesRemains];
			bonusNameLabel.text = bonus.ID;
			bonusLabel.text = bonus.Value.ToString();
			bonusesRemains++;
			yield return new WaitForSeconds(1.2f);
		}
		else
		{
			bonusNameLabel.transform.parent.gameObject.SetActive(false);
		}
		// num is the segment's end total. It is also the start passed to the next bonus step.
		int num = start + finish;
		if (num != 0)
		{
			int num2 = 0;
			float num3 = start;
			// Example: start 0, finish 120 runs for about 1 s at 120 per second. ceil(total/40)
			// gives 1 icon once the total passes 0, 2 past 40 and 3 past 80. The loop exits on
			// overshoot, so the exact total is written afterwards.
			while (finish != 0 && num3 <= (float)num)
			{
				coinsLabel.text = ((int)num3).ToString();
				if (isBonus)
				{
					// The bonus label counts only this segment's share, not the running total.
					bonusLabel.text = ((int)(num3 - (float)start)).ToString();
				}
				num2 = Mathf.CeilToInt(num3 / custCoinsCount);
				if (num2 > currentCoinsCount)
				{
					GameObject child = Instantiate(coin) as GameObject;
					child.SetActive(true);
					child.transform.parent = coinsGrid.transform;
					coinsGrid.Reposition();
					currentCoinsCount = num2;
				}
				yield return null;
				num3 += finish * Time.deltaTime;
			}
			// Ensures at least one coin icon when the loop added none, for example when finish is
			// 0 or the first frame already overshoots.
			if (currentCoinsCount == 0)
			{
				GameObject child2 = Instantiate(coin) as GameObject;
				child2.SetActive(true);
				child2.transform.parent = coinsGrid.transform;
				coinsGrid.Reposition();
				currentCoinsCount = 1;
			}
			coinsLabel.text = num.ToString();
			SoundManager.Instance.PlaySound(new Sound(coinsSound));
			if (isBonus)
			{
				bonusLabel.text = finish.ToString();
				// The bonus and coin labels pop to 1.7x, and one-shot callbacks settle them back
				// to 1.
				TweenScale tweenScale = TweenScale.Begin(bonusLabel.gameObject, 0.1f, new Vector3(1.7f, 1.7f, 1.7f));
				EventDelegate.Add(tweenScale.onFinished, OnBonusLabelScaled, true);
				TweenScale tweenScale2 = TweenScale.Begin(coinsLabel.gameObject, 0.1f, new Vector3(1.7f, 1.7f, 1.7f));
				EventDelegate.Add(tweenScale2.onFinished, OnCoinsLabelScaled, true);
			}
		}
		// While bonuses remain, waits 1 s and then starts a new step from num with that bonus's
		// value; this coroutine then ends. After the last bonus, it hides the bonus panel and
		// moves on to XP.
		if (bonusesRemains < response.ReceivedReward.GetBonusData().Count)
		{
			yield return new WaitForSeconds(1f);
			StartCoroutine(DrawCoins(num, response.ReceivedReward.GetBonusData()[bonusesRemains].Value, true));
		}
		else
		{
			bonusNameLabel.transform.parent.gameObject.SetActive(false);
			StartCoroutine(DrawCoinsAndCheckLevelUp());
		}
	}

	private IEnumerator DrawCoinsAndCheckLevelUp()
	{
		RewardExpirience experience = response.RewardPlayerExpirience;
		// Holds the XP gained (experience.by) that the label counts up to.
		int coinsGot = experience.by;
		int nextLevel = 1;
		if (experience.by != 0)
		{
			float label = 0f;
			while (label <= (float)coinsGot)
			{
				XPScoresLabel.text = ((int)label).ToString();
				yield return null;
				// With nextLevel at 1, the label rises at coinsGot per second, so the count takes
				// about one second whatever its size.
				label += (float)((float)nextLevel * (float)coinsGot * Time.deltaTime);
			}
			XPScoresLabel.text = coinsGot.ToString();
		}
		List<Level> levels = experience.GetLevelRewards();
		int newLevel = 0;
		// The check starts at index 1. The last entry whose before is at or below after sets
		// newLevel; 0 means no popup.
		for (int i = 1; i < levels.Count; i++)
		{
			if (experience.after >= levels[i].before)
			{
				newLevel = levels[i].level_up;
			}
		}
		if (newLevel > 0)
		{
			yield return new WaitForSeconds(0.4f);
			GameObject newObj = Instantiate(levelUpPopup) as GameObject;
			newObj.transform.parent = transform;
			LevelUpPopup popup = newObj.GetComponent<LevelUpPopup>();
			popup.Setup(newLevel);
			yield return new WaitForSeconds(3f);
			// After 3 s the popup is closed unless it was already destroyed, which Unity's
			// overloaded null check detects.
			if (newObj != null)
			{
				popup.SM_OnClose();
			}
		}
	}

	public void UpdateWinner()
	{
		myWinnerLabel.SetActive(response.goalsDiff > 0);
		opponentWinnerLabel.SetActive(response.goalsDiff < 0);
		// With goalsDiff 0 the ternary picks the opponent label, which stays inactive.
		GameObject target = ((response.goalsDiff > 0) ? myWinnerLabel : opponentWinnerLabel);
		target.transform.localScale = Vector3.zero;
		// Pops to 1.54x over 0.23 s, then Scale settles it to normal size.
		TweenScale tweenScale = TweenScale.Begin(target, 0.23f, new Vector3(1.54f, 1.54f, 1.54f));
		EventDelegate.Add(tweenScale.onFinished, delegate
		{
			Scale(target, new Vector3(1f, 1f, 1f));
		}, true);
	}

	public void DrawWindowInfo()
	{
		current = TabSecond;
		// The rating is the reward's elo: after the match, and the change it made.
		RewardElo elo = response.RewardPlayerElo;
		skillRatingLabel.text = elo.after.ToString();
		// ToString keeps the minus sign, so -12 shows "(-12)" in red and 12 shows "(12)" in green.
		// A change of zero hides the delta label.
		if (elo.by > 0)
		{
			skillRatingDeltaLabel.text = "(" + elo.by.ToString() + ")";
			skillRatingDeltaLabel.color = Color.green;
		}
		else if (elo.by < 0)
		{
			skillRatingDeltaLabel.text = "(" + elo.by.ToString() + ")";
			skillRatingDeltaLabel.color = Color.red;
		}
		else
		{
			skillRatingDeltaLabel.gameObject.SetActive(false);
		}
		// The rank number selects both the localization key and the texture, for example rank 3
		// gives "RankName3" and "RANK_3".
		skillRatingNameLabel.text = Localization.Localize("RankName" + response.playerRank.ToString());
		rankPicture.mainTexture = ResourcesHelper.Load("RANK_" + response.playerRank.ToString()) as Texture2D;
		if (rankPicture.material == null)
		{
			Material material = new Material(rankPicture.shader);
			material.mainTexture = rankPicture.mainTexture;
			rankPicture.material = material;
		}
		// The lose-rank warning is shown only after a non-winning game in which rating was
		// lost.
		if (response.goalsDiff > 0)
		{
			looseRankLabel.gameObject.SetActive(false);
		}
		else if (elo.by >= 0)
		{
			looseRankLabel.gameObject.SetActive(false);
		}
		else
		{
			looseRankLabel.gameObject.SetActive(true);
		}
		DrawCoinsAndXPInfo();
		FillBonuses();
	}

	public void FillBonuses()
	{
		// The XP label shows "+ " until DrawCoinsAndCheckLevelUp, at the end of the coin chain,
		// overwrites it with the count.
		XPScoresLabel.text = "+ ";
	}

	public void DrawCoinsAndXPInfo()
	{
		// Example: 40 * 2 * 18 = 1440. Earning 3600 sets custCoinsCount to ceil(3600/36) = 100, so
		// the full count shows 36 icons, the same as 1440 coins at 40 each.
		float num = custCoinsCount * 2f * custCoinsAddInterval;
		if ((float)response.earnedCoins > num)
		{
			custCoinsCount = Mathf.Ceil((float)response.earnedCoins / (2f * custCoinsAddInterval));
		}
		// The base segment excludes bonuses. DrawCoins adds them one by one, so the final total
		// reaches earnedCoins.
		int start = response.earnedCoins - GetBonusesCoinsCount();
		StartCoroutine(DrawCoins(0, start, false));
		tabCoinsEarned.SetActive(response.earnedCoins > 0);
		tabNoCoinsEarned.SetActive(response.earnedCoins <= 0);
	}

	public int GetBonusesCoinsCount()
	{
		int num = 0;
		// Sums every bonus Value; an empty list gives 0.
		List<Bonus> bonuses = response.ReceivedReward.GetBonusData();
		Bonus bonus;
		using (List<Bonus>.Enumerator enumerator = bonuses.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				bonus = enumerator.Current;
				num += bonus.Value;
			}
		}
		return num;
	}

	public void SetRematchTabInfo()
	{
		current = TabRematch;
		versusIconsSwitcher.IsRanked = NetworkController.Instance.Current.IsRanked;
	}

	public void SM_Rematch()
	{
		// Starts a rematch with the opponent's stored preferences, then clears the popup stack.
		GUIController.Rematch(NetworkController.Instance.Current.OpponentPreferences);
		PopupStack.Instance.Clear();
	}

	public void SM_Exit()
	{
		// Stops the pending IM_ShowSecondTab that was scheduled by IM_EndClicked. Without this,
		// skipping ahead would show the second tab again late.
		CancelInvoke();
		if (current == TabFirst)
		{
			IM_ShowSecondTab();
			return;
		}
		if (current == TabSecond)
		{
			IM_ShowRematchTab();
			return;
		}
		// Any other value of current, normally the rematch tab, hides the panels and leaves the
		// game when a HUD instance exists.
		TabRematch.SetActive(false);
		TabRightAvatars.SetActive(false);
		TabLeftAvatars.SetActive(false);
		if (HUD.Instance != null)
		{
			HUD.Instance.LeaveGameByRecipientEvent();
		}
	}

	/// <summary>
	/// Tween finish callbacks: each one fills its tab once that tab is fully faded in.
	/// </summary>
	private void OnFirstTabShown()
	{
		IM_EndClicked();
	}

	private void OnSecondTabShown()
	{
		DrawWindowInfo();
	}

	private void OnRematchTabShown()
	{
		SetRematchTabInfo();
	}

	/// <summary>
	/// Settles a popped label back to its normal size.
	/// </summary>
	private void Scale(GameObject target, Vector3 scale)
	{
		TweenScale.Begin(target, 0.1f, scale);
	}

	/// <summary>
	/// Settles the bonus label after the 1.7x pop in DrawCoins.
	/// </summary>
	private void OnBonusLabelScaled()
	{
		Scale(bonusLabel.gameObject, Vector3.one);
	}

	private void OnCoinsLabelScaled()
	{
		// Settles the coin total label after the same pop.
		Scale(coinsLabel.gameObject, Vector3.one);
	}
}
