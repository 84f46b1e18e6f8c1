/*
 * Checks web-socket availability once a second from the moment it is enabled and shows either the
 * connected or the disconnected object.
 */
using UnityEngine;

public class LabelSocketConnection : MonoBehaviour {
	
	public GameObject connected;
	public GameObject disconected;

    private void OnEnable() {
        InvokeRepeating("IM_OnSessionStateChanged", 0.0f, 1.0f);
    }

	public void IM_OnSessionStateChanged () {
        connected.SetActive(NetworkController.Instance.IsWSAvailable);
        disconected.SetActive(!NetworkController.Instance.IsWSAvailable);
	}
}
