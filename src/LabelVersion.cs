/*
 * Shows the version name, prefixed with "v. ", on this object's UILabel.
 */
using UnityEngine;

public class LabelVersion : MonoBehaviour {

   	public void Start() {
		gameObject.GetComponent<UILabel>().text = "v. " + Version.VersionName;
	}
}
