/*
 * Starts the chat panel at the closed position; a click or SM_CloseChat tweens it there while
 * shrinking it over 0.2 seconds, then tells the child chat reader the chat is closed.
 */
using UnityEngine;

public class CloseChat : MonoBehaviour {
    public UIPanel chat;
    public Transform closePosition;
    private void Start()
    {
        chat.transform.position = closePosition.position;
    }
	private void OnClick () {
        SM_CloseChat();
    }
	
    public void SM_CloseChat()
    {
        TweenPosition.Begin(chat.gameObject, 0.2f, closePosition.position);
        TweenScale.Begin(chat.gameObject, 0.2f, new Vector3(0.0001f, 0.0001f, 0.0001f));
        chat.GetComponentInChildren<ChatMessageReader>().IM_Clearing();
    }
}
