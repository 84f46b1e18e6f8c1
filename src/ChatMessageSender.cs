/*
 * Sends the input field's text as a chat message, along with the reader's last timestamp, and
 * clears the field when the answer for the current session has type 200. The static isSending
 * stays true from the send until that answer or any request error, and ChatMessageReader checks it
 * before polling or refreshing.
 */
using UnityEngine;

public class ChatMessageSender : MonoBehaviour {
	
	public UILabel inputMessege;
	public UIInput input;
	
	private string inputString;
	
	public static bool isSending = false;
	
	private void OnEnable()
	{
		NotificationCenter.Subscribe<IndexResponse>(Constants.ON_CHAT_MESSAGE_POST, SM_Processing_Messages);
		NotificationCenter.Subscribe(Constants.ON_REQUEST_ERROR, SM_ResetFlags);
	}
	
	private void OnDisable()
	{
		NotificationCenter.Unsubscribe<IndexResponse>(Constants.ON_CHAT_MESSAGE_POST, SM_Processing_Messages);
		NotificationCenter.Unsubscribe(Constants.ON_REQUEST_ERROR, SM_ResetFlags);
	}
	
	private void SM_Processing_Messages(IndexResponse messageResult)
	{
		// Responses for another session, or with no current session, leave the flag set.
		if(NetworkController.Instance.Current != null && messageResult.id != NetworkController.Instance.Current.Id || NetworkController.Instance.Current == null)
		{
			return;
		}
		
		isSending = false;

		if(messageResult.type == 200)
		{
			inputMessege.text = string.Empty;
			input.value = string.Empty;
		}
	}
	
	private void OnClick()
	{
		OnSendEvent();
	}
	
	public void OnSendEvent()
	{
		inputString = input.value;

		// Empty input or offline mode sends nothing and leaves isSending unchanged.
		if(!string.IsNullOrEmpty(inputString) && GameController.IsInOnlineMode())
		{
			isSending = true;
			var temp = NetworkController.Instance.CreateRequest();
			temp.AddParameter("text", inputString);
			temp.AddParameter("time", ChatMessageReader.time);
			temp.blockerMessage = "sending message";
			NetworkController.Instance.IM_Send(temp);
		}
	}
	
	private void SM_ResetFlags()
	{
		isSending = false;
	}
}
