// The layout of the friends screen and of the chat in a match, as the scene and the HUD prefab hold it.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>The friends screen: its row prefab (a ChallengeFriendPrefab) and the friends list under its scroll view.</summary>
	static void FriendsLayout(GUIController gui)
	{
		var form = gui.viewChallenge.GetComponent<ChallengeForm>();
		form.challengeFriendPrefab = Resources.Load<GameObject>("ChallengeFriendPrefab");
		InScrollView(form.grid);
	}

	/// <summary>
	/// The HUD's chat: the chat button (ShowChat, in the HUD's button table) opens a panel holding the
	/// reader (its message rows in a table under a scroll view, the avatars' materials, the collider it
	/// turns on while open), the sender with its input, and a close button (CloseChat).
	/// </summary>
	static void ChatLayout(GameObject hud, HUD layout)
	{
		var panel = new GameObject("chat");
		panel.transform.parent = hud.transform;
		var chat = panel.AddComponent<UIPanel>();
		var reader = (ChatMessageReader)PlayerLoop.AddSceneComponent(panel, typeof(ChatMessageReader));
		reader.hostMessagePrefab = reader.guestMessagePrefab = Resources.Load<GameObject>("MessagePrefabsController");
		var avatar = reader.hostMessagePrefab.GetComponent<MessagePrefabsController>().avatar;
		if (avatar.GetComponentInChildren<UITexture>() == null) new GameObject("avatar", typeof(UITexture)).transform.parent = avatar.transform;
		foreach (var texture in new[] { reader.avatarHost, reader.avatarGuest }) texture.material = new Material(texture.shader);
		reader.colliderForChat.AddComponent<BoxCollider>().enabled = false;
		reader.containerForMessage.AddComponent<UITablePositioned>();
		InScrollView(reader.containerForMessage);
		var send = new GameObject("send", typeof(BoxCollider));
		send.transform.parent = panel.transform;
		PlayerLoop.AddSceneComponent(send, typeof(ChatMessageSender));
		var close = new GameObject("close", typeof(BoxCollider));
		close.transform.parent = panel.transform;
		var closeChat = close.AddComponent<CloseChat>();
		closeChat.chat = chat;
		closeChat.closePosition = new GameObject("chatClosed").transform;
		closeChat.closePosition.parent = hud.transform;
		var table = new GameObject("buttons", typeof(UITablePositioned));
		table.transform.parent = hud.transform;
		layout.chatButton.transform.parent = table.transform;
		var showChat = layout.chatButton.AddComponent<ShowChat>();
		showChat.chat = chat;
		showChat.indicator = new GameObject("indicator");
		showChat.indicator.transform.parent = layout.chatButton.transform;
		new GameObject("count", typeof(UILabel)).transform.parent = showChat.indicator.transform;
	}
}
