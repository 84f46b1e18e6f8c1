/*
 * Runs the main settings form: music and sound toggles, login and logout buttons, and a language
 * selector inside a sliding popup. Awake builds one toggle per supported language in a shared
 * group and hides the selector. OnEnable syncs the toggles, the login buttons and the language
 * label, and registers handlers for authentication, connection, Facebook status, language choice
 * and notifications, which OnDisable removes. Buttons are shown or hidden by tweening their
 * widgets' alpha and switching their collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsForm : MonoBehaviour
{
	public UIButton buttonLogIn;
    public UIButton buttonLogOut;

	public ToggleCheckbox buttonMusic;
	public ToggleCheckbox buttonSound;
	public GameObject buttonLanguage;
	public UITexture logo;

	public SlidingPopup popup;
	public GameObject languageSelector;
	public GameObject languageGrid;
	public GameObject languageCheckbox;

    public AudioClip sound;

	private bool firstTimeSelect = true;

	private void OnEnable()
	{
	    GameEventManager.AddHandler<bool>(GameEvent.NetworkController_AuthenticationChanged, UpdateButtonStates);
	    GameEventManager.AddHandler<bool>(GameEvent.NetworkController_IsConnectedChange,StateChangeNC);	
        GameEventManager.AddHandler<bool>(GameEvent.FacebookController_FacebookStatus, StateChangeFB);	
		// Applied at once so the buttons match the current authentication state before any event
		// arrives.
		UpdateButtonStates(NetworkController.IsAuthenticated);

		buttonMusic.isChecked = !GameSettings.Instance.hasOptionActive(GameSettings.Options.MUSIC_MUTE);
		buttonSound.isChecked = !GameSettings.Instance.hasOptionActive(GameSettings.Options.SOUND_MUTE);

		// Opening the sliding popup hides the language selector, so it starts closed each time.
		popup.Opening = ButtonClosingLanguageSelector;

		UpdateButtonLanguageText();
		// The language handler is bound to the back event's string payload, so that payload is
		// treated as a language key.
		GameEventManager.AddHandler<string> (GameEvent.GUIController_Index_BackEvent, SM_ButtonLanguageClicked);
        GameEventManager.AddHandler(GameEvent.GameController_NotificationShow, HideLanguageSelector);
    }

    private void Awake()
    {
        //Generate language buttons
        foreach (KeyValuePair<string,string> language in GameSettings.Instance.supportedLanguages)
        {
            GameObject go = Instantiate(languageCheckbox) as GameObject;
            go.transform.parent = languageGrid.transform;
            go.transform.localPosition = Vector3.zero;
            var languageName = language.Value;
            var label = go.GetComponentInChildren<UILabel>();
            // because the language labels are loaded before the localisation file the language name needs to be added manually after loading the language dictionaries
            label.rtlMode = RTLSupport.IsArabic(language.Key) ? NGUIText.RTLMode.ON : NGUIText.RTLMode.OFF;
            label.text = languageName;
            // Sharing the selector's instance id as the toggle group makes the toggles exclusive,
            // so only one language is checked at a time.
            go.GetComponent<UIToggle>().group = languageSelector.transform.GetInstanceID();
            go.GetComponent<LanguageCheckboxValue>().language = language.Key;
            go.GetComponent<UIToggle>().startsActive = language.Key == Localization.instance.currentLanguage;
            go.GetComponent<UIDragScrollView>().scrollView =
                languageGrid.transform.parent.GetComponent<UIScrollView>();
        }
        languageGrid.GetComponent<UIGrid>().Reposition();
        // The selector is hidden after it is built, until IM_MakeVisibleLanguageSelector shows it.
        languageSelector.SetActive(false);
    } 

	private void ButtonClosingLanguageSelector()
	{
		languageSelector.SetActive(false);
	}

	private void UpdateButtonLanguageText()
	{
        // Throws if the current language has no entry in GameSettings.supportedLanguages.
        string languageName = GameSettings.Instance.supportedLanguages[Localization.instance.currentLanguage];
		UILabel label = buttonLanguage.GetComponentInChildren<UILabel>();

        // Auto lets the label pick its direction from the text, since it shows whichever language
        // is current.
        label.rtlMode = NGUIText.RTLMode.Auto;
        label.text = languageName;
    }

	public void SM_ButtonLanguageClicked(string language)
	{
		ShopController.Instance.currentInventory.lastDayCollectedBonusCoins = 0;
		ProfileForm.lastUpdateDailyQuest = 0;
        Localization.instance.currentLanguage = language;
		UpdateButtonLanguageText();

		// The button label is updated before other listeners hear of the change.
		GameEventManager.SendEvent(GameEvent.SettingsForm_ChangedLanguage,language);

        KontagentEventTracker.Instance.Track("game_settingslanguage", new object[1] { language });

		// The first call after this object is created skips the sound and leaves the selector
		// open; later calls play the sound and close the selector after 0.3 seconds.
		if (!firstTimeSelect)
		{
            Audio.SoundManager.Instance.PlaySound(new Audio.Sound(sound));
            // Invoke finds the method by its name string, so renaming
            // ButtonClosingLanguageSelector would stop the selector closing without any error.
            Invoke("ButtonClosingLanguageSelector", 0.3f);
		}

		firstTimeSelect = false;
	}

	private void OnDisable()
	{
        GameEventManager.RemoveHandler<bool>(GameEvent.NetworkController_AuthenticationChanged, UpdateButtonStates);
	    GameEventManager.RemoveHandler<bool>(GameEvent.NetworkController_IsConnectedChange,StateChangeNC);	
        GameEventManager.RemoveHandler<bool>(GameEvent.FacebookController_FacebookStatus, StateChangeFB);	
		GameEventManager.RemoveHandler<string> (GameEvent.GUIController_Index_BackEvent, SM_ButtonLanguageClicked);
        GameEventManager.RemoveHandler(GameEvent.GameController_NotificationShow, HideLanguageSelector);
    }

	public void SM_PlayMusic(bool value)
	{
		GameSettings.Instance.setOption(GameSettings.Options.MUSIC_MUTE, !value);
	}

	public void SM_PlaySound(bool value)
	{
		GameSettings.Instance.setOption(GameSettings.Options.SOUND_MUTE, !value);
	}

    private void UpdateButtonStates(bool login)
    {
        if (buttonLogOut && buttonLogIn)
        {
            // If FacebookController or KongregateController reports available, or on standalone,
            // both login buttons are hidden and the logo is shown instead. Only other platforms
            // switch between login and logout by the flag.
            if (FacebookController.IsAvailable || KongregateController.IsAvailable )
            {
                DisableButton(buttonLogIn.transform);
                DisableButton(buttonLogOut.transform);
                logo.gameObject.SetActive(true);
            }
            else
            {
                if (Platform.IsStandalone())
                {
                    DisableButton(buttonLogIn.transform);
                    DisableButton(buttonLogOut.transform);
                    logo.gameObject.SetActive(true);
                }
                else
                {
                    if (login)
                    {
                        EnableButton(buttonLogOut.transform);
                        DisableButton(buttonLogIn.transform);
                        logo.gameObject.SetActive(false);
                    }
                    else
                    {
                        EnableButton(buttonLogIn.transform);
                        DisableButton(buttonLogOut.transform);
                        logo.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

	private void StateChangeFB(bool state)
	{
		// A false status changes nothing here; the buttons are re-evaluated only on a later
		// authentication or connection event.
		if (state)
		{
			DisableButton(buttonLogIn.transform);
			DisableButton(buttonLogOut.transform);
			logo.gameObject.SetActive(true);
		}
	}

	private void StateChangeNC(bool state)
	{
		// Only a new connection refreshes the buttons; disconnecting leaves them as they are.
		if (state)
		{
			UpdateButtonStates(NetworkController.IsAuthenticated);
		}	
	}

	private void EnableButton(Transform button)
	{
		Color currentColor;
		UIWidget[] components = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in components)
		{
			// Each widget except the tween target fades to full alpha over 0.05 s, and the tween
			// target fades to zero.
			if (widget != button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
			    currentColor = widget.color;
			    currentColor.a = 1;
                TweenColor.Begin(widget.gameObject, 0.05f, currentColor);
			}
		}
		
        currentColor = button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
        currentColor.a = 0;
        TweenColor.Begin(button.GetComponent<UIButton>().tweenTarget, 0.05f, currentColor);
        button.collider.enabled = true;
	}

	private void DisableButton(Transform button)
	{
		UIWidget[] components = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in components)
		{
			// Widgets already transparent get no tween; the rest fade out fully, so disabled login
			// buttons vanish rather than dim.
			if(widget.color.a != 0)
			{
			    Color newColor = widget.color;
			    newColor.a = 0.0f;
			    TweenColor.Begin(widget.gameObject, 0.05f, newColor);
			}
		}
		// The collider switches at once, even while the 0.05 s fade is still running.
		button.collider.enabled = false;
	}

	private void IM_MakeVisibleLanguageSelector()
	{
		languageSelector.SetActive(true);
	}

	private void HideLanguageSelector()
	{
		languageSelector.SetActive(false);
	}

	private void IM_CloseLanguageSelector()
	{
		HideLanguageSelector();
	}
}
