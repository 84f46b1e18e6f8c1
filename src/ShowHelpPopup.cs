/*
 * On click, sends a help-window show request that carries this GameObject.
 */
using UnityEngine;

public class ShowHelpPopup : MonoBehaviour 
{
	public void SM_OnClick()
	{
		Res.Send(Res.HELP_WINDOW_SHOW_REQUEST, gameObject);
	}	
	
	public void OnClick()
    {
        SM_OnClick();		
	}
}
