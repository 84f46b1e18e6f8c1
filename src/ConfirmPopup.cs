/*
 * Drives a confirmation popup with a title, body text, two buttons that show either an icon or a
 * label, and an optional countdown. Setting Lifetime starts the countdown. Update then subtracts
 * real elapsed time each frame, redraws the timer in the chosen style and, on reaching zero, calls
 * the timeout callback or else the cancel callback. The DM_ and SM_ handlers invoke the base
 * popup's choice and cancel callbacks and differ in whether and when they close the top popup
 * through PopupStack.
 */
using UnityEngine;
using System;

public class ConfirmPopup : Popup
{
    #region Members

    public UILabel lblTitle;
    public UILabel lblText;
    public TimerType timerType = TimerType.Digital;
    public UILabel timer;
    public UISprite spinner;
    public UISprite timerSprite;
    public string timerText;
    public GameObject buttonCancelIcon;
    public GameObject buttonCancelText;
    public GameObject buttonYesIcon;
    public GameObject buttonYesText;

    /// <summary>
    /// time is the realtimeSinceStartup of the last countdown step; lifetime is the seconds left,
    /// and startlifetime is the full time that the fill fraction divides by.
    /// </summary>
    private float time;
    private float lifetime;
    private float startlifetime;
    private bool localizeTexts = true;

    #endregion

    #region Properties
    /// <summary>
    /// Setting it restarts the countdown from now: the value becomes both the remaining and the
    /// full time. Real time is used, so Time.timeScale does not slow it.
    /// </summary>
    public float Lifetime
    {
        get { return lifetime; }
        set
        {
            lifetime = value;
            startlifetime = lifetime;
            time = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// An empty value shows the icon and hides the label. Text is always localized, whatever
    /// LocalizeTexts holds, and the getter reads the label even while it is hidden.
    /// </summary>
    public string txtYes
    {
        get { return buttonYesText == null ? null : buttonYesText.GetComponentInChildren<UILabel>().text; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (buttonYesIcon != null) { buttonYesIcon.SetActive(true); }
                if (buttonYesText != null) { buttonYesText.SetActive(false);}
            }
            else
            {
                if (buttonYesIcon != null) { buttonYesIcon.SetActive(false); }
                if (buttonYesText != null) 
                {
                    buttonYesText.SetActive(true);
                    buttonYesText.GetComponentInChildren<UILabel>().text = Localization.Localize(value);
                }
            }
        }
    }

    public string txtCancel
    {
        get { return buttonCancelText == null ? null : buttonCancelText.GetComponentInChildren<UILabel>().text; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (buttonCancelIcon != null) { buttonCancelIcon.SetActive(true); }
                if (buttonCancelText != null) { buttonCancelText.SetActive(false); }
            }
            else
            {
                if (buttonCancelIcon != null) { buttonCancelIcon.SetActive(false); }
                if (buttonCancelText != null)
                {
                    buttonCancelText.SetActive(true);
                    buttonCancelText.GetComponentInChildren<UILabel>().text = Localization.Localize(value);
                }
            }
        }
    }

