/*
 * Chat button that shows an unread-message counter and opens the chat panel when clicked. While
 * the button is enabled it listens for "Chat.Received" counts. A non-zero count shows the
 * indicator with the number and restarts a pulse coroutine; a zero count stops the pulse and hides
 * the indicator. In Challenge and Tutorial modes the button deactivates itself at Start and asks
 * its parent table to reposition.
 */
using System.Collections;
using UnityEngine;

public class ShowChat : MonoBehaviour
{
    public UIPanel chat;
    public GameObject indicator;
    
    void Awake()
    {
        indicator.SetActive(false);
    }

    void Start()
    {
        if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            gameObject.SetActive(false);
            gameObject.GetComponentInParent<UITablePositioned>().Reposition();
        }
    }
    
    void OnEnable()
    {
        Res.Add<int>("Chat.Received", OnChatReceived);
    }
    
    void OnDisable()
    {
        Res.Remove<int>("Chat.Received", OnChatReceived);
    }
    
    //Chat OnClick
    void OnClick()
    {
		TweenPosition.Begin(chat.gameObject, 0.2f, new Vector3(0, 0, -60));
		TweenScale.Begin(chat.gameObject, 0.2f, Vector3.one);
		chat.GetComponentInChildren<ChatMessageReader>().IsActiv = true;
		chat.GetComponentInChildren<ChatMessageReader>().SM_RefreshMessages("PUSH_MESSAGES");
    }
    
    private void OnChatReceived(int messagesCount)
    {
        if(messagesCount != 0)
        {
            if(!indicator.activeInHierarchy)
                indicator.SetActive(true);
            
            indicator.GetComponentInChildren<UILabel>().text = messagesCount.ToString();
            // Stopping before starting keeps only one pulse running when counts arrive repeatedly.
            // Unity's StopCoroutine by name only stops coroutines that were started by name, so
            // both calls must use the string form.
            StopCoroutine("SC_WarningFromNewMessages");
            StartCoroutine("SC_WarningFromNewMessages");
        }
        else
        {
            StopCoroutine("SC_WarningFromNewMessages");
            if(indicator.activeInHierarchy)
                indicator.SetActive(false);
        }
    }

    private IEnumerator SC_WarningFromNewMessages()
    {
        while (true)
        {
            // Each pass scales the label's parent up to 1.5 for 0.2 s, scales it back, then waits
            // 3 s.
            if(gameObject.GetComponentInChildren<UILabel>() != null)
            {
                TweenScale.Begin(gameObject.GetComponentInChildren<UILabel>().transform.parent.gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
                yield return new WaitForSeconds(0.2f);
                TweenScale.Begin(gameObject.GetComponentInChildren<UILabel>().transform.parent.gameObject, 0.2f, new Vector3(1, 1, 1));   
            }
            yield return new WaitForSeconds(3);
        }
    }
}
