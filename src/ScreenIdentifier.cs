/*
 * Registers the enabled object in the GUI controller's static main-screen or sub-screen slot, and
 * clears that slot again when disabled.
 */
using UnityEngine;

public class ScreenIdentifier : MonoBehaviour
{
    public string idName;
    public GUIController gui;

    public bool isMain = true;

    void OnEnable()
    {
        if (isMain)
            GUIController.screen = this;
        else
            GUIController.subScreen = this;
    }

    void OnDisable()
    {
        if (isMain)
        {
            // Leaving a main screen also drops any sub-screen registered under it.
            GUIController.screen = null;
            GUIController.subScreen = null;
        }
        else
            GUIController.subScreen = null;
    }
}
