/*
 * Runs the popup shown after the player sends a blitz challenge, and switches its texts and
 * buttons as the network reports on the opponent. OnEnable subscribes three EventBus handlers and
 * OnDisable removes the same ones: lobby-mode ticks go to ConnectionTimerUpdated(int), a blitz
 * confirm goes to OpponentAccept(GameReference), and a preferences event goes to
 * OpponentAccept(PreferencesResponse). ShowFor must run before any of these events, because every
 * handler reads the stored opponent. The sibling ConfirmPopup holds the countdown and button
 * callbacks, and this class rewires its onCancel, onChoice1 and Lifetime for each state.
 */
using System;
using UnityEngine;

public partial class BlitzChallengeHasBeenMadePopup : MonoBehaviour
{
	private GameReference opponent;

	public UITexture avatarMy;

	public UITexture avatarOpponent;

	public UILabel nicknameMy;

	public UILabel nicknameOpponent;

	public UILabel title;

	public UILabel description;

	public GameObject buttonWidthdraw;

	public GameObject burronTryAgain;

	public GameObject buttonClose;

	public GameObject timer;

	public VersusIconsSwitcher versusIconsSwitcher;

	public GameObject spinner;

	public UISprite timerBackground;

	/// <summary>
	/// These are localization keys for the title and description in the waiting, refused and
	/// unanswered states.
	/// </summary>
	private string randomNick = "RandomNick";

	private string type1 = "Request";

	private string oppDenied = "OppDeniedYourRequest";

	private string type = "RanksSend";

	private string description1 = "MyRandomNickHasBeenChallenged";

	private string expired = "OppIsUnablToAnwser";

	private string dExpired = "WePrepairForYou";

	public void OnEnable()
	{
		EventBus.Subscribe("NET_UPDATE_LOBBY_MODE", new Callback<int>(this.ConnectionTimerUpdated));
		EventBus.Subscribe("NET_BLITZ_CONFIRM", new Callback<GameReference>(this.OpponentAccept));
		EventBus.Subscribe("PREFERENCES_EVENT", new Callback<PreferencesResponse>(this.OpponentAccept));
	}

	public void OnDisable()
	{
		EventBus.Unsubscribe("NET_UPDATE_LOBBY_MODE", new Callback<int>(this.ConnectionTimerUpdated));
		EventBus.Unsubscribe("NET_BLITZ_CONFIRM", new Callback<GameReference>(this.OpponentAccept));
		EventBus.Unsubscribe("PREFERENCES_EVENT", new Callback<PreferencesResponse>(this.OpponentAccept));
	}

