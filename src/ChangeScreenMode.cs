/*
 * Keeps a screen-mode button's label, icon and saved preference in step with the real fullscreen
 * state. A click only requests the opposite mode. Update notices when Screen.fullScreen differs
 * from the flag cached in GameSettings, then caches the new value and redraws the button.
 */
using UnityEngine;

public class ChangeScreenMode : MonoBehaviour
{
	public GameObject iconIndicator;

	private void Awake()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void ChangeButton(bool isMaximized)
	{
		Sollavia.RPCHandlersController.ExecuteReaction("UIClick");
		if (!isMaximized)
		{
			base.gameObject.GetComponentInChildren<UILocalize>().key = "FullscreenMode";
			base.gameObject.GetComponentInChildren<UILocalize>().Localize();
			iconIndicator.GetComponent<UISprite>().spriteName = "FullScreenModeOff";
		}
		else
		{
			base.gameObject.GetComponentInChildren<UILocalize>().key = "NormalMode";
			base.gameObject.GetComponentInChildren<UILocalize>().Localize();
			iconIndicator.GetComponent<UISprite>().spriteName = "FullScreenModeOn";
		}
		// Stored as 1 when maximized and 0 otherwise.
		PlayerPrefsExt.SetInt("ScreenModeMaximized", (!isMaximized) ? 0 : 1);
		PlayerPrefsExt.Save();
	}

	private void Update()
	{
		if (Screen.fullScreen != GameSettings.Instance.IsMaximized)
		{
			GameSettings.Instance.IsMaximized = Screen.fullScreen;
			ChangeButton(GameSettings.Instance.IsMaximized);
		}
	}

	private void OnClick()
	{
		GameSettings.Instance.doFullScreen(!Screen.fullScreen);
	}
}
