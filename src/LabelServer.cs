/*
 * Removes its object when no server name is set or on standalone builds; otherwise shows the name
 * in a child label.
 */
using UnityEngine;

public class LabelServer : MonoBehaviour {
	private string serverName = string.Empty;
	public void Start() {
		if(serverName == string.Empty || Platform.IsStandalone()) {
			GameObject.Destroy(this.gameObject);
			return;
		}
		
		gameObject.GetComponentInChildren<UILabel>().text = serverName;
	}
}
