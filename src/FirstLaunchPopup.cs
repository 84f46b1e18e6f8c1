using UnityEngine;

/// <summary>
/// Opening popup offering the tutorial or a login.
/// </summary>
public class FirstLaunchPopup : MonoBehaviour
{
	public GUIController guiController;

	public void SM_StartTutorial()
	{
		SendMessage("HidePopup");

		// The popup is hidden before the scene load starts.
		Challenge challenge = ChallengesConfigCacheManager.Instance.GetFirstChallenge();
		ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);
		guiController.ShowGuiObjects();
		SceneLoader.LoadChallenge(challenge);
	}

	/// <summary>
	/// The popup leaves the stack before the tutorial or the login it offers starts.
	/// </summary>
	private void HidePopup()
	{
		PopupStack.Instance.ClosePopUp();
	}

	public void SM_LogIn()
	{
		SendMessage("HidePopup");
		guiController.ShowGuiObjects();
		GUIController.Instance.ShowLoginForm();
	}
}
