/*
 * Whenever this object is enabled, it sends itself as an event payload carrying its top-button set
 * and flags for the screen-name panel and lobby button.
 */
using UnityEngine;

public class ScreenStuff : MonoBehaviour
{
    public string name;
    public GUIController.TopButtonsSet buttonsSet = GUIController.TopButtonsSet.buttonsGenral;
    public bool screenNamePanelActive = true;
    public bool showLobbyButton = true;

    void OnEnable()
    {
        GameEventManager.SendEvent(GameEvent.ScreenStuff__GUIController_SetFormType, this);
    }
}
