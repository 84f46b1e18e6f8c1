// The other names the scripts reach the event bus by: each forwards, to EventBus's one registry, only the members its callers use.
using System;
using System.Collections.Generic;

/// <summary>
/// A singleton offering both instance methods and static ones, all forwarding to EventBus, so a
/// listener added through any method here or in the classes below can be removed through any other
/// with the same key and delegate.
/// </summary>
public sealed class EventManager
{
	/// <summary>The next hot-seat player's team is set up: GUIController shows the setup screen again.</summary>
	public const string SETUP_TEAM_CREATION = Constants.EventSetupSceneActivated;

	/// <summary>
	/// Created once when the class is initialized; EventManager has no instance fields, so the
	/// object only gives callers the instance-style methods.
	/// </summary>
	public static readonly EventManager Instance = new EventManager();

	/// <summary>
	/// Private, so Instance is the only EventManager there is.
	/// </summary>
	private EventManager()
	{
	}

	/// <summary>
	/// Reached as EventManager.Instance.AddEventListener(...); the static AddListener below lands
	/// in the same registry, so the two styles can share a key.
	/// </summary>
	public void AddEventListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public void AddEventListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public void RemoveEventListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public void RemoveEventListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	/// <summary>
	/// The instance side only sends without a payload; a send with one goes through the static
	/// SendEvent&lt;T&gt;.
	/// </summary>
	public void DispatchEvent(string key) { EventBus.SendEvent(key); }

