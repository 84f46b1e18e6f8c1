/*
 * Hides the parent object of the clicked button.
 */
using UnityEngine;

public class BtnMsgClick :MonoBehaviour
{

	void OnClick () 
    {
		var parent = this.gameObject.transform.parent.gameObject;
        parent.SetActive(false);
    }
}
