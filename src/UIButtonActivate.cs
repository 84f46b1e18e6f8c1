using UnityEngine;

/// <summary>
/// Simple script that will activate or deactivate the target object when clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object to activate.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether to activate or deactivate the target upon mouse click.
	/// </summary>

	public bool state = true;
	
	/// <summary>
	/// Perform the activation.
	/// </summary>

	void OnClick ()
	{
		// A null target is ignored; otherwise every click sets the target's active state to state.
		if (target != null)
			NGUITools.SetActive(target, state);
	}
}
