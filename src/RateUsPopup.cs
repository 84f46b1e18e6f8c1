using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public bool isAuto;

    public void SM_RateUs()
    {
        PopupStack.Instance.RemovePopup();
        EventBus.SendEvent(EM.OnRateUs);
    }

    public void SM_OnCancelRateUs()
    {        
        PopupStack.Instance.RemovePopup();
        // isAuto tells the controller whether to push back the next automatic prompt.
        EventBus.SendEvent(EM.OnClosePopup, isAuto);
    }
}
