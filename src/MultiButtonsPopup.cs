/*
 * Two-button popup. Setup localizes the title, message and button labels and binds the callbacks.
 * The onChoice overrides show a button only while it has a callback, so a null callback hides that
 * button.
 */
using UnityEngine;

public class MultiButtonsPopup : Popup
{
    public GameObject buttonOk;
    public GameObject buttonCancel;
    public UILabel Title;
    public UILabel Message;

    public void Setup(string title, string message, string cancelLabel, string okLabel, Callback cancel,
        Callback ok)
    {
        // Each text is localized and set only when its key is non-empty and its widget is
        // assigned; otherwise the prefab's text stays.
        if (!string.IsNullOrEmpty(title) && Title != null)
        {
            Title.text = Localization.Localize(title);
        }

        if (!string.IsNullOrEmpty(message) && Message != null)
        {
            Message.text = Localization.Localize(message);
        }

        if (!string.IsNullOrEmpty(cancelLabel) && buttonCancel != null)
        {
            buttonCancel.GetComponentInChildren<UILabel>().text = Localization.Localize(cancelLabel);
        }

        if (!string.IsNullOrEmpty(okLabel) && buttonOk != null)
        {
            buttonOk.GetComponentInChildren<UILabel>().text = Localization.Localize(okLabel);
        }

        // Callbacks are bound only when the button exists, since the setters call SetActive on it;
        // a null callback is still bound, and that hides the button.
        if (buttonCancel != null)
        {
            onChoice1 = cancel;
        }

        if (buttonOk != null)
        {
            onChoice2 = ok;
        }
    }

    public override Callback onChoice1
    {
        get { return base.onChoice1; }
        set
        {
            // A null value deactivates the cancel button, and any callback shows it.
            buttonCancel.SetActive(value != null);
            base.onChoice1 = value;
        }
    }

    public override Callback onChoice2
    {
        get { return base.onChoice2; }
        set
        {
            // A null value deactivates the ok button, and any callback shows it.
            buttonOk.SetActive(value != null);
            base.onChoice2 = value;
        }
    }
}
