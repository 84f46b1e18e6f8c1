// Stand-in for NGUI's UIEventTrigger: runs its onClick delegates when its object gets NGUI's OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>The trigger whose delegates are running.</summary>
	static public UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick ()
	{
		UIEventTrigger before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}
