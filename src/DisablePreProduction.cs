/*
 * Turns the button it sits on into a placeholder: on start it routes the button's message to a
 * handler that shows a "Coming soon" popup instead of the feature.
 */
using UnityEngine;

public class DisablePreProduction : MonoBehaviour
{
    private string leftorright = "Left";
    public void Start()
    {
        if(leftorright == "Left")
        {
            UIButtonMessage comp = gameObject.GetComponent<UIButtonMessage>();
            if(comp == null)
            {
                // Adds the message component when absent, so the redirect works on any object.
                comp = gameObject.AddComponent<UIButtonMessage>();
            }
            comp.target = gameObject;
            comp.functionName = "SM_NotImplementedYet";
        }
    }

    public void SM_NotImplementedYet()
    {
        PopupStack.Instance.ShowMessage("Coming soon");
    }
}
