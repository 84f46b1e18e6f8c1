/*
 * Component whose Awake is empty, so attaching it does nothing.
 */
using UnityEngine;

public class RemoveOnSlowDevice : MonoBehaviour {

	void Awake () {

	}
	

}