    /// <summary>
    /// An empty value only disables the label and leaves its old text; a non-empty value sets the
    /// text without enabling the label. LocalizeTexts must be set before this for it to apply.
    /// </summary>
    public string title
    {
        get { return lblTitle == null ? null : lblTitle.text; }
        set
        {
            if (lblTitle != null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    lblTitle.enabled = false;
                }
                else
                {
                    if (localizeTexts)
                    {
                        lblTitle.text = Localization.Localize(value);
                    }
                    else
                    {
                        lblTitle.text = value;
                    }
                }
            }
        }
    }

    public string text
    {
        get { return lblText == null ? null : lblText.text; }
        set
        {
            if (lblText != null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    lblText.enabled = false;
                }
                else
                {
                    if (localizeTexts)
                    {
                        lblText.text = Localization.Localize(value);
                    }
                    else
                    {
                        lblText.text = value;
                    }
                }
            }
        }
    }

    public bool LocalizeTexts
    {
        get { return localizeTexts; }
        set { localizeTexts = value; }
    }
    #endregion

    #region Unity

    // Use this for initialization
    void Awake()
    {
        // Both buttons start in icon form until their text is set.
        txtYes = null;
        txtCancel = null;
        if (timerType == TimerType.Spinner)
        {
            if (spinner != null)
            {
                spinner.gameObject.SetActive(true);
            }

            if (timer != null)
            {
                timer.gameObject.SetActive(false);
            }
        }
        else
        {
            if (spinner != null)
            {
                spinner.gameObject.SetActive(false);
            }
            if (timer != null)
            {                
                timer.gameObject.SetActive(true);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Restamping here means that time passing between a Lifetime set and the first frame is
        // not counted.
        time = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        // Parsed as (no timer and not a spinner) or no time left: a spinner runs without a label,
        // and once lifetime is 0 counting stops, so the timeout fires only once.
        if (timer == null && timerType != TimerType.Spinner || lifetime == 0)
        {
            return;
        }

        lifetime -= Time.realtimeSinceStartup - time;
        // Clamping at 0 makes the check below fire on the frame time runs out; for example, 0.3 s
        // left with a 0.5 s frame gives 0.
        lifetime = Mathf.Clamp(lifetime, 0, int.MaxValue);

        if (timerType == TimerType.Digital)
        {
            // Minutes drop whole hours: 75.4 s shows 01:15, and 3700 s shows 01:40.
            TimeSpan t = TimeSpan.FromSeconds(lifetime);
            string str = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
            if (!string.IsNullOrEmpty(timerText)) { timer.text = string.Format(timerText, str); }
            else { timer.text = str; }
        }
        else if (timerType == TimerType.AnalogShort)
        {
            string str;
            str = ((int)lifetime).ToString();
            if (!string.IsNullOrEmpty(timerText)) { timer.text = string.Format(timerText, str); }
            else { timer.text = str; }
            if (timerSprite != null)
            {
                // Fill falls from 1 to 0 as time runs out; for example, 7.5 s left of 10 gives
                // 0.75.
                timerSprite.GetComponent<UISprite>().fillAmount = (float)lifetime / (float)startlifetime;
            }
        }
        else if (timerType == TimerType.Spinner)
        {
            
            if (timerSprite != null)
            {
                timerSprite.GetComponent<UISprite>().fillAmount = (float)lifetime / (float)startlifetime;
            }
        }
        else
        {
            string str = string.Format("{0}", (int)lifetime);
            if (!string.IsNullOrEmpty(timerText)) { timer.text = string.Format(timerText, str); }
            else { timer.text = str; }
            if (timerSprite != null)
            {
                timerSprite.GetComponent<UISprite>().fillAmount = (float)lifetime / (float)startlifetime;
            }
        }

        if (lifetime <= 0)
        {
            if (onTimeOut != null)
            {
                OnTimeOut();
            }
            else if (onCancel != null)
            {
                onCancel();
            }
        }
        else
        {
            // Resetting the stamp makes the next frame subtract only its own elapsed time.
            time = Time.realtimeSinceStartup;
        }
    }
    #endregion

    #region Instance Methods

    void OnTimeOut()
    {
        PopupStack.Instance.ClosePopUp();
        onTimeOut();
    }

    /// <summary>
    /// Closes the popup before the callback. DM_OnChoice1 and DM_OnCancel call first and close
    /// after, and the NoBack variants never close.
    /// </summary>
    void DM_OnSelect()
    {
        PopupStack.Instance.ClosePopUp();
        if (onChoice1 != null)
        {
            onChoice1();
        }
    }

    void DM_OnChoice1()
    {
        if (onChoice1 != null)
        {
            onChoice1();
        }
        PopupStack.Instance.ClosePopUp();
    }

    void DM_OnChoice1NoBack()
    {
        if (onChoice1 != null)
        {
            onChoice1();
        }
    }

    void SM_OnCancel()
    {
        PopupStack.Instance.ClosePopUp();
        if (onCancel != null)
        {
            onCancel();
        }
    }

    void DM_OnCancelNoBack()
    {
        if (onCancel != null)
        {
            onCancel();
        }
    }

    void DM_OnCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }
        PopupStack.Instance.ClosePopUp();
    }

    #endregion
}
