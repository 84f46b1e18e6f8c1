/*
 * Fills one chat message row with a nick, an elapsed-time label and the text, and grows the row's
 * background and any box collider to fit the text.
 */
using System;
using UnityEngine;

public class MessagePrefabsController : MonoBehaviour {

	public GameObject avatar;
	public UILabel nickName;
	public UILabel timeMessage;
	public UILabel textMessage;
	public UISprite backgound;
	public Transform containerForSizeCalculate;
	public float minHeight = 100f;

	public string Nick
	{
		get { return nickName.text; }
		set { nickName.text = value; }
	}

	public DateTime TimeMessage
	{
		// This property is write-only, and the label shows a localized elapsed-time string rather
		// than the raw time.
		set { timeMessage.text = StringFormatter.GetElapsedTimeLocalizedString(value); }
	}
	
	public string TextMessage
	{
		get { return textMessage.text; }
		set
		{
			textMessage.text = value;
			// The height is the measured bounds of containerForSizeCalculate plus 20 of padding,
			// never below minHeight; e.g. bounds of 130 give 150, and bounds of 60 give the
			// default 100.
			float newHeight = Mathf.Max(minHeight, NGUIMath.CalculateAbsoluteWidgetBounds(containerForSizeCalculate).size.y + 20);
			
			// Only a value above the background's current drawingDimensions.y resizes anything, so
			// setting a shorter text never shrinks the row or its collider.
			if (newHeight > backgound.drawingDimensions.y)
			{
				backgound.height = (int)newHeight;
                
                // Resize box collider according to new size
                BoxCollider bc = gameObject.GetComponent<BoxCollider>();
                if (bc != null)
                {
                    bc.size = new Vector3(bc.size.x, newHeight, 1f);
                }
			}
		}
	}
		
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
