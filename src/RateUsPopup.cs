using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public bool isAuto;

    // Each button removes from the stack the popup this panel belongs to.

    public void SM_RateUs()
    {
        PopupStack.Instance.RemovePopup(NGUITools.FindInParents<Popup>(gameObject).gameObject);
        EventBus.SendEvent(EM.OnRateUs);
    }

    public void SM_OnCancelRateUs()
    {        
        PopupStack.Instance.RemovePopup(NGUITools.FindInParents<Popup>(gameObject).gameObject);
        // isAuto tells the controller whether to push back the next automatic prompt.
        EventBus.SendEvent(EM.OnClosePopup, isAuto);
    }
}
