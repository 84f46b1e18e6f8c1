/*
 * Shows or hides whole GameObjects whenever the UIToggle on the same object changes value. Awake
 * moves an older single target into activate, or into deactivate if inverse is set, and hooks
 * Toggle to onChange. Objects in activate follow the toggle's value, and those in deactivate take
 * the opposite.
 */
using UnityEngine;
using System.Collections.Generic;

/// Script used on objects that can be enabled and disabled by a toggle such as the check-mark in UICheckbox.

[ExecuteInEditMode]
[AddComponentMenu ("NGUI/Interaction/Toggled Objects")]
public class UIToggledObjects:MonoBehaviour
{
    public List<GameObject> activate, deactivate;
    
    [HideInInspector]
    [SerializeField]
    GameObject target = null;
    [HideInInspector]
    [SerializeField]
    bool
        inverse = false;

    void Awake () {
        if (target != null) {
            // Migration happens only when both lists are empty; otherwise the target is dropped.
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

        UIToggle toggle = GetComponent<UIToggle>();
        EventDelegate.Add (toggle.onChange, Toggle);
    }

    public void Toggle ()
    {
        // The value comes from the toggle that raised onChange, through UIToggle.current.
        bool state = UIToggle.current.value;
        if (enabled) {
            // Set the active state
            for (int i = 0; i < activate.Count; ++i) Set (activate[i], state);
            for (int i = 0; i < deactivate.Count; ++i) Set (deactivate[i], !state);
        }
    }

    void Set (GameObject go, bool state)
    {
        if (go != null) {
            // Null list entries are skipped rather than stopping the loop.
            NGUITools.SetActive (go, state);
        }
    }
}
