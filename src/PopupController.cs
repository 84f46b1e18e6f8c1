using UnityEngine;

public class PopupController : MonoBehaviour {
	
	public GameObject frame;
	public GameObject background;
	public GameObject popupBase;
	public GameObject buttonClose;
	
	public float backgroundOffset;
	
	public static bool isPopupOpen = false;
	
	private static int popupCounter = 0;
	
	
	private static int animationConstant = 30;
	private static int popupStepDistance = 5;

	/// <summary>
	/// Each enabled popup raises the shared counter, which sets how close to the camera it sits;
	/// disabling it lowers the counter again.
	/// </summary>
	void OnEnable(){
    	isPopupOpen = true;
		popupCounter++;
		
		if (collider != null){
			Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
			
			// The world-space distance between opposite screen corners gives a collider that
			// covers the whole view and blocks clicks behind the popup.
			Vector3 camSize = cam.ScreenToWorldPoint(new Vector3(0f, 0f, cam.nearClipPlane)) - 
							  cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, 
							  										 cam.pixelHeight, 
							  										 cam.nearClipPlane));
			camSize.x = Mathf.Abs(camSize.x);
			camSize.y = Mathf.Abs(camSize.y);
			camSize.z = 1f;
			
			((BoxCollider)collider).size = camSize;
			
			// Each further popup sits popupStepDistance nearer the camera: with counter 2 it is 20
			// units past the near clip plane.
			transform.position = cam.transform.position + cam.transform.forward * 
								(cam.nearClipPlane + animationConstant - popupStepDistance * popupCounter);
		}		
		
		// Listen to close popup event, if the event is received the ClosePopup method should be called.
		Messenger.AddListener(Constants.ClosePopup, ClosePopup);
	}
	
	void OnDisable(){
		// This flag is shared by all popups, so closing any one clears it while others may still
		// be open.
		isPopupOpen = false;
		popupCounter--;
		
		Messenger.RemoveListener(Constants.ClosePopup, ClosePopup);
	}

	public void ScalePopup(Vector2 size, bool closeButton){
			frame.transform.localScale = new Vector3(size.x, size.y,1);
			// The background grows by backgroundOffset on both axes so it shows around the frame.
			background.transform.localScale = new Vector3(size.x + backgroundOffset, size.y + backgroundOffset, 1);
			popupBase.transform.localPosition = new Vector3(size.x * 0.5f, size.y * 0.5f, 0);
			
			if (buttonClose != null){
				buttonClose.SetActive(closeButton);
			}
	}
	
	/// <summary>
	/// The counter is lowered in OnDisable, so later popups keep the right depth.
	/// </summary>
	private void ClosePopup(){
		GameObject.Destroy(gameObject);
	}
}
