// The menu scene's settings, credits and rate-us parts, as the scene holds them.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// The splash's settings: a sliding popup carrying SettingsForm, its music and sound checkboxes, the
	/// language button's label, the account buttons with their faded sprites, and the language selector (a
	/// grid of checkboxes under a scroll view); the credits' text block with its title and text labels; and
	/// RateUsController on the lobby, which prompts when the lobby shows, its popup carrying Popup and RateUsPopup.
	/// </summary>
	static void BuildSettings(GUIController gui)
	{
		// The sliding popup is awake before the splash, which puts it back at its edge whenever it shows.
		var go = PlayerLoop.CreateSceneObject("Settings", typeof(UIPanel), typeof(SlidingPopup));
		go.transform.parent = gui.transform;
		gui.viewSplash.GetComponent<MainMenuForm>().settings = go.GetComponent<SlidingPopup>();
		var form = go.AddComponent<SettingsForm>();
		form.popup = go.GetComponent<SlidingPopup>();
		form.buttonMusic = Checkbox(go, "Music", "SM_PlayMusic");
		form.buttonSound = Checkbox(go, "Sound", "SM_PlaySound");
		form.buttonLanguage = new GameObject("Language", typeof(BoxCollider), typeof(UIButtonMessage));
		form.buttonLanguage.transform.parent = go.transform;
		form.buttonLanguage.GetComponent<UIButtonMessage>().target = go;
		form.buttonLanguage.GetComponent<UIButtonMessage>().functionName = "IM_MakeVisibleLanguageSelector";
		new GameObject("Label", typeof(UILabel)).transform.parent = form.buttonLanguage.transform;
		form.languageSelector = new GameObject("LanguageSelector");
		form.languageSelector.transform.parent = go.transform;
		var view = new GameObject("Scroll View", typeof(UIScrollView));
		view.transform.parent = form.languageSelector.transform;
		form.languageGrid = new GameObject("Grid", typeof(UIGrid));
		form.languageGrid.transform.parent = view.transform;
		// The language checkbox prefab tells its LanguageCheckboxValue when it is turned on or off.
		form.languageCheckbox = Resources.Load<GameObject>("LanguageCheckboxValue");
		if (form.languageCheckbox.GetComponent<UIToggle>() == null)
		{
			form.languageCheckbox.AddComponent<UIToggle>().onChange.Add(new EventDelegate(() => UIToggle.current.SendMessage("SM_OnActivate", UIToggle.current.value)));
			form.languageCheckbox.AddComponent<UIDragScrollView>();
			new GameObject("Label", typeof(UILabel)).transform.parent = form.languageCheckbox.transform;
		}
		PlayerLoop.FillBlanks(form);
		foreach (var button in new[] { form.buttonLogIn, form.buttonLogOut })
		{
			button.gameObject.AddComponent<BoxCollider>();
			button.tweenTarget = new GameObject("Background", typeof(UISprite));
			button.tweenTarget.transform.parent = button.transform;
		}
		go.SetActive(true);

		var credits = gui.viewCredits.GetComponent<CreditsForm>();
		foreach (int id in new[] { 1168685968, 1168685980 })
			new GameObject(StringTable.Get(id), typeof(UILabel)).transform.parent = credits.textPrefab.transform;

		var rateUs = (RateUsController)PlayerLoop.AddSceneComponent(gui.viewLobby, typeof(RateUsController));
		rateUs.rateUsPopup = Resources.Load<GameObject>("RateUsPopup");
		if (rateUs.rateUsPopup.GetComponent<Popup>() == null) rateUs.rateUsPopup.AddComponent<Popup>();
	}

	/// <summary>A checkbox that sends the settings its new state under the function's name.</summary>
	static ToggleCheckbox Checkbox(GameObject settings, string name, string function)
	{
		var checkbox = new GameObject(name, typeof(BoxCollider), typeof(ToggleCheckbox)).GetComponent<ToggleCheckbox>();
		checkbox.transform.parent = settings.transform;
		checkbox.eventReceiver = settings;
		checkbox.functionName = function;
		return checkbox;
	}
}
