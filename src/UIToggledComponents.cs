/*
 * Turns other components on or off whenever the UIToggle on the same object changes value. Awake
 * moves an older single target into activate, or into deactivate when inverse is set, and then
 * subscribes Toggle to the toggle's onChange. Components in activate follow the toggle's value,
 * and those in deactivate take the opposite.
 */
using UnityEngine;
using System.Collections.Generic;

/// Script used on objects that can be enabled and disabled by a toggle such as the check-mark in UICheckbox.

[ExecuteInEditMode]
[RequireComponent (typeof(UIToggle))]
[AddComponentMenu ("NGUI/Interaction/Toggled Components")]
public class UIToggledComponents:MonoBehaviour
{
    public List<MonoBehaviour> activate, deactivate;

    [HideInInspector]
    [SerializeField]
    MonoBehaviour
        target = null;
    [HideInInspector]
    [SerializeField]
    bool
        inverse = false;

    void Awake ()
    {
        if (target != null) {
            // The target is moved only when both lists are empty; otherwise it is cleared, and the
            // lists win.
            if (activate.Count == 0 && deactivate.Count == 0) {
                if (inverse) {
                    deactivate.Add (target);
                } else {
                    activate.Add (target);
                }
            } else {
                target = null;
            }
        }

        UIToggle toggle = GetComponent<UIToggle> ();
        EventDelegate.Add (toggle.onChange, Toggle);
    }

    public void Toggle ()
    {
        // While this component is disabled, changes of the toggle are ignored.
        if (enabled) {
            for (int i = 0; i < activate.Count; ++i) {
                MonoBehaviour mb = activate [i];
                // UIToggle.current is read here, so Toggle is meant to run from the onChange
                // callback.
                mb.enabled = UIToggle.current.value;
            }

            for (int i = 0; i < deactivate.Count; ++i) {
                MonoBehaviour mb = deactivate [i];
                mb.enabled = !UIToggle.current.value;
            }
        }
    }
}