	/// <summary>
	/// Removal looks for the delegate that was added: the same method on the same object is equal
	/// to it, while a lambda written again at the removal site is a new delegate that isn't.
	/// </summary>
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T, U>(string key, Callback<T, U> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T, U>(string key, Callback<T, U> listener) { EventBus.RemoveListener(key, listener); }
	/// <summary>
	/// AddObserver, StartListening, Subscribe, AddCB, listenTo and GetEvent all add the same way as
	/// AddListener, and each Remove-style partner removes the same way.
	/// </summary>
	public static void AddObserver(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddObserver<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveObserver(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveObserver<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void StartListening<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void StopListening<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void Subscribe(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void Subscribe<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void Unsubscribe<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void AddCB<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveCB<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void listenTo(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void listenTo<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void stopListeningTo(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void stopListeningTo<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void GetEvent(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void UnregisterEvent(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	/// <summary>
	/// The uint id is turned into a string key by EventBus.Key, as SendEvent&lt;T&gt;(uint, T) also
	/// does, so adding and sending by the same id share a key.
	/// </summary>
	public static void AddDelegateToEvent(uint id, Callback listener) { EventBus.AddListener(EventBus.Key(id), listener); }
	public static void RemoveDelegateFromEvent(uint id, Callback listener) { EventBus.RemoveListener(EventBus.Key(id), listener); }
	public static void SendEvent(string key) { EventBus.SendEvent(key); }
	public static void SendEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
	/// <summary>
	/// Overloaded on the key's type: a non-negative int constant converts to uint implicitly and
	/// picks this overload, but an int variable does not and needs a cast.
	/// </summary>
	public static void SendEvent<T>(uint id, T first) { EventBus.SendEvent(EventBus.Key(id), first); }
	public static void Send<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void TriggerEvent(string key) { EventBus.SendEvent(key); }
	public static void TriggerEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void Broadcast<T>(string key, T first) { EventBus.SendEvent(key, first); }
	/// <summary>
	/// Two payloads in order; its listeners are the Callback&lt;T, U&gt; ones added through
	/// AddListener&lt;T, U&gt;.
	/// </summary>
	public static void PostNotification<T, U>(string key, T first, U second) { EventBus.SendEvent(key, first, second); }
}

/// <summary>
/// A static class with no type parameters; Messenger&lt;T&gt; below is a different type, told apart
/// by its arity.
/// </summary>
public static class Messenger
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T, U>(string key, Callback<T, U> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T, U>(string key, Callback<T, U> listener) { EventBus.RemoveListener(key, listener); }
	public static void Subscribe(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	/// <summary>
	/// Broadcast(key), SendMessage(key) and Invoke(key) are the same send with no payload.
	/// </summary>
	public static void Broadcast(string key) { EventBus.SendEvent(key); }
	public static void Broadcast<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void Broadcast<T, U>(string key, T first, U second) { EventBus.SendEvent(key, first, second); }
	public static void SendMessage(string key) { EventBus.SendEvent(key); }
	public static void SendMessage<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void Invoke(string key) { EventBus.SendEvent(key); }
}

/// <summary>
/// Each closed type (Messenger&lt;int&gt;, Messenger&lt;string&gt;) is its own class, but none
/// holds state, so all reach EventBus's one registry; Messenger&lt;int&gt;.Invoke("k", 5) is the
/// same send as Messenger.Broadcast&lt;int&gt;("k", 5).
/// </summary>
public static class Messenger<T>
{
	public static void Subscribe(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void Invoke(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Typed listeners go through AddTypedListener and RemoveTypedListener; AddListener here takes only
/// a listener without a payload.
/// </summary>
public static class ar
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddTypedListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void AddTypedListener<T, U>(string key, Callback<T, U> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveTypedListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveTypedListener<T, U>(string key, Callback<T, U> listener) { EventBus.RemoveListener(key, listener); }
	public static void SendEvent(string key) { EventBus.SendEvent(key); }
}

public static class EventController
{
	/// <summary>
	/// Handed out as IReadOnlyDictionary, so keys can't be added through it, but each value is a
	/// List&lt;Delegate&gt;, whose Add and Remove the type still exposes.
	/// </summary>
	public static IReadOnlyDictionary<string, List<Delegate>> events
	{
		get { return EventBus.Listeners; }
	}

	/// <summary>
	/// AddEvent and RemoveEvent pair by arity: a listener added with AddEvent&lt;T&gt; comes off
	/// through RemoveEvent&lt;T&gt;.
	/// </summary>
	public static void AddEvent(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddEvent<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveEvent(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveEvent<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void SendMessage(string key) { EventBus.SendEvent(key); }
	public static void SendMessage<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Only typed listeners can be added or removed here; a listener without a payload needs another
/// class, such as EventManager.
/// </summary>
public static class EventSystem
{
	public static void AddEventListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveEventListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void DispatchEvent(string key) { EventBus.SendEvent(key); }
	public static void DispatchEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
	/// <summary>
	/// The two-payload send; its listeners take Callback&lt;T, U&gt; with the payloads in the same
	/// order.
	/// </summary>
	public static void DispatchEvent<T, U>(string key, T first, U second) { EventBus.SendEvent(key, first, second); }
}

/// <summary>
/// Event names, and the events held as fields. Those NetworkController dispatches (through EventSystem)
/// are keyed by its names, so that their listeners hear it.
/// </summary>
public static class Events
{
	// A player to show: a friend's row clicked, or the player NetworkController's search found.
	public const string SHOW_USER_PROFILE = "NET_SEARCH_FRIENDS";
	public const string UPDATE_FRIEND_LIST = "UPDATE_FRIEND_LIST";
	// The friends list's answer: the new list, or none changed since the last one.
	public const string SUCCESS_FRIEND_REQUEST = "NET_FRIENDS";
	/// <summary>
	/// Name and string differ; listeners match on the string, so a send with that literal reaches
	/// the same listeners as one with this constant.
	/// </summary>
	public const string CANCEL_FRIEND_REQUEST = "Network_Frends_LastRequest";
	public const string INGAME_FRIENDS_LOADED = "INGAME_FRIENDS_LOADED";
	public const string ON_USER_CHANGED = "ON_USER_CHANGED";
	public const string ON_FACEBOOK_AVAILABILITY_CHANGED = "ON_FACEBOOK_AVAILABILITY_CHANGED";
	// A mission or a pack chosen on the mission map: the events ChallengesForm and MissionPacksScreen listen to.
	public const string SET_CHALLENGE_PARAMETERS_AND_RUN = EventBus.ENTER_CHALLENGE;
	public const string CHALLENGE_PACK_SELECTED = EventBus.START_MISSION_PACK;
	public const string SM_fbLogout = "SM_fbLogout";
	public const string SM_fbInviteFriends = "SM_fbInviteFriends";
	public const string SM_loadFriends = "SM_loadFriends";
	public const string SM_RequestServerCallback = "SM_RequestServerCallback";
	public const string SM_GetShopCards = "SM_GetShopCards";
	// An extra card's info asked for (its double tap): the event GUIController shows the card's info popup on.
	public const string SM_CardInfo = Constants.EventExtraCardInfoRequested;
	// The connection to the server made or lost (NetworkController.IsConnected).
	public const string SM_BroadcastBlitzAnowser = GameEvent.NetworkController_IsConnectedChange;
	// The extra cards the player may take into a game, as ShopController learns it.
	public const string SM_BroadcastBlitzAnowserProgress = EventId.ExtraСardsQuantityPlayerAvailable;
	public const string SM_BroadcastStartMatch = "SM_BroadcastStartMatch";
	/// <summary>
	/// A key string, not a hook like the fields below; it goes to AddListener and a send as it is.
	/// </summary>
	public const string OnCardSelected = "OnCardSelected";

	/// <summary>
	/// Static readonly: each hook is created once, when Events is first used, and can't be replaced
	/// afterwards; its generic arguments give the payload types sent with it, here one bool.
	/// </summary>
	public static readonly EventBus.Hook<bool> OnAuthenticated = new EventBus.Hook<bool>("NET_AUTHENTICATED");
	public static readonly EventBus.Hook OnSignIn = new EventBus.Hook("NET_LOGGED_IN");
	public static readonly EventBus.Hook OnSignOut = new EventBus.Hook("NET_LOGOUT");
	public static readonly EventBus.Hook<GameReference[]> OnGamesList = new EventBus.Hook<GameReference[]>("NET_GAMES_UPDATE");
	/// <summary>
	/// Two payloads, the response and its ScoreboardType, in that order.
	/// </summary>
	public static readonly EventBus.Hook<ScoreboardResponse, ScoreboardType> OnLeadersListLoaded = new EventBus.Hook<ScoreboardResponse, ScoreboardType>("NET_SCOREBOARD");
	/// <summary>
	/// Keyed by another class's constant, not a literal, so changing Consts.USER_SCORE_LOADED moves
	/// this hook with it; OnAvatarChanged and OnCoinsChanged follow their constants the same way.
	/// </summary>
	public static readonly EventBus.Hook OnPreferences = new EventBus.Hook(Consts.USER_SCORE_LOADED);
	public static readonly EventBus.Hook OnAvatarChanged = new EventBus.Hook(Constants.EventAvatarChanged);
	public static readonly EventBus.Hook<bool> OnProfileLoaded = new EventBus.Hook<bool>("NET_COMPLETE");
	public static readonly EventBus.Hook<int> OnLevelUp = new EventBus.Hook<int>("OnLevelUp");
	/// <summary>
	/// Any other send on EventId.GameBalanceChanged has to pass an int and then a bool to match
	/// this hook's listeners.
	/// </summary>
	public static readonly EventBus.Hook<int, bool> OnCoinsChanged = new EventBus.Hook<int, bool>(EventId.GameBalanceChanged);
	public static readonly EventBus.Hook<string> OnLanguageChanged = new EventBus.Hook<string>("OnLanguageChanged");

	/// <summary>
	/// Events also forwards plain add and remove, so its key strings above can be used directly.
	/// </summary>
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
}

/// <summary>
/// Adds and removes both listener kinds but sends only Broadcast without a payload and
/// DispatchEvent&lt;T&gt; with one.
/// </summary>
public static class EventDispatcher
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void AddObserver(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddObserver<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveObserver(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveObserver<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void AddEventListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveEventListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void DispatchEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void Broadcast(string key) { EventBus.SendEvent(key); }
}

/// <summary>
/// Keyed by enum values (its own Event, CrossPlatformInput.Event), which the bus keys by name.
/// </summary>
public static class FrameSnapshot
{
	/// <summary>
	/// Inside FrameSnapshot the name Event means this enum, hiding the global Event class;
	/// elsewhere it is written FrameSnapshot.Event.
	/// </summary>
	public enum Event
	{
		/// <summary>
		/// The members take the numbers 0 to 4 in the order listed; inserting or reordering shifts
		/// those numbers.
		/// </summary>
		BlitzMatchListener,
		BlitzMatchExpiredListener,
		BlitzWaitingOwnRequest,
		BlitzPendingIndex,
		RequestInitialSetupFinished
	}

	/// <summary>
	/// Takes any enum type; the value is boxed to System.Enum and passed to EventBus.Key, which
	/// Add, Remove and Call all use, so a listener added for a value hears Call with that same
	/// value.
	/// </summary>
	public static void Add(Enum key, Callback listener) { EventBus.AddListener(EventBus.Key(key), listener); }
	public static void Add<T>(Enum key, Callback<T> listener) { EventBus.AddListener(EventBus.Key(key), listener); }
	public static void Remove(Enum key, Callback listener) { EventBus.RemoveListener(EventBus.Key(key), listener); }
	public static void Remove<T>(Enum key, Callback<T> listener) { EventBus.RemoveListener(EventBus.Key(key), listener); }
	public static void Call(Enum key) { EventBus.SendEvent(EventBus.Key(key)); }
	public static void Call<T>(Enum key, T first) { EventBus.SendEvent(EventBus.Key(key), first); }
}

/// <summary>
/// No payload-free send here; SendEvent&lt;T&gt; always carries one payload.
/// </summary>
public static class GameEventManager
{
	public static void AddHandler(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddHandler<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveHandler(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveHandler<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void SendEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Registration only; nothing here sends.
/// </summary>
public static class ARBBController
{
	public static void RegisterCallback(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void RegisterCallback<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void UnregisterCallback(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void UnregisterCallback<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
}

/// <summary>
/// Emit sends without a payload; typed events are sent through other classes.
/// </summary>
public static class N
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void Emit(string key) { EventBus.SendEvent(key); }
}

/// <summary>
/// Subscribe pairs with Unsubscribe in both arities; PostNotification always carries one payload.
/// </summary>
public static class NotificationCenter
{
	public static void Subscribe(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void Subscribe<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void Unsubscribe<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void PostNotification<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// A second singleton like EventManager: private constructor, no instance fields, lower-case
/// instance methods reached through Instance.
/// </summary>
public sealed class NotificationController
{
	public static readonly NotificationController Instance = new NotificationController();

	private NotificationController()
	{
	}

	public void addEventHandler(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public void addEventHandler<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public void removeEventHandler(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public void removeEventHandler<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	/// <summary>
	/// Sends with one payload only; its listeners are those added with addEventHandler&lt;T&gt; for
	/// the same T.
	/// </summary>
	public void fireEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

public static class MessageController
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void SendMessage(string key) { EventBus.SendEvent(key); }
	public static void SendMessage<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Sends only, with one or two payloads.
/// </summary>
public static class MessageRouter
{
	public static void Broadcast<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void Broadcast<T, U>(string key, T first, U second) { EventBus.SendEvent(key, first, second); }
}

/// <summary>
/// Send(key) is the payload-free send; SendWithArgument&lt;T&gt; carries one.
/// </summary>
public static class MessageManager
{
	public static void Send(string key) { EventBus.SendEvent(key); }
	public static void SendWithArgument<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Subscribe and Unsubscribe take payload-free listeners only; Send&lt;T&gt; always carries one
/// payload.
/// </summary>
public static class Message
{
	public static void Subscribe(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void Send<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Listeners here are payload-free, but TriggerEvent always carries one or two payloads.
/// </summary>
public static class EventMessenger
{
	public static void AddListener(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void RemoveListener(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void TriggerEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
	public static void TriggerEvent<T, U>(string key, T first, U second) { EventBus.SendEvent(key, first, second); }
}

/// <summary>
/// Registers all three listener arities; InvokeEvent sends only without a payload.
/// </summary>
public static class AppEventController
{
	public static void RegisterEvent(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void RegisterEvent<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void RegisterEvent<T, U>(string key, Callback<T, U> listener) { EventBus.AddListener(key, listener); }
	public static void UnregisterEvent(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void UnregisterEvent<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void UnregisterEvent<T, U>(string key, Callback<T, U> listener) { EventBus.RemoveListener(key, listener); }
	public static void InvokeEvent(string key) { EventBus.SendEvent(key); }
}

public static class Res
{
	/// <summary>
	/// Key strings kept beside the forwarding methods; each value is its own name.
	/// </summary>
	public const string WINDOW_OPENING = "WINDOW_OPENING";
	public const string HELP_WINDOW_SHOW_REQUEST = "HELP_WINDOW_SHOW_REQUEST";

	public static void Add(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void Add<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
	public static void Remove(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
	public static void Remove<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
	public static void Send<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// One-payload send only.
/// </summary>
public static class MAFE
{
	public static void Dispatch<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Sends only, with or without one payload.
/// </summary>
public static class RestKit
{
	public static void SendEvent(string key) { EventBus.SendEvent(key); }
	public static void SendEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

/// <summary>
/// Sends with one payload only; code inside FrameSnapshot reaches this class as global::Event.
/// </summary>
public static class Event
{
	public static void TriggerEvent<T>(string key, T first) { EventBus.SendEvent(key, first); }
}

public static class EventKit
{
	/// <summary>
	/// Nested, so EventKit.EventManager is its own type with only Emit; inside EventKit the bare
	/// name means this class, not the global EventManager.
	/// </summary>
	public static class EventManager
	{
		public static void Emit(string key) { EventBus.SendEvent(key); }
		public static void Emit<T>(string key, T first) { EventBus.SendEvent(key, first); }
	}
}

namespace Sollavia
{
	/// <summary>
	/// In the Sollavia namespace, so callers outside it need a using directive or the full name.
	/// </summary>
	public static class RPCHandlersController
	{
		public static void AddReaction<T>(string key, Callback<T> listener) { EventBus.AddListener(key, listener); }
		public static void RemoveReaction<T>(string key, Callback<T> listener) { EventBus.RemoveListener(key, listener); }
		public static void ExecuteReaction(string key) { EventBus.SendEvent(key); }
	}
}

/// <summary>
/// Only its event members are here; the command and request queue goes with the network code.
/// </summary>
public static partial class ClientCommandQueue
{
	/// <summary>
	/// Part of a partial class: these members join the others at compile time, and a member added
	/// here with a signature already declared in another part won't compile.
	/// </summary>
	public static void AddEvent(string key, Callback listener) { EventBus.AddListener(key, listener); }
	public static void RemoveEvent(string key, Callback listener) { EventBus.RemoveListener(key, listener); }
}
