// The Main scene's parts kept across loads: PopupStack with its popup prefabs and the shade behind popups,
// and SceneLoader with the shades that close over a scene load.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// PopupStack and SceneLoader, each on an object of its own. Both keep their object across loads (Awake's
	/// DontDestroyOnLoad), so they are built with the first Main scene and a reloaded Main finds them kept.
	/// </summary>
	static void BuildMainKeptParts()
	{
		if (Object.FindObjectOfType<PopupStack>() == null) BuildPopupStack();
		if (Object.FindObjectOfType<SceneLoader>() == null) BuildSceneLoader();
	}

	/// <summary>
	/// PopupStack with its popup prefabs (a confirm popup with its buttons' labels; a message with its text, which a
	/// click beside it closes) and the shade behind popups: a sprite that fades in and out and, clicked, sends
	/// PopupStack the call that closes the top popup.
	/// </summary>
	static void BuildPopupStack()
	{
		var go = PlayerLoop.CreateSceneObject("PopupStack", typeof(UIPanel), typeof(PopupStack));
		var popups = go.GetComponent<PopupStack>();
		var confirm = Resources.Load<GameObject>("ConfirmPopup");
		var layout = confirm.GetComponent<ConfirmPopup>();
		if (layout.buttonYesText.GetComponentsInChildren<UILabel>(true).Length == 0)
			foreach (var button in new[] { layout.buttonYesText, layout.buttonCancelText })
				new GameObject("label", typeof(UILabel)).transform.parent = button.transform;
		popups.blocker = popups.blockerTimer = popups.confirmSimple = popups.confirmTimer = popups.alert = confirm;
		popups.message = Resources.Load<GameObject>("Prefabs/Popups/Message");
		if (popups.message.GetComponent<Popup>() == null)
		{
			popups.message.AddComponent<Popup>().freeToClose = true;
			new GameObject("text", typeof(UILabel)).transform.parent = popups.message.transform;
		}
		popups.shaderSimple.AddComponent<UISprite>();
		var click = popups.shaderSimple.AddComponent<UIButtonMessage>();
		click.target = go;
		click.functionName = "SM_ClosePopup";
		popups.shaderSimple.AddComponent<TweenColor>().enabled = false;
		go.SetActive(true);
	}

	/// <summary>
	/// SceneLoader with its loading screen and the two shades that slide in over a load: each half a screen
	/// wide, closed when it covers its half (a quarter of the screen's width from the centre), open when it
	/// lies just outside the screen.
	/// </summary>
	static void BuildSceneLoader()
	{
		var go = PlayerLoop.CreateSceneObject("SceneLoader", typeof(SceneLoader));
		var loader = go.GetComponent<SceneLoader>();
		foreach (var (shade, side) in new[] { (loader.shadowLeft, -1f), (loader.shadowRight, 1f) })
		{
			var values = shade.gameObject.AddComponent<ShadeTweeningValues>();
			values.closeValue = new Vector3(side * Screen.width / 4f, 0f, 0f);
			values.openValue = new Vector3(side * Screen.width * 3f / 4f, 0f, 0f);
			shade.transform.localPosition = values.openValue;
			shade.enabled = false;
		}
		go.SetActive(true);
	}

	/// <summary>GUIController's popup prefabs: the first-launch popup (FirstLaunchPopup, offering the tutorial or a login) and the new-version popup.</summary>
	static void MainPopups(GUIController gui)
	{
		gui.firstLaunchPopup = Resources.Load<GameObject>("Prefabs/Popups/FirstLaunch");
		gui.newVersionAvailablePopup = Resources.Load<GameObject>("Prefabs/Popups/NewVersionAvailable");
		if (gui.firstLaunchPopup.GetComponent<Popup>() != null) return;
		gui.firstLaunchPopup.AddComponent<FirstLaunchPopup>();
		gui.firstLaunchPopup.AddComponent<Popup>();
		gui.newVersionAvailablePopup.AddComponent<Popup>();
	}
}
