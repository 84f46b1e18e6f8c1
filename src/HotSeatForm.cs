/*
 * Handles the hot-seat menu buttons. Starting a new game first asks for confirmation, and only on
 * yes resets the controller data and shows the setup form. Continuing loads the game scene
 * directly.
 */
using UnityEngine;

public class HotSeatForm : MonoBehaviour
{
    public GUIController guiController;

	public void SM_StartNewGame()
	{
        PopupStack.Instance.ShowConfirmPopup(
            LanguageKeys.NewGameCaption,
            LanguageKeys.NewGameMessage,
            null,
            LanguageKeys.Yes,
            null,
            InitNewGame
        );
	}

    public void SM_ContinueGame()
    {
        SceneLoader.LoadGame();
    }

    void InitNewGame()
    {
        HotSeatController.Instance.InitData();
        guiController.SM_ShowSetupForm();
    }



}
