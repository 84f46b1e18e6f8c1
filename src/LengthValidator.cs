/*
 * Marks its UIInput valid once the text has at least two characters, and sends the result to
 * functionName on eventReceiver only when validity flips.
 */
using UnityEngine;

public class LengthValidator : MonoBehaviour
{
	private bool isValid = false;
	public bool IsValid {
		get { return isValid; }
		set
		{
			if (value != isValid)
			{
				isValid = value;
				
				if (eventReceiver != null) eventReceiver.SendMessage(functionName, isValid, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public GameObject eventReceiver;
	public string functionName = "OnValidation";
	int charsCount = 2;


	public void OnEnable ()
	{
		// Checked at once so that validity matches any text already in the field.
		OnInputChanged();
		EventDelegate.Add(gameObject.GetComponent<UIInput>().onChange, OnInputChanged);
	}

	private void OnInputChanged()
	{
		IsValid = (gameObject.GetComponent<UIInput>().value.Length >= charsCount);
	}
}
