/*
 * Fills a popup's icon and text. When that popup is cancelled, it shrinks to zero scale over 0.2
 * seconds and then the whole popup stack is cleared.
 */
using UnityEngine;

public class RewardPopupController : MonoBehaviour
{
    public UISprite icon;
    public UILabel description;

    public void UpdatePopup(string iconName, string description)
    {
        // A null or empty argument leaves the current sprite or text in place.
        if (!string.IsNullOrEmpty(iconName))
            this.icon.spriteName = iconName;

        if (!string.IsNullOrEmpty(description))
            this.description.text = description;

        this.gameObject.GetComponent<Popup>().onCancel = new Callback(this.PopupCancelCallBack);
    }

    public void PopupCancelCallBack()
    {
        EventDelegate.Add(TweenScale.Begin(this.gameObject, 0.2f, Vector3.zero).onFinished, new EventDelegate.Callback(ClearPopupStack), true);
    }

    private static void ClearPopupStack()
    {
        PopupStack.Instance.Clear();
    }
}
