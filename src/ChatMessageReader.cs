/*
 * Fetches and shows a two-party chat conversation for the current network session. Responses
 * arrive as ON_CHAT_MESSAGE_GET notifications, are deduplicated by id into messages, and each new
 * one is instantiated from a host or guest prefab into a table that scrolls to the bottom after
 * repositioning. Without a websocket, IM_PingServer polls on a repeating invoke whose interval
 * depends on whether the chat is open, and ping results either update the unread count or trigger
 * a refresh. The static time carries the last server timestamp into the next index and send
 * requests, while isSending and ChatMessageSender.isSending keep requests from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatMessageReader : MonoBehaviour {
	/// <summary>
	/// Last timestamp taken from an index response; sent as the "time" parameter by
	/// SM_RefreshMessages and by ChatMessageSender, and reset to 0 in OnDisable.
	/// </summary>
	public static int time = 0;
	
	public int countMessagesToRead = 0;
	/// <summary>
	/// -1 after a host-prefab message, 1 after a guest-prefab message, 0 before any; a message from
	/// the same side as the previous one gets its avatar hidden.
	/// </summary>
	private int lastWrote = 0;
	/// <summary>
	/// True from an index request until its response is processed or the match is left; while true,
	/// pings and refreshes are skipped.
	/// </summary>
	private bool isSending = false;
	
	public UITexture avatarHost;
	public UITexture avatarGuest;
	
	public static bool isActivChat;
	
	public GameObject containerForMessage;
	public GameObject hostMessagePrefab;
	public GameObject guestMessagePrefab;
	public GameObject noMessages;
	
	public GameObject colliderForChat;
	
	private List<IndexResponse.MessageAdd> messages = new List<IndexResponse.MessageAdd>();
	/// <summary>
	/// New messages waiting to be instantiated; emptied at the end of a processed response, but
	/// left filled when a websocket response arrives while the chat is closed.
	/// </summary>
	private List<IndexResponse.MessageAdd> addedMessagesList = new List<IndexResponse.MessageAdd>();
	
	private UITablePositioned pos;
	
	private bool isReloading = false;
    public static bool IsOpenedChat {get; private set;}
    bool isActiv = false;
    public bool IsActiv
    {
        get
        {
            return isActiv;
        }
        set
        {
            // IsOpenedChat follows every assignment, while the collider and isActivChat change
            // only when the value actually changes.
            IsOpenedChat = value;
            if(value != isActiv)
            {
                isActiv = value;
                isActivChat = value;
                if(isActiv)
                {
                    colliderForChat.GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    colliderForChat.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }
	
	private void Awake()
	{
		// Polling is only needed in online mode without a websocket; the first ping comes after
		// one REFRESH_LIST_CONVERSATION_TIME interval.
		if(GameController.IsInOnlineMode() && !NetworkController.Instance.IsWSAvailable)
		{
			InvokeRepeating("IM_PingServer", (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME, (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME);
		}
	}

	void Start () {
		IM_PingServer();

		pos = containerForMessage.GetComponent<UITablePositioned>();
		// After every table reposition the view scrolls to the newest message.
		pos.onReposition = SM_StartScrollMessages;
	}
	
	private void OnEnable()
	{
		NotificationCenter.Subscribe<IndexResponse>(Constants.ON_CHAT_MESSAGE_GET, SM_Processing_Messages);
		NotificationCenter.Subscribe<PingResponse>(Constants.ON_PING_GET, SM_Processing_Pings);
		NotificationCenter.Subscribe(Constants.ON_LEAVE_MATCH, SM_ResetFlags);
	}


	private void OnDisable()
	{
		time = 0;
		NotificationCenter.Unsubscribe<IndexResponse>(Constants.ON_CHAT_MESSAGE_GET, SM_Processing_Messages);
		NotificationCenter.Unsubscribe<PingResponse>(Constants.ON_PING_GET, SM_Processing_Pings);
		NotificationCenter.Unsubscribe(Constants.ON_LEAVE_MATCH, SM_ResetFlags);		
	}

	private void OnClick()
	{
		SM_RefreshMessages("Chat opened");
	}

	/// <summary>
	/// Marks the chat closed and restarts polling at the closed interval; CancelInvoke comes first
	/// so two repeating invokes never run at once.
	/// </summary>
	public void IM_Clearing()
	{
		IsActiv = false;
		if(GameController.IsInOnlineMode() && !NetworkController.Instance.IsWSAvailable)
		{
			CancelInvoke("IM_PingServer");
			InvokeRepeating("IM_PingServer", (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME, (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME);
		}
	}
	
	private void SM_Processing_Messages(IndexResponse messageResult)
	{
		// Ignores responses when there is no current session or the id belongs to another one; &&
		// binds tighter than ||.
		if(NetworkController.Instance.Current != null && messageResult.id != NetworkController.Instance.Current.Id || NetworkController.Instance.Current == null)
		{
			return;
		}
		
		GameObject go;
		
		foreach(IndexResponse.MessageAdd temp in messageResult.messages)
		{
			if(messages.Find( m => m.id == temp.id) == null)
			{
				messages.Add(temp);
				addedMessagesList.Add(temp);
			}
		}
		
		// With a websocket, each response while the chat is closed adds one unread and returns
		// early, keeping the new messages queued and leaving time unchanged. When the chat is next
		// open, the queued list is reversed once, so the backward loop below instantiates them in
		// the order they were queued.
		if(NetworkController.Instance.IsWSAvailable)
		{
			if(!IsActiv)
			{
				countMessagesToRead ++;
				NotificationCenter.PostNotification<int>(Constants.ON_NEW_MESSAGE_UPDATE, countMessagesToRead);
				isReloading = true;
				return;
			}
			else
			{
				if(isReloading)
				{
					addedMessagesList.Reverse();
					isReloading = false;
				}
			}
		}
		
		time = messageResult.time;
		
		if(messages.Count > 0)
		{
			noMessages.SetActive(false);
		}
		else
		{
			noMessages.SetActive(true);
		}
		
		if(addedMessagesList.Count > 0)
		{
            
			// Walks the list from its last entry to its first.
			for(int i = addedMessagesList.Count-1; i >= 0; i-- )
			{
				var nickname = NicknamesController.GetPlayerNickname();
				var guestNickName = PlayerPrefsExt.GetString(Constants.GUEST_NICK);
				
				// In normal mode the player's own messages use the host prefab and player
				// nickname; in save mode the roles swap, and other players' messages get the host
				// prefab with the guest nickname.
				if(!NetworkController.Instance.currentGame.IsSaveMode)
				{
					if(NetworkController.playerUID == addedMessagesList[i].master_id)
					{
						go = Instantiate(hostMessagePrefab) as GameObject;
						go.transform.parent = containerForMessage.transform;
						UITexture hostTempTexture = go.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						hostTempTexture.mainTexture = avatarHost.mainTexture;
						if(hostTempTexture.material == null)
						{
							// A material is created when missing so the outline colour can be
							// copied onto it.
							hostTempTexture.material = new Material(hostTempTexture.shader) {mainTexture = hostTempTexture.mainTexture};
						}
						hostTempTexture.material.SetColor("_OutlineColor", avatarHost.material.GetColor("_OutlineColor"));
						// Consecutive messages on the same side show the avatar only on the first
						// one.
						if(lastWrote == -1)
						{
							go.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						lastWrote = -1;
						go.GetComponent<MessagePrefabsController>().Nick = nickname + ":";
					}
					else
					{
						go = Instantiate(guestMessagePrefab) as GameObject;
						go.transform.parent = containerForMessage.transform;
						UITexture guestTempTexture = go.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						guestTempTexture.mainTexture = avatarGuest.material.mainTexture;
						if(guestTempTexture.material == null)
						{
							guestTempTexture.material = new Material(guestTempTexture.shader) {mainTexture = guestTempTexture.mainTexture};
						}
						guestTempTexture.material.SetColor("_OutlineColor", avatarGuest.material.GetColor("_OutlineColor"));
						if(lastWrote == 1)
						{
							go.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						lastWrote = 1;
						go.GetComponent<MessagePrefabsController>().Nick = guestNickName + ":";
					};
				}
				else
				{
					if(NetworkController.playerUID != addedMessagesList[i].master_id)
					{
						go = Instantiate(hostMessagePrefab) as GameObject;
						go.transform.parent = containerForMessage.transform;
						UITexture hostTempTexture = go.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						hostTempTexture.mainTexture = avatarHost.material.mainTexture;
						if(hostTempTexture.material == null)
						{
							hostTempTexture.material = new Material(hostTempTexture.shader) {mainTexture = hostTempTexture.mainTexture};
						}
						hostTempTexture.material.SetColor("_OutlineColor", avatarHost.material.GetColor("_OutlineColor"));
						if(lastWrote == -1)
						{
							go.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						lastWrote = -1;
						go.GetComponent<MessagePrefabsController>().Nick = guestNickName + ":";
					}
					else
					{
						go = Instantiate(guestMessagePrefab) as GameObject;
						go.transform.parent = containerForMessage.transform;
						UITexture guestTempTexture = go.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						guestTempTexture.mainTexture = avatarGuest.material.mainTexture;
						if(guestTempTexture.material == null)
						{
							guestTempTexture.material = new Material(guestTempTexture.shader) {mainTexture = guestTempTexture.mainTexture};
						}
						guestTempTexture.material.SetColor("_OutlineColor", avatarGuest.material.GetColor("_OutlineColor"));
						if(lastWrote == 1)
						{
							go.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						lastWrote = 1;
						go.GetComponent<MessagePrefabsController>().Nick = nickname + ":";
					};
				}
				
				go.name = addedMessagesList[i].id.ToString() + go.name;
				go.GetComponent<MessagePrefabsController>().TextMessage = addedMessagesList[i].text;
				go.GetComponent<MessagePrefabsController>().TimeMessage = addedMessagesList[i].created_at;
				go.transform.localPosition = Vector3.zero;
				if(pos != null)
				{
					// Requesting a reposition fires onReposition, which scrolls to the bottom.
					pos.repositionNow = true;
				}
			}
		}
		
		if(GameController.IsInOnlineMode() && !NetworkController.Instance.IsWSAvailable)
		{
			if(IsActiv)
			{
				// Polling restarts at the open or closed interval; SM_RefreshMessages cancelled it
				// before sending the request.
				InvokeRepeating("IM_PingServer", (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME_OPENED, (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME_OPENED);
			}
			else
			{
				InvokeRepeating("IM_PingServer", (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME, (float)GameSettings.Instance.REFRESH_LIST_CONVERSATION_TIME);
			}
		}
		
		// Clearing the flag and the queue here lets the next refresh or ping go out.
		isSending = false;
		addedMessagesList.Clear();
	}

	private void SM_StartScrollMessages()
	{
		var scrollView = containerForMessage.transform.parent.gameObject.GetComponent<UIScrollView>();
		scrollView.UpdateScrollbars(true);
		// A scrollbar value of 1 moves the view to the end of the list.
		if (scrollView.shouldMoveVertically) scrollView.verticalScrollBar.value = 1;
		
	}
	
	private void SM_Processing_Pings(PingResponse pingResult)
	{
		// Ignores pings whose first entry is for another session or that arrive with no current
		// session; an empty list passes this check.
		if(NetworkController.Instance.Current != null && pingResult.list.Length > 0 && System.Convert.ToInt32(pingResult.list[0].id) != NetworkController.Instance.Current.Id || NetworkController.Instance.Current == null)
		{
			return;
		}
		
		if(pingResult.list.Length > 0)
		{
			if(pingResult.list[0].new_messages > 0)
			{
				if (!IsActiv)
				{
					// While closed, the server's new_messages count replaces the local one; while
					// open, new messages are fetched instead.
					countMessagesToRead = pingResult.list[0].new_messages;
					NotificationCenter.PostNotification<int>(Constants.ON_NEW_MESSAGE_UPDATE, countMessagesToRead);
				}
				if(IsActiv)
				{
					SM_RefreshMessages();
				}
			}
		}
		else
		{
			// An empty ping list means nothing is unread.
			countMessagesToRead = 0;
			NotificationCenter.PostNotification<int>(Constants.ON_NEW_MESSAGE_UPDATE, countMessagesToRead);
		}
		
	}

	public void SM_RefreshMessages()
	{
		SM_RefreshMessages(string.Empty);
	}

	/// <summary>
	/// Skipped outside online mode or while any chat request is in flight. Polling is cancelled and
	/// the unread count reset before the index request is sent with the last known time and the
	/// given blocker message.
	/// </summary>
	public void SM_RefreshMessages(string a)
	{
		if(GameController.IsInOnlineMode() && !ChatMessageSender.isSending && !isSending)
		{
			isSending = true;
			CancelInvoke("IM_PingServer");
			countMessagesToRead = 0;
			NotificationCenter.PostNotification<int>(Constants.ON_NEW_MESSAGE_UPDATE, countMessagesToRead);
			
			var temp = NetworkController.Instance.CreateRequest();
			temp.blockerMessage = a;
			temp.AddParameter("time", time);
			NetworkController.Instance.IM_Index(temp);
		}
	}

	private void IM_PingServer()
	{
		// No ping goes out while a send or index request is pending.
		if(!ChatMessageSender.isSending && !isSending)
		{
			NetworkController.Instance.IM_Ping();
		}
	}
	
	private void SM_ResetFlags()
	{
		// Leaving the match clears the flag so a later refresh is not blocked by an unanswered
		// request.
		isSending = false;
	}
}
