using UnityEngine;

/// <summary>
/// A badge showing a number on the label under it. Its owner shows and hides it.
/// </summary>
public class Indicator : MonoBehaviour
{
	int value;

	public int LablelValue
	{
		get { return value; }
		set
		{
			this.value = value;
			UILabel label = GetComponentInChildren<UILabel>(true);
			if (label != null) label.text = value.ToString();
		}
	}
}