	/// <summary>
	/// Starts in the waiting layout, with the withdraw button shown and try-again, close and the
	/// versus icons hidden. The timer and spinner keep whatever state they already had.
	/// </summary>
	public void ShowFor(GameReference opponent)
	{
		this.opponent = opponent;
		this.avatarMy.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		if (this.avatarMy.material == null)
		{
			Material material = new Material(this.avatarMy.shader);
			material.mainTexture = this.avatarMy.mainTexture;
			this.avatarMy.material = material;
		}
		this.avatarMy.material.SetColor("_InnerColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		this.timerBackground.color = TeamHelper.GetTeamColor(Team.TEAM_1);
		if (this.opponent.OpponentUID == 0)
		{
			this.avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(-1).IconTexture;
		}
		else
		{
			this.avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.opponent.OpponentAvatarUID).IconTexture;
		}
		if (this.avatarOpponent.material == null)
		{
			Material material2 = new Material(this.avatarOpponent.shader);
			material2.mainTexture = this.avatarOpponent.mainTexture;
			this.avatarOpponent.material = material2;
		}
		if (this.opponent.OpponentUID != 0)
		{
			Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID(this.opponent.OpponentTeamColor);
			if (teamColorByUID != Color.white)
			{
				this.avatarOpponent.material.SetColor("_InnerColor", teamColorByUID);
			}
			else
			{
				this.avatarOpponent.material.SetColor("_InnerColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
			}
		}
		this.nicknameOpponent.text = (this.opponent.OpponentUID == 0) ? Localization.Localize(this.randomNick) : this.opponent.Name;
		this.nicknameMy.text = PlayerPrefsExt.GetString("CurrentPlayerName");
		this.title.text = Localization.Localize(this.type1);
		this.description.text = string.Format(Localization.Localize(this.oppDenied), this.opponent.Name);
		this.buttonWidthdraw.SetActive(true);
		this.burronTryAgain.SetActive(false);
		this.buttonClose.SetActive(false);
		this.versusIconsSwitcher.gameObject.SetActive(false);
	}

	/// <summary>
	/// A positive time means the opponent is still deciding: Cancel repeats the request and the
	/// countdown is set to time. Zero means the challenge was refused. -1 means no answer came. Any
	/// other negative value changes nothing.
	/// </summary>
	private void ConnectionTimerUpdated(int time)
	{
		if (time > 0)
		{
			this.description.text = Localization.Localize("OppNeedsSomeTme");
			ConfirmPopup component = base.gameObject.GetComponent<ConfirmPopup>();
			component.onCancel = new Callback(this.TryAgainPushed);
			component.Lifetime = time;
		}
		else if (time == 0)
		{
			ConfirmPopup component2 = base.gameObject.GetComponent<ConfirmPopup>();
			// The refusal is broadcast first. Cancel is then cleared, and choice 1 is set to
			// re-raise PREFERENCES_EVENT through TimerTryAgainPressed.
			EventBus.TriggerEvent<GameReference>("BLITZ_INVITE_REFUSED_EVENT", this.opponent);
			component2.onCancel = null;
			component2.onChoice1 = new Callback(this.TimerTryAgainPressed);
			this.title.text = Localization.Localize(this.type);
			this.description.text = string.Format(Localization.Localize(this.description1), this.opponent.Name);
			this.ConnectionTimerUpdated(false);
		}
		else if (time == -1)
		{
			ConfirmPopup component3 = base.gameObject.GetComponent<ConfirmPopup>();
			component3.onCancel = null;
			component3.onChoice1 = null;
			this.title.text = Localization.Localize(this.expired);
			this.description.text = string.Format(Localization.Localize(this.dExpired), this.opponent.Name);
			this.ConnectionTimerUpdated(false);
			// The bool overload has just shown try-again, so it is hidden again here, leaving only
			// close and the versus icons once the opponent fails to answer.
			this.burronTryAgain.SetActive(false);
		}
	}

	/// <summary>
	/// The callbacks capture the incoming gameReference in a ConfirmState instead of the stored
	/// opponent, so Cancel and TryAgain act on the challenge the server sent. The countdown comes
	/// from the opponent's preferences when they exist, otherwise from
	/// GameSettings.BLITZ_CONNECTION_TIMER.
	/// </summary>
	private void OpponentAccept(GameReference gameReference)
	{
		BlitzChallengeHasBeenMadePopup.ConfirmState confirmState = new BlitzChallengeHasBeenMadePopup.ConfirmState();
		confirmState.challenge = gameReference;
		ConfirmPopup confirmPopup = base.gameObject.GetComponent<ConfirmPopup>();
		int num = (gameReference.OpponentPreferences != null) ? gameReference.OpponentPreferences.connectionTime : GameSettings.BLITZ_CONNECTION_TIMER;
		confirmPopup.onCancel = new Callback(confirmState.Cancel);
		confirmPopup.onChoice1 = new Callback(confirmState.TryAgain);
		this.title.text = Localization.Localize(this.type1);
		this.description.text = string.Format(Localization.Localize(this.oppDenied), this.opponent.Name);
		this.ConnectionTimerUpdated(true);
		confirmPopup.Lifetime = num;
	}

	/// <summary>
	/// True selects the waiting layout, with withdraw and timer shown. False selects the finished
	/// layout, with try-again, close and the versus icons shown. In both cases the spinner is
	/// hidden and try-again's collider and UIButton are re-enabled, undoing
	/// OpponentAccept(PreferencesResponse).
	/// </summary>
	private void ConnectionTimerUpdated(bool trueAndFalse)
	{
		this.spinner.SetActive(false);
		this.buttonWidthdraw.SetActive(trueAndFalse);
		this.burronTryAgain.SetActive(!trueAndFalse);
		this.buttonClose.SetActive(!trueAndFalse);
		this.versusIconsSwitcher.gameObject.SetActive(!trueAndFalse);
		this.versusIconsSwitcher.IsRanked = this.opponent.IsRanked;
		this.timer.SetActive(trueAndFalse);
		this.burronTryAgain.GetComponent<BoxCollider>().enabled = true;
		this.burronTryAgain.GetComponent<UIButton>().enabled = true;
	}

	private void TryAgainPushed()
	{
		NetworkController.Instance.RepeatBlitzRequest(this.opponent);
	}

	/// <summary>
	/// Also runs for the event that TimerTryAgainPressed raises. It shows the spinner and disables
	/// try-again's button and collider until ConnectionTimerUpdated(bool) next runs. The argument
	/// is not read.
	/// </summary>
	private void OpponentAccept(PreferencesResponse error)
	{
		this.spinner.SetActive(true);
		this.versusIconsSwitcher.gameObject.SetActive(false);
		this.burronTryAgain.GetComponent<UIButton>().enabled = false;
		this.burronTryAgain.GetComponent<BoxCollider>().enabled = false;
	}

	private void TimerTryAgainPressed()
	{
		// This instance's own preferences handler receives this event too.
		EventBus.TriggerEvent<PreferencesResponse>("PREFERENCES_EVENT", this.opponent.OpponentPreferences);
	}

	private sealed partial class ConfirmState
	{
		/// <summary>
		/// This is the challenge captured when the callbacks were wired in OpponentAccept.
		/// </summary>
		internal GameReference challenge;

		/// <summary>
		/// Withdraws the refused challenge.
		/// </summary>
		internal void Cancel()
		{
			NetworkController.Instance.CancelGame(challenge);
		}

		/// <summary>
		/// Sends the refused challenge again.
		/// </summary>
		internal void TryAgain()
		{
			NetworkController.Instance.RepeatBlitzRequest(challenge);
		}
	}
}
