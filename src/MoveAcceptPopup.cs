using UnityEngine;

/// <summary>
/// Holds inspector references only and has no behaviour of its own.
/// </summary>
public class MoveAcceptPopup : MonoBehaviour {

	public GameObject balloon; //Шарик
	public UISprite typeOfAccept; //Тип Бонуса
	public UILabel value; //Значение бонуса
	public UIEventTrigger triger;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
   
}
