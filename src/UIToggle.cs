/*
 * Two components let a UI element pick one of several string-valued options, each option's value
 * being what gets reported when the choice changes. UIToggleButton shows the chosen option by
 * fading its sprite in and the others out, and UIToggleLabel shows it by copying the option's text
 * into a label. Both pick the option matching defaultValue in Start without notifying anyone, then
 * report later changes to eventReceiver by SendMessage. UIToggleButton can also be greyed out and
 * made unclickable through Activate.
 */
using System;
using UnityEngine;

[AddComponentMenu ("NGUI/UI/Toggle Button")]
public class UIToggleButton:MonoBehaviour
{
    public UIToggleOption[] options;
    public string defaultValue;
    public GameObject eventReceiver;
    public string functionName = "OnActionChanged";
    protected UIToggleOption currentOption;
    /// <summary>
    /// Stays false while Start makes the first selection, so that selection sets sprite alphas
    /// directly and sends no message.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Stays -1 if defaultValue matches no option, and currentOption then stays null.
    /// </summary>
    protected int currentOptionIndex = -1;
    bool mActivate = true;

    void Start ()
    {
        if (eventReceiver == null) {
            eventReceiver = gameObject;
        }
        currentOption = null;
        currentOptionIndex = -1;
        // Set(string) finds defaultValue's index, and Set(int) then selects it while isInit is
        // still false.
        Set (defaultValue);
        isInit = true;
    }


    void Set (int a)
    {
        if (options.Length == 0) {
            return;
        }
        // Wraps any index into range, e.g. with 3 options 3 becomes 0, and -1 gives -1 % 3 = -1,
        // which the next step turns into 2.
        a = a % options.Length;
        if (a < 0) {
            a += options.Length;
        }

        // First selection: the chosen sprite gets alpha 1 and the others 0 at once, with no tween
        // and no message.
        if (!isInit) {

            for (int i = 0; i<options.Length; i++) {
                if (options [i].sprite != null) {
                    options [i].sprite.alpha = a != i ? 0 : 1;
                }
            }
            currentOption = options [a];
            currentOptionIndex = a;

        } else if (a != currentOptionIndex) {
            
            // On the first change after a failed default match, currentOption is null and
            // SetButtonColor skips it.
            SetButtonColor (currentOption, false);
            currentOption = options [a];
            currentOptionIndex = a;
            SetButtonColor (currentOption, true);
            
            if (eventReceiver != null && !string.IsNullOrEmpty (functionName)) {
                // DontRequireReceiver keeps the call quiet when no script on the receiver has a
                // method with this name.
                eventReceiver.SendMessage (functionName, currentOption.value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void Set (string value)
    {
        // Only the first option with an equal value is used; an unknown value changes nothing.
        for (int i = 0; i<options.Length; i++) {
            if (options [i].value == value) {
                Set (i);
                break;
            }
        }
    }

    void SetButtonColor (UIToggleOption o, bool value)
    {
        if (o != null && o.sprite != null) {
            Color c = o.sprite.color;
            c.a = !value ? 0 : 1;
            // A selected option shown while deactivated stays half visible, matching the dimming
            // done by Activate.
            if (c.a == 1 && !mActivate) {
                c.a = 0.5f;
            }
            TweenColor.Begin (o.sprite.gameObject, 0.05f, c);
        }
    }

    public void Activate (bool value)
    {
        if (mActivate == value) {
            return;
        }
        UISprite[] sprites = gameObject.transform.GetComponentsInChildren<UISprite> ();

        // When deactivating, sprites of options other than the default are hidden first, so the
        // loop below dims only what stays visible.
        if (!value) {
            for (int i = 0; i<options.Length; i++) {
                if (options [i].value != defaultValue) {
                    Color c = options [i].sprite.color;
                    c.a = 0;
                    options [i].sprite.color = c;
                }
            }
        }

        foreach (UISprite sprite in sprites) {
            Color col;
            // Hidden sprites are left at alpha 0; visible ones tween to 0.5 when deactivating or
            // to 1 when reactivating.
            if (sprite.color.a != 0) {
                col = sprite.color;
                col.a = !value ? 0.5f : 1;
                TweenColor.Begin (sprite.gameObject, 0.05f, col);
            }
        }
        // Needs a UIButton and a collider on the same object, since both are switched with the
        // active state.
        gameObject.GetComponent<UIButton> ().isEnabled = value;
        gameObject.collider.enabled = value;
        mActivate = value;
    }
}

[AddComponentMenu ("NGUI/UI/Toggle Button")]
public class UIToggleLabel:MonoBehaviour
{
    public UILabel label;
    public UIToggleLableOption[] options;
    public string defaultValue;
    public GameObject eventReceiver;
    public string functionName = "OnActionChanged";
    protected UIToggleLableOption currentOption;
    bool isInit;
    protected int currentOptionIndex = -1;

    void Start ()
    {
        if (eventReceiver == null) {
            eventReceiver = gameObject;
        }
        currentOption = null;
        currentOptionIndex = -1;
        Set (defaultValue);
        isInit = true;
    }

    void OnClick ()
    {
        if (options.Length > 0) {
            // Steps to the next option and wraps to 0 after the last; from -1, with nothing
            // selected, it picks 0.
            Set (currentOptionIndex + 1);
        }
    }
    void Set (int a)
    {
        if (options.Length == 0) {
            return;
        }
        a = a % options.Length;
        if (a < 0) {
            a += options.Length;
        }
        // As in UIToggleButton, the first selection only writes the label text and sends no
        // message.
        if (!isInit) {

            for (int i = 0; i<options.Length; i++) {
                if (a == i) {
                    label.text = options [i].text;
                    
                }
            }
            currentOption = options [a];
            currentOptionIndex = a;

        } else if (a != currentOptionIndex) {
            currentOption = options [a];
            currentOptionIndex = a;
            label.text = currentOption.text;

            if (eventReceiver != null && !string.IsNullOrEmpty (functionName)) {
                eventReceiver.SendMessage (functionName, currentOption.value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void Set (string value)
    {
        for (int i = 0; i<options.Length; i++) {
            if (options [i].value == value) {
                Set (i);
                break;
            }
        }
    }

    void SetButtonColor (UIToggleOption o, bool value)
    {
        if (o != null && o.sprite != null) {
            Color c = o.sprite.color;
            c.a = !value ? 0.5f : 1;
            TweenColor.Begin (o.sprite.gameObject, 0.2f, c);
        }
    }

    public void UpdateLabelText ()
    {
        label.text = string.Empty;
        // Needs a selected option, which exists once Start has matched defaultValue.
        label.text = currentOption.text;
    }
}

[System.Serializable]
public class UIToggleLableOption
{
    public string text;
    public string value;

    public UIToggleLableOption (string text, string value)
    {
        this.text = text;
        this.value = value;
    }
}

[System.Serializable]
public class UIToggleOption
{
    public UISprite sprite;
    public string value;
}
