/*
 * Drives the in-game settings panel. On enable it copies the music, sound and accept-move settings
 * into the toggles and adjusts the replay, resign and leave buttons for the game mode. It then
 * follows turn, end-game and submit-state events to keep those buttons current. Toggle callbacks
 * write back to GameSettings, inverting music and sound because the stored options are mute flags.
 * Handlers are added on enable and removed on disable in matching pairs.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public GameObject buttonResign;
	public GameObject buttonLeaveGame;
	public ToggleCheckbox buttonMusic;
	public ToggleCheckbox buttonSound;
	public ToggleCheckbox buttonAccept;
	public GameObject buttonReplay;
    public UISprite buttonReplaySprite;

	private void OnEnable()
	{
		GameEventManager.AddHandler(GameEvent.GameController_TurnRequestSent, OnGameActionRequestSent);
        GameEventManager.AddHandler(GameEvent.GameController_EndGameRequestReceived, OnGameActionRequestReceived);
		GameEventManager.AddHandler<GameSubmitState.SubmitStatus>(GameEvent.GameController_GameSubmitStateChange,OnSubmitActionStateChange);

		buttonMusic.isChecked = !GameSettings.Instance.hasOptionActive(GameSettings.Options.MUSIC_MUTE);
		buttonSound.isChecked = !GameSettings.Instance.hasOptionActive(GameSettings.Options.SOUND_MUTE);
		buttonAccept.isChecked = GameSettings.Instance.showAcceptMoveForm;

        // The replay button is reset to its default label and icon on each enable, so the
        // challenge override below doesn't carry into a later non-challenge game.
        buttonReplay.GetComponentInChildren<UILabel>().text = Localization.Localize("Button_Replay");
    	buttonReplaySprite.spriteName = "print";
        buttonReplaySprite.MakePixelPerfect();

        if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            buttonReplay.GetComponentInChildren<UILabel>().text = Localization.Localize("Button_Challenge");
            buttonReplaySprite.spriteName = "challenge_icon";
            buttonReplaySprite.MakePixelPerfect();
            buttonResign.SetActive(false);
        }
        if (GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz)
        {
            // Online blitz games hide leave game; UpdateDisableReplayButton also keeps replay
            // disabled in blitz.
            buttonLeaveGame.SetActive(false);
        }
    }

	private void OnDisable()
	{
		GameEventManager.RemoveHandler(GameEvent.GameController_TurnRequestSent, OnGameActionRequestSent);
        GameEventManager.RemoveHandler(GameEvent.GameController_EndGameRequestReceived, OnGameActionRequestReceived);
		GameEventManager.RemoveHandler<GameSubmitState.SubmitStatus>(GameEvent.GameController_GameSubmitStateChange,OnSubmitActionStateChange);
	}

	private void OnGameActionRequestSent()
	{
        if (GameController.IsInOnlineMode())
        {
            // Resign is shown only while the game is playing and the network game is active,
            // otherwise it is hidden.
            if (GameController.Instance.CurrentGameState == GameState.Playing && NetworkController.Instance.currentGame.CurrentState == CurrentStateEnum.Active)
            {
                buttonResign.SetActive(true);
            }
            else
            {
                buttonResign.SetActive(false);
            }

            UpdateDisableReplayButton();
        }
	}

    public void UpdateDisableReplayButton()
	{
        if (GameController.Instance.GetActionsCount() == 0 || GameController.onlineGameMode == OnlineGameMode.Blitz)
            DisableButton(buttonReplay.transform);
        else
            EnableButton(buttonReplay.transform);
	}
	
    private void OnSubmitActionStateChange(GameSubmitState.SubmitStatus obj)
    {
        UpdateDisableReplayButton();
    }

    private void OnGameActionRequestReceived()
	{
        if (GameController.IsInOnlineMode())
        {
            if (GameController.Instance.CurrentGameState == GameState.Playing && NetworkController.Instance.currentGame.CurrentState == CurrentStateEnum.Active)
            {
                buttonResign.SetActive(true);
            }
            else
            {
                buttonResign.SetActive(false);
                // Unlike the request-sent handler, this one also re-shows leave game once the game
                // is no longer active, undoing the blitz hide from enable.
                buttonLeaveGame.SetActive(true);
            }
        }
    }

	public void SM_PlayMusic(bool value)
	{
		// Checked means playing, so the mute option gets the negated value.
		GameSettings.Instance.setOption(GameSettings.Options.MUSIC_MUTE, !value);
	}

	public void SM_PlaySound(bool value)
	{
		GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, !value);
	}

	public void SM_ShowAcceptMoveBlitz(bool value)
	{
		GameSettings.Instance.showAcceptMoveForm = value;
	}

	private void DisableButton(Transform button)
	{
		UIWidget[] components = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in components)
		{
			// Widgets already at zero alpha, such as the tween target that EnableButton clears,
			// stay invisible; all the others dim to half alpha.
			if(widget.color.a!=0)
			{
				Color newColor=widget.color;
				newColor.a = 0.5f;
				widget.color = newColor;
			}
		}
		// Turning off the collider stops the button receiving clicks while it is dimmed.
		button.collider.enabled = false;
	}

	private void EnableButton(Transform button)
	{
		Color currentColor;
		UIWidget[] components = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in components)
		{
			// Every child widget except the UIButton's tween target becomes opaque; the tween
			// target is then made fully transparent.
			if(widget != button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
				currentColor = widget.color;
				currentColor.a = 1;
				widget.color = currentColor;
			}
		}
	
		currentColor = button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		currentColor.a = 0;
		button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color = currentColor;

		button.collider.enabled = true;
	}
}
