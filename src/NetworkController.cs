/*
 * Client for a game server's HTTP API, kept as one persistent singleton. Each call is built as a
 * Request component on the controller's GameObject and posted to the base URL plus a method path;
 * the typed answer goes to a handler that switches on the answer's type code. Handlers store
 * results in encrypted player prefs or public fields and announce them through EventSystem events.
 * Connection and login live in static flags whose setters drive timers and events: a lost
 * connection restarts a 30-second reconnect loop, and losing authentication with a stored user id
 * and token leads, through the NET_AUTHENTICATED listener, to Relogin and a token login answered
 * by Authenticate. Requests named with a message raise a blocking popup through OnTryBlock and
 * drop it through RemoveBlocker, while fields such as m_PreferencesRequestBlocker hold the
 * in-flight request so a second call of the same kind returns early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class NetworkController : MonoBehaviour
{
    /// <summary>
    /// Method paths appended to BASE_URL or m_BaseUrl; each request URL is the base plus one of
    /// these, and the base always ends with a slash.
    /// </summary>
    public const string METHOD_CONNECT = "user/connect";
    public const string METHOD_LOGIN = "user/login";
    public const string METHOD_LOGOUT = "user/logout";
    public const string METHOD_SIGNUP = "user/signup";
    public const string METHOD_NAME = "user/name";
    public const string METHOD_FACEBOOK = "user/facebook";
    public const string METHOD_KONGREGATE = "user/kongregate";
    public const string METHOD_PREFERENCES = "user/preferences";
    public const string METHOD_FACEBOOKSSO = "user/facebooksso";
    public const string METHOD_MERGE = "user/merge";
	public const string METHOD_UPDATE = "user/update";
    public const string METHOD_RELOGIN = "user/relogin";
    public const string METHOD_USER_INFO = "user/info";
    public const string METHOD_LOGIN_STEAM = "user/steam";

    public const string METHOD_LOBBY = "lobby/index";
    public const string METHOD_SETUP = "lobby/setup";
    public const string METHOD_CHALLENGE = "lobby/challenge";
    public const string METHOD_REJECT = "lobby/cancel";
    public const string METHOD_BLITZ = "blitz/index";
    public const string METHOD_BLITZ_REJECT = "blitz/cancel";
    public const string METHOD_BLITZ_ACCEPT = "blitz/accept";
    public const string METHOD_BLITZ_PING = "blitz/ping";


    /// <summary>
    /// GetFriends and SearchFriends both post to this lobby search path, the first with an updated
    /// cursor, the second with a userName.
    /// </summary>
    public const string METHOD_FRIENDS = "lobby/search";
    public const string METHOD_DELETE_FRIEND = "lobby/removefriend";

    public const string METHOD_SEND = "message/send";
    public const string METHOD_INDEX = "message/index";
    public const string METHOD_PING = "message/ping";

    public const string METHOD_SCOREBOARD = "elo/scoreboard";
    public const string METHOD_SCOREBOARD_FRIENDS = "elo/scoreboard/friends";
	public const string METHOD_SCOREBOARD_WEEKLY = "elo/scoreboard/weekly";
	public const string METHOD_TROPHIES = "achievement/index";
	public const string METHOD_DEALYQUESTS = "quests";
    public const string METHOD_RANKS = "elo/rank";

    public const string METHOD_ADD_FRIEND = "lobby/addfriend";
    public const string METHOD_CLEANUP_UNSEEN = "game/cleanupunseen";
    public const string METHOD_CRAFT_CARD = "shop/craft";


    public const string METHOD_BLITZ_CONFIRM = "blitz/confirm";

    /// <summary>
    /// GetSocketConfig posts here and hands the answer straight to the caller's own callbacks.
    /// </summary>
    public const string METHOD_SOCKET_PING = "ws";

	public const string METHOD_REPORT_ERROR = "report/error";

	public const string METHOD_FRIENDS_LIST = "friend";
	public const string METHOD_FRIENDS_SEARCH = "friend/search";
	public const string METHOD_FRIENDS_ADD = "friend/add";
	public const string METHOD_FRIENDS_DECLINE = "friend/decline";
	public const string METHOD_FRIENDS_REMOVE = "friend/remove";
	public const string METHOD_FRIENDS_ACCEPT = "friend/accept";

	public const string METHOD_MISSION_COMPLETED = "mission/complete";
	public const string METHOD_NOTIFICATIONS = "notification";

	/// <summary>
	/// SendMove posts finished moves here through MOVE_URL.
	/// </summary>
	public const string METHOD_BLITZ_MOVE = "api/";
	public const string METHOD_VIDEO_REWARD = "shop/video";

    /// <summary>
    /// Set by the Instance getter on first use and cleared by GetChallengesRewards in standalone
    /// mode. BASE_URL, the IsConnected and IsAuthenticated setters and ReportError read it
    /// directly, so the setters need the controller to exist already.
    /// </summary>
    private static NetworkController m_Instance;

    /// <summary>
    /// The server's address: the setting GAME_SERVER_URL when given, else the game's own.
    /// </summary>
    private String m_BaseUrl = ServerUrl("https://api.example/");

    /// <summary>
    /// Static connection and login flags. Changing them through IsConnected and IsAuthenticated
    /// runs the timers and events; some handlers write the field directly to skip those side
    /// effects.
    /// </summary>
    private static bool m_isConnected = false;
    private static bool m_isAuthenticated = false;
    /// <summary>
    /// Starts true when a user name is already stored from an earlier session; SetIsComplete and
    /// Logout change it later.
    /// </summary>
    private static bool m_isCompleted = (PlayerPrefsExt.GetEncryptedString("userName") != String.Empty);
    /// <summary>
    /// Set by the dictionary LoyaltyTech when the local copy has a key the server lacks or a higher
    /// value. The next successful OnPreferences then pushes the profile with UpdateProfile and
    /// clears it.
    /// </summary>
    private bool m_NeedUpdate = false;
    public static String loginSource = String.Empty;
    /// <summary>
    /// Set true wherever this class dispatches NET_NOT_REACHABLE; ConnectFail reads it through
    /// IsAppUnblocked so it dispatches that event only while it is still false.
    /// </summary>
    private bool m_AppBlocked;
    private static bool m_IsManualLogout = false;

    public bool networkNotReachable;

    /// <summary>
    /// The request whose blocker popup is up. OnTryBlock sets it and IsBlocked tests it, and the
    /// RemoveBlocker overloads only cancel popups or show messages while it is set.
    /// </summary>
    private Request m_CommonRequest;
    /// <summary>
    /// Run by Fail after its Network_Failed message, so a failed request ends by dispatching
    /// IM_Relogin.
    /// </summary>
    private Callback m_LobbyResponse = DispatchRelogin;
    /// <summary>
    /// The pending connect request. Connect refuses to start another while it exists, and each
    /// login-type call kills it before sending its own request.
    /// </summary>
    private Request m_SettingsRequest;
    /// <summary>
    /// Kept from Login(LoginForm) for the two-factor path. Authenticate leaves them set while it
    /// waits for confirmation, and ConfirmTwoFactor resends and then clears them.
    /// </summary>
    private string m_Email;
    private string m_Password;
    /// <summary>
    /// The current login, profile or preferences request. Connect, UpdatePreferences, UpdateGame,
    /// LogoutRequest, FacebookApiMe and context-free lobby requests return early while it exists;
    /// Unity's bool test on a component is false once it is null or destroyed.
    /// </summary>
    private Request m_PreferencesRequestBlocker;
    /// <summary>
    /// The single-flight lobby request. LobbyRequest returns false while it exists, and RejectGame
    /// and CancelGame take the same slot.
    /// </summary>
    private Request m_LobbyRequestBlocker;
    /// <summary>
    /// The lastupdate from the last full lobby answer, sent back as 'updated'; Logout and
    /// LogoutRequest reset it to 0.
    /// </summary>
    private int m_LobbyUpdated;
    /// <summary>
    /// Is -1 until a friends answer arrives, then that answer's lastupdate. GetFriends and
    /// GetFriendsList send it as 'updated'.
    /// </summary>
    private int m_LastFriendUpdate = -1;

    /// <summary>
    /// FriendsListResponse2 puts every returned friend here, FriendsListResponse only those with
    /// friendStatus 1. The requested list holds entries with state 2.
    /// </summary>
    public List<PreferencesResponse> currentFriends = new List<PreferencesResponse>();
    public List<PreferencesResponse> currentFriendsRequsted = new List<PreferencesResponse>();

    /// <summary>
    /// OnGamesList sorts games into these by state: currentGames takes 2 and 3, waitingGames 0, 1
    /// and 4, and finishedGames 5 to 8.
    /// </summary>
    public BetterList<GameReference> currentGames = new BetterList<GameReference>();
    public BetterList<GameReference> waitingGames = new BetterList<GameReference>();
    public BetterList<GameReference> finishedGames = new BetterList<GameReference>();

    /// <summary>
    /// The state-3 games from the last lobby answer. readyGameCurrentIndex points into it, and
    /// OnMove removes the game just played.
    /// </summary>
    public List<GameReference> readyGames = new List<GameReference>();

    /// <summary>
    /// Set from lobby and pending answers, and zeroed when authentication is lost.
    /// </summary>
    public int TotalCountYourTurnGames;

    public int TotalCountYourFriendRequests;
    public int TotalCountYourNotifications;
    /// <summary>
    /// Finished games flagged unseen. GetUnseenGame offers these before any ready game.
    /// </summary>
    public BetterList<GameReference> unseenGames = new BetterList<GameReference>();

    private Request m_FriendsRequest;

    /// <summary>
    /// The latest game request. UpdateGame skips while it exists, OnGameCreated frees it, and
    /// Authenticated(false) kills it in the main menu.
    /// </summary>
    private Request m_GameRequestBlocker;
    public GameResponse currentGame;

    /// <summary>
    /// The game EnterGame is opening. It becomes currentGameReference only when the answer is a
    /// 200.
    /// </summary>
    private GameReference m_GameReferenceTemp;
    /// <summary>
    /// Starts as an empty GameReference, so currentID reads its default Id before any game is
    /// entered.
    /// </summary>
    private GameReference currentGameReference = new GameReference();

    private Request m_FriendsSearchRequest;
    /// <summary>
    /// Is -1 when no ready game is selected. OnGamesList sets it to 0 as soon as any state-3 game
    /// arrives, and OnMove moves it on.
    /// </summary>
    private int readyGameCurrentIndex;
    /// <summary>
    /// The lastupdate from the last preferences answer. UpdatePreferences sends it only once it is
    /// above 0.
    /// </summary>
    private int m_InitedLastFriendUpdate = 0;
    private Request m_ScoreboardRequest;

    public ScoreboardResponse currentScoreboard;
    
    private Request m_RanksRequest;
    public RanksResponse currentRanks;

    private Request m_CraftRequest;
    private Request m_BlitzIndexRequest;

    /// <summary>
    /// True from EnterGame until OnCurrentGameResponse handles the answer.
    /// </summary>
    private bool m_IsEnteringGame;
    private String m_FacebookName;
    private String m_FacebookFirst;
    private String m_MergeEmail;

    /// <summary>
    /// Created lazily: the first read builds a GameObject carrying this controller and a
    /// WebSocketController, and Awake keeps it across scenes. After GetChallengesRewards clears
    /// m_Instance in standalone mode, the next read builds a fresh controller.
    /// </summary>
    public static NetworkController Instance
    {
        get
        {
            if (m_Instance == null)
            {
                var go = new GameObject("NetworkController");

                m_Instance = go.AddComponent<NetworkController>();

                go.AddComponent<WebSocketController>();
            }

            return m_Instance;
        }
    }

    void Awake()
    {
        // Kept across scene loads, so its Request components, invokes and coroutines survive scene
        // changes.
        DontDestroyOnLoad(gameObject);

        OnStart();
    }

    public void OnStart()
    {
        // The first automatic connect comes 30 seconds after start, then every 30 seconds until
        // IsConnected becomes true and cancels it.
        InvokeRepeating("IM_Connect", 30f, 30f);
    }

    /// <summary>
    /// An unset or empty GAME_SERVER_URL gives the default. The field initializer calls this once
    /// for each controller instance. Example: a value ending in two slashes loses both and gains
    /// one, so appending user/login leaves one slash between them.
    /// </summary>
    private static String ServerUrl(String defaultUrl)
    {
        String url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (String.IsNullOrEmpty(url))
        {
            return defaultUrl;
        }
        // The method paths are appended straight to it, so it ends with a slash.
        return url.TrimEnd('/') + "/";
    }

    /// <summary>
    /// Empty while no instance exists, so a request built then would go to the bare method path.
    /// </summary>
    public static string BASE_URL 
    {
        get { return m_Instance != null ? m_Instance.m_BaseUrl : String.Empty; }
    }

    /// <summary>
    /// Read from and written to encrypted prefs on every access; Logout deletes the key, and
    /// Login(userId, token) and Authenticate set it.
    /// </summary>
    public static String Token
    {
        get { return PlayerPrefsExt.GetEncryptedString("token"); }
        set { PlayerPrefsExt.SetEncryptedString("token", value); }

    }

    public bool IsAppUnblocked
    {
        get { return m_AppBlocked; }
    }

    /// <summary>
    /// Only a real change has effects. True stops the reconnect loop, false restarts it at 30
    /// seconds, and either way NET_CONNECTED goes out and reaches Connected through the OnEnable
    /// listener.
    /// </summary>
    public static bool IsConnected
    {
        get { return m_isConnected; }
        set
        {
            if (m_isConnected != value)
            {
                if (value)
                {
                    m_Instance.CancelInvoke("IM_Connect");
                }
                else
                {
                    m_Instance.InvokeRepeating("IM_Connect", 30f, 30f);
                }
                m_isConnected = value;
                EventSystem.DispatchEvent("NET_CONNECTED", m_isConnected);
            }

        }
    }

    /// <summary>
    /// On a change it dispatches NET_AUTHENTICATED, which reaches Authenticated, and losing
    /// authentication also zeroes the your-turn and friend-request counters. The polling part runs
    /// on every set, changed or not: true starts AM_Preferences unless the poll is already
    /// scheduled, and false cancels it.
    /// </summary>
    public static bool IsAuthenticated
    {
        get { return m_isAuthenticated; }
        set
        {
            if (m_isAuthenticated != value)
            {
                m_isAuthenticated = value;
                EventSystem.DispatchEvent("NET_AUTHENTICATED", m_isAuthenticated);
                if (!IsAuthenticated)
                {
                    Instance.TotalCountYourTurnGames = 0;
                    Instance.TotalCountYourFriendRequests = 0;
                }
            }

            if (m_isAuthenticated && !m_Instance.IsInvoking("IM_Preferences"))
            {
                m_Instance.StartCoroutine(m_Instance.AM_Preferences());
            }
            else if (!m_isAuthenticated && m_Instance.IsInvoking("IM_Preferences"))
            {
                m_Instance.CancelInvoke("IM_Preferences");
            }

            // Any successful authentication clears the manual-logout flag that LogoutRequest sets.
            if (m_isAuthenticated)
            {
                SetIsManualLogout(false);
            }
        }
    }

    /// <summary>
    /// Waits one frame before scheduling IM_Preferences every 30 seconds. IM_Preferences returns at
    /// once while the web socket is up, so with a socket this immediate UpdatePreferences is the
    /// only fetch it starts.
    /// </summary>
    private IEnumerator AM_Preferences()
    {
        yield return null;

        m_Instance.InvokeRepeating("IM_Preferences", 30f, 30f);
        if (IsWSAvailable)
        {
            m_Instance.UpdatePreferences();
        }
    }

    public static bool IsComplete
    {
        get { return m_isCompleted; }
    }

    /// <summary>
    /// Dispatches NET_COMPLETE on every call, even when the value is unchanged.
    /// </summary>
    private static void SetIsComplete(bool value)
    {
        m_isCompleted = value;

        EventSystem.DispatchEvent("NET_COMPLETE", m_isCompleted);
    }

    /// <summary>
    /// Unity calls this after a scene load. With an authenticated web socket it leaves polling
    /// alone. Otherwise the main menu polls preferences only while authenticated, and a game scene
    /// stops the poll.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (IsWSAvailable)
        {
            return;
        }

        if (SceneLoader.IsMainMenuLoaded())
        {
            if (m_isAuthenticated && !m_Instance.IsInvoking("IM_Preferences"))
            {
                m_Instance.InvokeRepeating("IM_Preferences", 30f, 30f);
            }
            else if (!m_isAuthenticated && m_Instance.IsInvoking("IM_Preferences"))
            {
                m_Instance.CancelInvoke("IM_Preferences");
            }
        }
        else if (SceneLoader.IsGameLoaded())
        {
            if (m_Instance.IsInvoking("IM_Preferences"))
            {
                m_Instance.CancelInvoke("IM_Preferences");
            }
        }
    }

    /// <summary>
    /// The profile counts as dirty while the profileDirty key holds any non-empty value. Setting
    /// true writes the current UTC time as a yyyy-MM-ddTHH:mm:ssZ stamp, and either set saves prefs
    /// at once.
    /// </summary>
    public static bool IsProfileDirty
    {
        get { return !String.IsNullOrEmpty(PlayerPrefsExt.GetEncryptedString("profileDirty")); }
        set
        {
            if (value)
            {
                PlayerPrefsExt.SetEncryptedString("profileDirty", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd\\THH:mm:ss\\Z"));
            }
            else
            {
                PlayerPrefsExt.DeleteEncryptedKey("profileDirty");
            }
            PlayerPrefsExt.Save();
        }
    }

	/// <summary>
	/// False whenever web sockets are switched off in WebSocketConfig; otherwise the socket's
	/// authenticated state decides.
	/// </summary>
	public bool IsWSAvailable
	{
		get
		{
			if (!WebSocketConfig.USE_WEBSOCKET) return false;

			return WebSocketController.IsWebSocketConnectionAuthenticated();
		}
	}

    private bool IsBlocked()
    {
        return m_CommonRequest != null;
    }
    
    /// <summary>
    /// Stores the message on the request first, so an empty context means no blocker. IM_Connect
    /// passes string.Empty and so connects without a popup.
    /// </summary>
    private void OnTryBlock(Request request, string message)
    {
        request.blockerMessage = message;
        OnTryBlock(request);
    }

    /// <summary>
    /// A request without a blocker message is not recorded. With one, it replaces m_CommonRequest
    /// even if another blocker is up, and only logs a warning.
    /// </summary>
    private void OnTryBlock(Request request)
    {
        if (string.IsNullOrEmpty(request.blockerMessage))
        {
            return;
        }

        if (IsBlocked())
        {
            DebugUtils.LogWarning("[Request blocked]");
        }

        m_CommonRequest = request;
    }

    private void RemoveBlocker(Request request)
    {
        RemoveBlocker(request, String.Empty);
    }

    private void RemoveBlocker(Request request, string message)
    {
        RemoveBlocker(request, message, 0);
    }

    /// <summary>
    /// Handlers pass response.errorNumber as the int, which selects this overload. It cancels this
    /// request's popup and shows the message if there is one.
    /// </summary>
    private void RemoveBlocker(Request request, String message, int delay)
    {
        if (IsBlocked())
        {
            PopupStack.Instance.CancelBlocker(request);

            if (!String.IsNullOrEmpty(message))
            {
                // PopupStack shows the message; its second argument is a phase label, not the
                // delay, so 0.
                EventSystem.DispatchEvent(EventTypes.SHOW_MESSAGE, message, 0);
            }
        }
    }

    /// <summary>
    /// With a blocker up, the callback waits until the error popup is handled (dispatched with it,
    /// with a 3000 delay). Without a blocker it runs at once.
    /// </summary>
    private void RemoveBlocker(Request request, string message, Callback callback)
    {
        if (IsBlocked())
        {
            RemoveBlocker(request, message, callback, 3000);
        }
        else
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// Fail reaches here through the three-argument overload with m_LobbyResponse. With a blocker
    /// up, a failure therefore dispatches IM_Relogin only after its error popup.
    /// </summary>
    private void RemoveBlocker(Request request, String message, Callback callback, int delay)
    {
        if (IsBlocked())
        {
            PopupStack.Instance.CancelBlocker(request);

            if (!String.IsNullOrEmpty(message))
            {
                EventSystem.DispatchEvent(EventTypes.SHOW_MESSAGE, message, 0);
                // The callback goes along with the error so the popup can run it once it is
                // dismissed (PopupStack chains it to the top popup's cancel). With no message it
                // runs straight away.
                EventSystem.DispatchEvent(EventTypes.SHADOW_CLICK, callback);
            }
            else
            {
                callback.Invoke();
            }
        }
        else
        {
            callback.Invoke();
        }

    }

    /// <summary>
    /// Each request is a new Request component on this controller's GameObject, and handlers get it
    /// back as response.request.
    /// </summary>
    public Request CreateRequest()
    {
        return gameObject.AddComponent<Request>();
    }

    /// <summary>
    /// Generic path for callers with their own endpoint. The request's own blockerMessage decides
    /// blocking, and failures go to Fail unless a fail callback is given.
    /// </summary>
    public void SendRequest<T>(Request request, string message, Callback<T> success) where T : new()
    {
        SendRequest<T>(request, message, success, Fail);
    }

    public void SendRequest<T>(Request request, string message, Callback<T> success, Callback<Request> fail) where T : new()
    {
        OnTryBlock(request);
        request.SendRequest<T>(message, success, fail);
    }
    
    public bool IsEnteringGame
    {
        get { return m_IsEnteringGame; }
    }

    private void SetIsEnteringGame(bool value)
    {
        m_IsEnteringGame = value;
    }
    
    void OnEnable()
    {
        // These listeners turn the static setters' events into calls on this instance:
        // NET_AUTHENTICATED goes to Authenticated and NET_CONNECTED to Connected.
        EventSystem.AddEventListener<bool>("NET_AUTHENTICATED", Authenticated);
        EventSystem.AddEventListener<bool>("NET_CONNECTED", Connected);
    }

    void OnDisable()
    {
        EventSystem.RemoveEventListener<bool>("NET_AUTHENTICATED", Authenticated);
        EventSystem.RemoveEventListener<bool>("NET_CONNECTED", Connected);
    }

    /// <summary>
    /// On reconnect it runs Authenticated again with the current flag. A connection regained while
    /// unauthenticated with stored credentials therefore starts a relogin.
    /// </summary>
    void Connected(bool isConnected)
    {
        if (isConnected)
        {
            Authenticated(m_isAuthenticated);
        }
        else
        {
            EventSystem.DispatchEvent("NET_NOT_REACHABLE");
            m_AppBlocked = true;
        }
    }

    void Authenticated(bool isAuthenticated)
    {
        // Relogs in only when authentication was lost and both a stored user id and a token exist.
        // It first kills pending preferences and lobby requests, and in the main menu the game
        // request too.
        if (!isAuthenticated && PlayerPrefsExt.GetEncryptedInt("userId") != 0 && !String.IsNullOrEmpty(Token))
        {
            if (m_PreferencesRequestBlocker) m_PreferencesRequestBlocker.kill();
            if (m_LobbyRequestBlocker) m_LobbyRequestBlocker.kill();
            if (SceneLoader.IsMainMenuLoaded())
            {
                if (m_GameRequestBlocker) m_GameRequestBlocker.kill();
                // IM_PREFERENCES is dispatched except while the SubChallenges view is open.
                if (GUIController.Instance.GetCurrentView().type != ViewType.SubChallenges)
                {
                    EventSystem.DispatchEvent("IM_PREFERENCES");
                }
            }

            // Steam age-check builds ask SteamManager to send its auth log instead of starting
            // Relogin.
            if (Platform.IsSteamAgeCheck())
            {
                SteamManager.Instance().SendAuthSocialLog();
            }
            else
            {
                StartCoroutine(Relogin());
            }
        }
        else
        {
            // Any other call, whether authenticated or lacking a stored user id or token,
            // dispatches NET_NOT_REACHABLE and sets m_AppBlocked.
            EventSystem.DispatchEvent("NET_NOT_REACHABLE");
            m_AppBlocked = true;
        }
    }

    /// <summary>
    /// Reads the stored id and token now but sends them one frame later. A user id of 0 means
    /// nothing is sent.
    /// </summary>
    IEnumerator Relogin()
    {
        int userId = PlayerPrefsExt.GetEncryptedInt("userId");
       
        if (userId != 0)
        {
            String token = Token;
            yield return null;

            Login(userId, token);
        }
    }

    public bool Relogin_Method()
    {
        return true;
    }

    /// <summary>
    /// Shared failure path. Marking the controller disconnected restarts the 30-second reconnect
    /// loop and, on a real change, dispatches NET_CONNECTED false. The blocker then shows
    /// Network_Failed, and m_LobbyResponse dispatches IM_Relogin.
    /// </summary>
    private void Fail(Request request)
    {
        IsConnected = false;
        RemoveBlocker(request, "Network_Failed", m_LobbyResponse);
    }

    public void IM_Connect()
    {
        Connect(string.Empty);
    }

    public void Connect(string currentContext)
    {
        // On Steam age-check builds a client that is not yet authenticated connects through a
        // Steam authorization ticket, requested only while disconnected.
        if (Platform.IsSteamAgeCheck() && !IsAuthenticated)
        {
            if (!IsConnected)
            {
                SteamManager.Instance().RequestAuthorizationTicket();
            }
            return;
        }

        // Returns while a connect or a login/profile request is already pending, so the 30-second
        // timer never stacks connects.
        if (m_SettingsRequest) return;
        if (m_PreferencesRequestBlocker) return;

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, currentContext);
        m_SettingsRequest = request;
        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        // A code given to Authenticate goes with the next connect only.
        if (!String.IsNullOrEmpty(m_ConnectCode))
        {
            request.AddParameter("code", m_ConnectCode);
            m_ConnectCode = null;
        }
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_CONNECT, OnConnect, ConnectFail);
    }

    /// <summary>
    /// Stores a non-empty xid and deletes the key for an empty or missing one. A 401 connects but
    /// clears authentication, which through the NET_AUTHENTICATED listener can start a relogin.
    /// </summary>
    private void OnConnect(AuthResponse response)
    {
        if (!String.IsNullOrEmpty(response.xid))
        {
            PlayerPrefsExt.SetEncryptedString("xid", response.xid);
        }
        else
        {
            PlayerPrefsExt.DeleteEncryptedKey("xid");
        }

        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                IsConnected = true;
                break;
            case 401:
                IsConnected = true;
                IsAuthenticated = false;
                break;
            // On Amazon and Kongregate builds outside the editor the page is told to log out, and
            // the flag is written directly so no NET_AUTHENTICATED event fires. Elsewhere a 418
            // while unauthenticated asks for IM_Relogin, and while authenticated it drops
            // authentication.
            case 418:
                if (Platform.IsAmazon() && !Application.isEditor)
                {
					m_isAuthenticated = false;
                    RemoveBlocker(response.request);
                    Application.ExternalCall("logoutAmazon", true);
                    return;
                }
                if (Platform.IsKongregate() && !Application.isEditor)
                {
				    m_isAuthenticated = false;
                    RemoveBlocker(response.request);
                    Application.ExternalCall("logoutAglet", true);
                    return;
                }
                IsConnected = true;
                if (!IsAuthenticated)
                {
                    RemoveBlocker(response.request);
                    EventSystem.DispatchEvent("IM_Relogin");
                    return;
                }
                IsAuthenticated = false;
                break;
            case 500:
            default:
                DebugUtils.LogError(response);
                onError = response.exception;
                break;
        }

        // A 200 or 401 leaves onError empty, so only the popup is cancelled. The errorNumber picks
        // the int overload.
        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public void Login(LoginForm data)
    {
        // Keeps the credentials for a possible two-factor confirmation before sending them.
        m_Email = data.email;
        m_Password = data.password;
        Login(data.email, data.password);
    }

    /// <summary>
    /// Kills a pending connect, records this as the preferences blocker and posts e-mail and
    /// password to the login path. The e-mail is saved to prefs right away, before any answer. It
    /// always returns true.
    /// </summary>
    public bool Login(string username, string password)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }
        
        Request request = gameObject.AddComponent<Request>();

        OnTryBlock(request, "User_ActionLogin");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("email", username);
        request.AddParameter("password", password);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_LOGIN, Authenticate, Fail);

        PlayerPrefsExt.SetEncryptedString("email", username);
        PlayerPrefsExt.Save();

        return true;
    }

    /// <summary>
    /// Token login used by Relogin. It posts to the relogin path and stores the id and token before
    /// the answer comes.
    /// </summary>
    public bool Login(int userId, string token)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionLogin");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("userId", userId);
        request.AddParameter("token", token);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_RELOGIN, Authenticate, Fail);

        PlayerPrefsExt.SetEncryptedInt("userId", userId);
        Token = token;
        PlayerPrefsExt.Save();
        return true;
    }

    public string FacebookName
    {
        get { return m_FacebookName; }
        set { m_FacebookName = value; }
    }

    public string FacebookFirst
    {
        get { return m_FacebookFirst; }
        set { m_FacebookFirst = value; }
    }

    public string MergeEmail
    {
        get { return m_MergeEmail; }
        set { m_MergeEmail = value; }
    }

    /// <summary>
    /// Shared answer handler for every login kind. The xid key is deleted only when the answer
    /// carries an empty xid; a missing (null) xid keeps the stored value.
    /// </summary>
    private void Authenticate(AuthResponse response)
    {
        if (!String.IsNullOrEmpty(response.xid))
        {
            PlayerPrefsExt.SetEncryptedString("xid", response.xid);
        }
        else if (response.xid != null)
        {
            PlayerPrefsExt.DeleteEncryptedKey("xid");
        }

        PlayerPrefsExt.Save();

        String onError = String.Empty;
        bool waitingForConfirmation = false;
        switch (response.type)
        {
            case 200:
                // An answer with v sends the player to the merge form. The e-mail shown comes from
                // v.user, or from v.merge when that one is empty.
                if (response.v != null)
                {
                    RemoveBlocker(response.request);
                    String email = ((Hashtable)response.v["user"])["email"].ToString();
                    if (string.IsNullOrEmpty(email))
                    {
                        email = ((Hashtable)response.v["merge"])["email"].ToString();
                    }

                    MergeEmail = email;
                    EventSystem.DispatchEvent("NET_MERGEFORM");
                }
                else
                {
                    // Example: with stored id 12 and answer id 34, Logout clears the first
                    // account's local data before the new one is saved. A stored 0 skips this.
                    int oldUserId = PlayerPrefsExt.GetEncryptedInt("userId", 0);
                    if (oldUserId != 0 && oldUserId != response.id)
                    {
                        this.Logout();
                    }

                    EventSystem.DispatchEvent("IM_CONTROLS", response.messageCount, false);

					// Clearing the field first makes the setter see a change, so NET_AUTHENTICATED
					// fires and the preferences poll starts even on a repeat login.
					m_isAuthenticated = false;
					IsAuthenticated = true;
					// On these builds a login also sets IsConnected, which stops the reconnect
					// loop.
					if ((Platform.IsAmazon() || Platform.IsKongregate()) && !Application.isEditor
						|| Platform.IsSteamAgeCheck())
					{
						IsConnected = true;
					}

					PlayerPrefsExt.SetEncryptedInt("userId", response.id);
					PlayerPrefsExt.SetEncryptedString("userName", response.nickname);
					PlayerPrefsExt.SetEncryptedInt("userLevel", response.level);

					if (Platform.IsKongregate())
					{
						KongregateController.proposedName = response.proposedName;
					}

					EventSystem.DispatchEvent("NET_LOGGED_IN");

					if (!String.IsNullOrEmpty(response.token))
					{
						Token = response.token;
					}

					PlayerPrefsExt.Save();

					// A login whose nickname is empty leaves the profile incomplete until SetName
					// succeeds. Daily quests are loaded only for complete profiles.
					SetIsComplete(!String.IsNullOrEmpty(response.nickname));
					RemoveBlocker(response.request);
					// The login answer doubles as a preferences answer. Passing showMessage true
					// keeps OnPreferences from raising onPlayerRegistrated.
					OnPreferences(response, true);
					if (IsComplete) GetDailyQuests(0, string.Empty, null, true);

					EventSystem.DispatchEvent("User_Complete3");
					EventSystem.DispatchEvent("IM_Relogin");
                }
                // Both 200 branches return here, so only failures reach the shared cleanup below.
                return;
            case 403:
                onError = response.exception;
                EventSystem.DispatchEvent("User_Complete2");
                EventSystem.DispatchEvent("User_Facebook_Failed");
                break;
            case 406:
                // Включен 2FA
                if (response.errorNumber == 10148)
                {
                    // onError is still empty here, so only the blocker is cancelled before the
                    // confirm popup, whose confirm action is ConfirmTwoFactor.
                    RemoveBlocker(response.request, onError, response.errorNumber);
                    waitingForConfirmation = true;

                    PopupStack.Instance.ShowConfirmPopup(null, string.Format(Localization.Localize("User_Confirm_2FA"), m_Email), null, null, PopupStack.Instance.ClosePopUp, ConfirmTwoFactor, false);
                }
                EventSystem.DispatchEvent("User_Facebook_Failed");
                break;
            case 409:
                EventSystem.DispatchEvent("User_Complete2");
                onError = "User_Email_Taked";
                EventSystem.DispatchEvent("User_Facebook_Failed");
                break;
            case 500:
            default:
                EventSystem.DispatchEvent("User_Complete2");
                EventSystem.DispatchEvent("User_Facebook_Failed");
                onError = response.exception;
                break;
        }

        // While waiting for two-factor confirmation the credentials stay for ConfirmTwoFactor.
        // Otherwise they are cleared and the error is shown.
        if (!waitingForConfirmation)
        {
            m_Email = null;
            m_Password = null;
            RemoveBlocker(response.request, onError, response.errorNumber);
        }

        // Every failed login ends by marking the app not reachable.
        EventSystem.DispatchEvent("NET_NOT_REACHABLE");
        m_AppBlocked = true;
    }

    public void Login(MergeForm data)
    {
        MergeLogin(data.email, data.password);
    }

    /// <summary>
    /// Posts the merge form's credentials to the facebooksso path. The answer goes to OnMerge, not
    /// Authenticate.
    /// </summary>
    private void MergeLogin(string username, string password)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionLogin");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("email", username);
        request.AddParameter("password", password);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_FACEBOOKSSO, OnMerge, Fail);
    }

    /// <summary>
    /// A 200 with v reopens the merge form with v.user's e-mail. A 200 without v only logs, and the
    /// blocker is then cancelled with no message.
    /// </summary>
    private void OnMerge(AuthResponse response)
    {
        String onError = string.Empty;

        switch (response.type)
        {
            case 200:
                if (response.v != null)
                {
                    RemoveBlocker(response.request);
                    MergeEmail = ((Hashtable)response.v["user"])["email"].ToString();
                    EventSystem.DispatchEvent("NET_MERGEFORM");
                    return;
                }

                DebugUtils.LogError("Network_Merge_Failed");
                break;
            case 403:
            case 500:
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public void ConfirmLogin(LoginForm data)
    {
        ConfirmLogin(data.email, data.password);
    }

    /// <summary>
    /// Posts to the signup path with the User_ActionLink blocker and answers through Authenticate.
    /// ConfirmTwoFactor also calls it with the kept login credentials.
    /// </summary>
    public bool ConfirmLogin(string username, string password)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionLink");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("email", username);
        request.AddParameter("password", password);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_SIGNUP, Authenticate, Fail);
        
        PlayerPrefsExt.SetEncryptedString("email", username);
        
        PlayerPrefsExt.Save();

        return true;
    }

    /// <summary>
    /// Sends the chosen name under the login/profile slot, killing a pending connect first; the
    /// answer goes to OnSetName.
    /// </summary>
    public bool SetName(string name)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionName");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("userName", name);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_NAME, OnSetName, Fail);
        return true;
    }

    /// <summary>
    /// A 200 saves the name and level, marks the profile complete, pushes the local profile with
    /// UpdateProfile and reports Tapjoy actions. The tutorial action fires only when the completed
    /// count reaches the configured count. A 300 carries name suggestions in code for
    /// NET_NAME_SUGGEST.
    /// </summary>
    private void OnSetName(AuthResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                PlayerPrefsExt.SetEncryptedString("userName", response.nickname);
                PlayerPrefsExt.SetEncryptedInt("userLevel", response.level);
                PlayerPrefsExt.Save();
                SetIsComplete(true);
                UpdateProfile();
                TapjoyPlugin.ActionComplete(GameSettings.tapjoyActionNameSet);
                if (TutorialsConfigCacheManager.Instance.GetCompletedCount() >= TutorialsConfigCacheManager.Instance.GetConfigCount())
                {
                    TapjoyPlugin.ActionComplete(GameSettings.tapjoyActionTutorialCompleted);
                }
                if (Platform.IsAmazon())
                {
                    Application.ExternalCall("onUserRegistered");
                }
                break;
            case 300:
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_NAME_SUGGEST", response.code);
                return;
            case 409:
                onError = "User_Name_Taked";
                break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    /// <summary>
    /// Signs in with a Facebook id, name and access token through Authenticate. Unlike
    /// FacebookApiMe, it has no connection check.
    /// </summary>
    public bool FacebookLogin(string facebookId, string name, string accessToken)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionLogin");

        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("facebookId", facebookId);
        request.AddParameter("name", name);
        request.AddParameter("accessToken", accessToken);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_FACEBOOK, Authenticate, Fail);

        return true;
    }

    /// <summary>
    /// Local-only sign-out: deletes the account's keys and the per-scoreboard caches from encrypted
    /// prefs, calls the tutorial and star cache loaders again, clears the dirty flag and resets the
    /// lobby and friend cursors. It sends nothing and leaves the authenticated flag as it is;
    /// LogoutRequest adds those steps.
    /// </summary>
    public void Logout()
    {
        m_isCompleted = false;
        PlayerPrefsExt.DeleteEncryptedKey("userId");
        PlayerPrefsExt.DeleteEncryptedKey("userName");
        PlayerPrefsExt.DeleteEncryptedKey("token");
        PlayerPrefsExt.DeleteEncryptedKey("userCoins");
        PlayerPrefsExt.DeleteEncryptedKey("userGems");
        PlayerPrefsExt.DeleteEncryptedKey("userTickets");
        PlayerPrefsExt.DeleteEncryptedKey("money");
        PlayerPrefsExt.DeleteEncryptedKey("wins");
        PlayerPrefsExt.DeleteEncryptedKey("losses");
        PlayerPrefsExt.DeleteEncryptedKey("userCollection");
        PlayerPrefsExt.DeleteEncryptedKey("preferencesv3");
        PlayerPrefsExt.DeleteEncryptedKey("email");
        PlayerPrefsExt.DeleteEncryptedKey("userType");
        PlayerPrefsExt.DeleteEncryptedKey("firstMatchWon");
        PlayerPrefsExt.DeleteEncryptedKey("VideoTutorial");
        PlayerPrefsExt.DeleteEncryptedKey("honor");
        PlayerPrefsExt.DeleteEncryptedKey("gamesPlayed");
        PlayerPrefsExt.DeleteEncryptedKey("userToken");
        PlayerPrefsExt.DeleteEncryptedKey("username");
        PlayerPrefsExt.DeleteEncryptedKey("lastBlitzPing");
        PlayerPrefsExt.DeleteEncryptedKey("rank");
        PlayerPrefsExt.DeleteEncryptedKey("lastBlitzChallengePing");
        // Each ScoreboardType name has three cached keys, and looping over the enum names covers
        // every type.
        foreach (string value in Enum.GetNames(typeof(ScoreboardType)))
        {
            PlayerPrefsExt.DeleteEncryptedKey("lastScoreboardRequest_" + value);
            PlayerPrefsExt.DeleteEncryptedKey("scoreboardRank_" + value);
            PlayerPrefsExt.DeleteEncryptedKey("lastScoreboardRequstToNetwork_" + value);
        }

        PlayerPrefsExt.Save();

        Instance.FacebookName = String.Empty;
        TutorialsConfigCacheManager.Instance.LoadCompletedTutorials();
        ChallengesConfigCacheManager.Instance.LoadTutorialStars();
        IsProfileDirty = false;
        
        // With 0 and -1, the next lobby and friends requests carry no cursor from the old account.
        m_LobbyUpdated = 0;
        m_LastFriendUpdate = -1;
        EventSystem.DispatchEvent("IM_CONTROLS", 0, false);
    }

    public static bool IsManualLogout
    {
        get
        {
            return m_IsManualLogout;
        }
    }

    private static void SetIsManualLogout(bool value)
    {
        m_IsManualLogout = value;
    }

    public bool LogoutRequest()
    {
        // Clears local state first, so the player is logged out even when the server call is
        // skipped. Setting IsAuthenticated false after Logout has removed the user id and token
        // means the listener finds no stored login to relogin with.
        PlayerPrefsExt.DeleteEncryptedKey("xid");
        this.Logout();
        SetIsManualLogout(true);
        currentGames.Clear();
        waitingGames.Clear();
        finishedGames.Clear();
        currentFriends.Clear();
        
        m_LobbyUpdated = 0;
        IsAuthenticated = false;
        EventSystem.DispatchEvent("NET_LOGOUT");

        // Returns false without telling the server when disconnected or while a preferences
        // request is pending.
        if (!m_isConnected) return false;
        if (m_PreferencesRequestBlocker) return false;

        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_LOGOUT, OnLogout, Fail);

        return true;
    }

    /// <summary>
    /// Only logs a failure; the local logout has already happened.
    /// </summary>
    private void OnLogout(AuthResponse response)
    {
        switch (response.type)
        {
            case 200:
                break;
            case 500:
            default:
                DebugUtils.LogError(response.exception);
                break;
        }
    }
    
    public int LobbyUpdated
    {
        get { return m_LobbyUpdated; }
    }

    public bool IM_Lobby()
    {
        return IM_Lobby(String.Empty);
    }

    public bool IM_Lobby(string currentContext)
    {
        return LobbyRequest(false, currentContext);
    }

    public bool IM_Lobby(bool allowMultipleRequest)
    {
        return LobbyRequest(allowMultipleRequest, String.Empty);
    }

    /// <summary>
    /// A call without a context needs a connection and no pending preferences request. A call with
    /// a context shows that blocker but is refused while any popup is open. allowMultipleRequest
    /// sends all=true and leaves m_LobbyRequestBlocker unset, so such a call does not hold back
    /// later ones.
    /// </summary>
    private bool LobbyRequest(bool allowMultipleRequest, String context)
    {
        if (m_LobbyRequestBlocker) return false;

        if (String.IsNullOrEmpty(context))
        {
            if (!m_isConnected) return false;
            if (m_PreferencesRequestBlocker) return false;
        }
        else if (PopupStack.popupsOpen)
        {
            return false;
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, context);
        if (!allowMultipleRequest)
        {
            m_LobbyRequestBlocker = request;
        }

        request.SetMethodPOST();
        request.AddParameter("all", allowMultipleRequest);
        // updated carries the lastupdate from the last full answer, or 0 after a logout.
        request.AddParameter("updated", m_LobbyUpdated);
        request.SendRequest<LobbyResponse>(BASE_URL + METHOD_LOBBY, OnGamesList, Fail);
        return true;
    }

    /// <summary>
    /// Every 200 rebuilds the ready and unseen lists. The three main lists are cleared, and the
    /// cursor moved, only when the answer says updated.
    /// </summary>
    private void OnGamesList(LobbyResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                readyGameCurrentIndex = -1;
                
                readyGames.Clear();

                unseenGames.Clear();

                if (response.updated)
                {
                    currentGames.Clear();
                    waitingGames.Clear();
                    finishedGames.Clear();

                    m_LobbyUpdated = response.lastupdate;
                }
                foreach (GameReference c in response.games)
                {
                    // currentGames takes states 2 and 3 only on an updated answer. States 0, 1 and
                    // 4 and 5 to 8 are added to waitingGames and finishedGames whether or not
                    // updated is set. State 3 also goes into readyGames and selects index 0.
                    switch (c.state)
                    {
                        case 2:
                            if (response.updated)
                            {
                                currentGames.Add(c);
                            }
                            break;
                        case 3:
                            if (response.updated)
                            {
                                currentGames.Add(c);
                            }

                            readyGames.Add(c);

                            readyGameCurrentIndex = 0;

                            break;
                        case 0:
                        case 1:
                        case 4:
                            waitingGames.Add(c);
                            break;
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            // An unseen finished game is skipped when it is the game now open in a
                            // loaded GameController.
                            if (c.unseen)
                            {
                                if (c.Id != currentID || GameController.Instance == null)
                                {
                                    unseenGames.Add(c);
                                }
                            }
                            finishedGames.Add(c);                        
                            break;
                    }
                }

                // The server's count replaces the local one on each 200 answer.
                TotalCountYourTurnGames = response.countyourturn;

                EventSystem.DispatchEvent("NET_GAMES_UPDATE", response.games);
                EventSystem.DispatchEvent("NET_SERVER_UPDATE", response.updated);
                break;
            // A 304 leaves every list as it is and only reports NET_SERVER_NOTUPDATE.
            case 304:
                EventSystem.DispatchEvent("NET_SERVER_NOTUPDATE");
                break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public int currentID
    {
        get { return currentGameReference.Id;}
    }

    /// <summary>
    /// EnterGame and UpdateGame both post to the challenge path; UpdateGame adds serverData.
    /// </summary>
    private string GAME_URL()
    {
        return m_BaseUrl + METHOD_CHALLENGE; 
    }

    private string MOVE_URL()
    {
        return m_BaseUrl + METHOD_BLITZ_MOVE;
    }

    private string lobbyUrl()
    {
        return m_BaseUrl;
    }

    public GameReference Current
    {
        get { return currentGameReference; }
    }

    public bool EnterGame(GameReference reference)
    {
        // Remembers the reference before sending, because OnCurrentGameResponse reads it.
        m_GameReferenceTemp = reference;

        return EnterGame(GAME_URL(), reference.Id, null);
    }

    public bool EnterGame(GameReference reference, Callback callback)
    {
        m_GameReferenceTemp = reference;

        return EnterGame(GAME_URL(), reference.Id, callback);
    }

    /// <summary>
    /// A new blitz game still in state 0 is opened through the blitz accept path, every other game
    /// through the challenge path. IsEnteringGame stays true until the answer is handled; a failure
    /// goes to OnEnterGameFail with the callback.
    /// </summary>
    private bool EnterGame(string url, int id, Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();

        SetIsEnteringGame(true);
        m_GameRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", id);

        String completeUrl = url;

        if (m_GameReferenceTemp != null)
        {
            if (m_GameReferenceTemp.blitz && m_GameReferenceTemp.isNew && m_GameReferenceTemp.state == 0)
            {
                completeUrl = m_BaseUrl + METHOD_BLITZ_ACCEPT;
            }
        }
        
        request.SendRequest<GameResponse>(completeUrl, OnCurrentGameResponse, (r) => OnEnterGameFail(r, callback));

        return true;
    }

    /// <summary>
    /// On a 200 the answer becomes currentGame, and m_GameReferenceTemp becomes the current
    /// reference, stamped with the user id and taken out of unseenGames.
    /// </summary>
    private void OnCurrentGameResponse(GameResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                // An answer at move 0 does not replace a loaded game already past move 0. It falls
                // through to a cleanup without a message.
                if (currentGame != null && currentGame.move != 0 && response.move == 0)
                {
                    break;
                }

                currentGame = response;

                currentGameReference = m_GameReferenceTemp;

                currentGameReference.lastRequest = PlayerPrefsExt.GetEncryptedInt("userId");
                // The chat names the other player's messages by the opponent's name.
                PlayerPrefsExt.SetString(Constants.GUEST_NICK, NicknamesController.GetOpponentNickname());

                unseenGames.Remove(currentGameReference);

                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_GAME_OPENED");

                SetIsEnteringGame(false);
                return;
            case 304:
                break;
			// An expired game only raises NET_GAME_EXPIRED, and the blocker is cancelled without a
			// message.
			case 406:
				EventSystem.DispatchEvent("NET_GAME_EXPIRED");
			    break;
            case 404:
                EventSystem.DispatchEvent("NET_GAME_OPEN_ERROR", response.exception);
                onError = response.exception;
                EventSystem.DispatchEvent("game_open_error");
                break;
            case 500:
            default:
                EventSystem.DispatchEvent("NET_GAME_OPEN_ERROR", "Network_Challenges_Failed");
                onError = response.exception;
                EventSystem.DispatchEvent("game_open_error");
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
        SetIsEnteringGame(false);
    }

    private void OnEnterInCurrentGame(GameResponse response)
    {
        // A poll result is dropped when no game is loaded, when nothing changed (same serverData
        // and move), or when it is another game's (playerTurn carries the game's id, as in a
        // set-up's LobbyResponse). Only a real change is forwarded as NET_GAME_UPDATE and applied.
        if (currentGame == null || (response.type == 200 && response.serverData == currentGame.serverData && response.move == currentGame.move) || 
            (response.type == 200 && currentGame.playerTurn != response.playerTurn))
        {
            RemoveBlocker(response.request);
            return;
        }

        EventSystem.DispatchEvent("NET_GAME_UPDATE", response);

        OnCurrentGameResponse(response);
    }

    private void OnGameOpen(GameResponse response)
    {
        EventSystem.DispatchEvent("NET_GAME_OPEN", response);
    }

    /// <summary>
    /// Matches on both id and type, so the same id under another game type counts as a different
    /// game.
    /// </summary>
    public bool IsCurrentGame(GameReference gameReference)
    {
        return currentGameReference.Id == gameReference.Id && currentGameReference.type == gameReference.type;
    }

    /// <summary>
    /// Takes the game-request slot without a blocker. OnQuitFromGame stays silent on a 200.
    /// </summary>
    public void QuitFromGame(GameReference gameReference)
    {
        Request request = gameObject.AddComponent<Request>();
        m_GameRequestBlocker = request;

        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", gameReference.Id);

        request.SendRequest<GameResponse>(BASE_URL + "game/quit", OnQuitFromGame, Fail);
    }

    public void OnQuitFromGame(GameResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                return;
            case 304:
                break;
            case 500:
            default:
                EventSystem.DispatchEvent("NET_GAME_OPEN_ERROR", "Network_Challenges_Failed");
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    /// <summary>
    /// Posts the name to the lobby invite path under the game-request slot; a 200 opens the friends
    /// view.
    /// </summary>
    public bool InviteByName(string name)
    {
        Request request = gameObject.AddComponent<Request>();

        OnTryBlock(request, "Network_Search");

        m_GameRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("userName", name);

        request.SendRequest<LobbyResponse>(BASE_URL + "lobby/invite", OnInvite, Fail);
        return true;
    }

    /// <summary>
    /// A 500 dispatches nothing and shows no message.
    /// </summary>
    private void OnInvite(LobbyResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_OPEN_FRIENDS");
                break;
            case 500:
                break;
            default:
                DebugUtils.LogError(response.type);
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public bool CreateGame(int team, List<Card> cards, GameReference reference, PreferencesResponse opponent, OnlineGameMode mode, bool rated, int timeLimit, int variant)
    {
        return CreateGame(team, cards, reference, opponent, mode, rated, timeLimit, variant, true);
    }

    /// <summary>
    /// The cards parameter is a JSON list of each card's SKU with the team's SKU last, so three
    /// cards give four SKUs. Variant 1 builds the map from the team with the deck's id and hashes
    /// the deck in that mode. opponentId and rated go only with an opponent, and blitz=1 only in
    /// Blitz mode.
    /// </summary>
    public bool CreateGame(int team, List<Card> cards, GameReference reference, PreferencesResponse opponent, OnlineGameMode mode, bool rated, int timeLimit, int variant, bool showBlocker)
    {
        TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(team);
        ArrayList skus = new ArrayList();
        foreach (Card card in cards)
        {
            skus.Add(ExtraCardsConfig.Instance.GetSKUByUID(card.GetUID()));
        }
        skus.Add(teamConfig.sku);

        Request request = gameObject.AddComponent<Request>();
        if (showBlocker)
        {
            OnTryBlock(request, "Network_CreateGame");
        }
        m_GameRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("challengeId", reference.Id);
        request.AddParameter("gameType", reference.type);
        request.AddParameter("map", MapHelper.GetMultiMapJson(variant != 1 ? teamConfig : TeamsConfig.Instance.getTeamById(teamConfig.deckId)));
        request.AddParameter("team", team);
        request.AddParameter("cards", skus.toJson());
        request.AddParameter("deckHash", GameController.GetDeckHash(team, cards, variant == 1));
        request.AddParameter("timeLimit", timeLimit);
        request.AddParameter("variant", variant);
        if (opponent != null)
        {
            request.AddParameter("opponentId", opponent.id);
            request.AddParameter("rated", rated);
        }
        if (mode == OnlineGameMode.Blitz)
        {
            request.AddParameter("blitz", 1);
        }
        // The local offset from UTC in whole hours; for example +05:30 sends 5.
        request.AddParameter("timezone", DateTimeOffset.Now.Offset.Hours);
        request.SendRequest<LobbyResponse>(BASE_URL + METHOD_SETUP, OnGameCreated, Fail);
        return true;
    }

    /// <summary>
    /// The 200 answer is copied into a fresh GameReference whose Id is the answer's playerTurn, and
    /// NET_GAME_CREATED carries it.
    /// </summary>
    private void OnGameCreated(LobbyResponse response)
    {
        switch (response.type)
        {
            case 200:
                GameReference reference = new GameReference();
                reference.Id = response.playerTurn;
                reference.OpponentName = response.opponentName;
                reference.state = response.state;
                reference.type = response.gameType;
                reference.OpponentUID = response.opponentId;
                reference.isNew = response.isNew;
                reference.Ts_created = response.created;
                reference.errorCode = response.errorNumber;
                reference.errorMessage = response.exception;
                reference.team = response.team;
                reference.opponentTeam = response.opponentTeam;
                reference.turnTime = response.turnTime;
                reference.blitz = response.blitz;
                // Freeing the game-request slot here lets UpdateGame run again.
                m_GameRequestBlocker = null;
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_GAME_CREATED", reference);
                break;
            case 406:
                // For error number 10369 the message popup is followed by OpenBlitz, which fetches
                // the blitz index.
                if (response.errorNumber == 10369)
                {
                    RemoveBlocker(response.request, response.exception, OpenBlitz, response.errorNumber);
                }
                else
                {
                    RemoveBlocker(response.request, response.exception, response.errorNumber);
                }
                break;
            case 500:
            default:
                DebugUtils.LogError(response.type);
                RemoveBlocker(response.request, response.exception, response.errorNumber);
                break;
        }
    }

    /// <summary>
    /// The cancel answer is a lobby list, so OnGamesList handles it as a lobby refresh.
    /// </summary>
    public bool RejectGame(GameReference reference)
    {
        Request request = gameObject.AddComponent<Request>();

        OnTryBlock(request, "Network_AcceptGame");

        m_LobbyRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("challengeId", reference.Id);
        request.AddParameter("gameType", reference.type);

        request.SendRequest<LobbyResponse>(BASE_URL + METHOD_REJECT, OnGamesList, Fail);
        return true;
    }

    public bool CancelGame(GameReference gameReference)
    {        
        return CancelGame(gameReference, null);
    }

    /// <summary>
    /// Takes the lobby slot, so lobby requests return false until this one is gone.
    /// </summary>
    public bool CancelGame(GameReference gameReference, Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_AcceptGame");
        m_LobbyRequestBlocker = request;

        request.SetMethodPOST();
        
        request.AddParameter("challengeId", gameReference.Id);
        request.SendRequest<CommonResponse>(BASE_URL + METHOD_BLITZ_REJECT, (r) => OnCancelGame(r, callback), Fail);

        return true;
    }

    public void OnLeave(CommonResponse response)
    {
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_GAME_CANCELED");
                break;
            case 500:
            default:
                DebugUtils.LogError(response.type);
                RemoveBlocker(response.request, response.exception, response.errorNumber);
                break;
        }
    }
    
    /// <summary>
    /// Sends no blocker. A 200 raises NET_BLITZ_PING.
    /// </summary>
    public bool CheckBlitzChallengePing(GameReference gameReference)
    {
        Request request = gameObject.AddComponent<Request>();

        request.SetMethodPOST();
        request.AddParameter("challengeId", gameReference.Id);
        request.SendRequest<BlitzPingResponse>(BASE_URL + METHOD_BLITZ_PING, CheckBlitzPingResponse, Fail);

        return true;
    }

    public void CheckBlitzPingResponse(BlitzPingResponse response)
    {
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_BLITZ_PING");
                break;
            case 500:
            default:
                DebugUtils.LogError(response.type);
                RemoveBlocker(response.request, response.exception, response.errorNumber);
                break;
        }
    }
    
    public bool ConfirmBlitzChallenge(GameReference gameReference)
    {
        Request request = gameObject.AddComponent<Request>();

        request.SetMethodPOST();
        request.AddParameter("challengeId", gameReference.Id);
        request.SendRequest<BlitzIndexResponse>(BASE_URL + METHOD_BLITZ_CONFIRM, OnBlitzChallengePing, Fail);

        return true;
    }

    /// <summary>
    /// Turns the confirm answer into lobby events: 200 confirms with the challenge, 304 switches
    /// lobby mode to the challenge's userpref, 206 to 0 and 406 to -1.
    /// </summary>
    public void OnBlitzChallengePing(BlitzIndexResponse response)
    {
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_BLITZ_CONFIRM", response.challenge);
                break;
            case 304:
                EventSystem.DispatchEvent("NET_UPDATE_LOBBY_MODE", response.challenge.userpref);
                break;
            case 206:
                EventSystem.DispatchEvent("NET_UPDATE_LOBBY_MODE", 0);
                break;
			case 406:
				EventSystem.DispatchEvent("NET_UPDATE_LOBBY_MODE", -1);
                break;
            case 500:
            default:
                DebugUtils.LogError(response.type);
                RemoveBlocker(response.request, response.exception, response.errorNumber);
                break;
        }
    }

    /// <summary>
    /// The caller builds the request; this fills in the whole game record from currentGame (deck,
    /// moves, initial server data and code) and posts it to the move path. A won game shows
    /// Common_ActionSend, any other state Common_ActionContinue.
    /// </summary>
    public bool SendMove(Request request)
    {
        if (GameController.Instance.CurrentGameState == GameState.Won)
        {
            OnTryBlock(request, "Common_ActionSend");
        }
        else
        {
            OnTryBlock(request, "Common_ActionContinue");
        }
        
        m_GameRequestBlocker = request;
        request.SetMethodPOST();

        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", currentID);

        request.AddParameter("deck", currentGame.deck);
        request.AddParameter("moves", currentGame.moveData);
        request.AddParameter("initialServerData", currentGame.initialServerData);
        request.AddParameter("code", currentGame.code);

        request.SendRequest<GameResponse>(MOVE_URL(), OnMove, OnMoveFail);
        return true;
    }

    /// <summary>
    /// A 200 ends the game: it drops the game from readyGames, keeps the index on the next ready
    /// game, copies the final server data, win code and move, and refreshes the lobby. A 206
    /// replaces currentGame for a continuing game, and a 406 reopens the game.
    /// </summary>
    private void OnMove(GameResponse response)
    {
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);

                // Example: with ready games [A, B, C] and C at index 2 just played, removal leaves
                // two, the index equals the count and wraps to 0, so A is next. For B at 1, C
                // moves into index 1. A game not in the list gives -1.
                readyGameCurrentIndex = readyGames.IndexOf(currentGameReference);
                readyGames.Remove(currentGameReference);
                
                if (readyGames.Count == 0)
                {
                    readyGameCurrentIndex = -1;
                }

                if (readyGameCurrentIndex == readyGames.Count)
                {
                    readyGameCurrentIndex = 0;
                }
             
                currentGame.serverData = response.serverData;
                currentGame.winCode = response.winCode;
                currentGame.move = response.move;

                IM_Lobby();
                
                EventSystem.DispatchEvent("NET_GAME_END");
                break;
            case 206:
                RemoveBlocker(response.request);
                currentGame = response;
                EventSystem.DispatchEvent("NET_GAME_MOVE");
                break;
            case 406:
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_GAME_MOVE_EXPIRED");
                EnterGame(Current);
                break;
            case 401:
            case 500:
            default:
                RemoveBlocker(response.request, response.exception, response.errorNumber);
                EventSystem.DispatchEvent("NET_GAME_MOVE_FAILED");
                break;
        }
    }

    public bool GetFriends()
    {
        return GetFriends(String.Empty);
    }

    /// <summary>
    /// With a context it skips the connection check but still refuses while a friends request is
    /// pending. The answer goes to FriendsListResponse2, which keeps every entry.
    /// </summary>
    public bool GetFriends(string currentContext)
    {
        if (String.IsNullOrEmpty(currentContext))
        {
            if (!m_isConnected) return false;
            if (m_FriendsRequest) return false;
        }

        if (m_FriendsRequest) return false;
        Request request = gameObject.AddComponent<Request>();

        OnTryBlock(request, currentContext);
        m_FriendsRequest = request;
        request.SetMethodPOST();
        request.AddParameter("updated", m_LastFriendUpdate);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS, FriendsListResponse2, Fail);

        return true;
    }

    /// <summary>
    /// Same path as GetFriends but with userName instead of a cursor, and its own in-flight slot.
    /// </summary>
    public bool SearchFriends(string name)
    {
        if (m_FriendsSearchRequest) return false;

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Search");

        m_FriendsSearchRequest = request;
        request.SetMethodPOST();
        request.AddParameter("userName", name);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS, OnSearchFriends, Fail);
        return true;
    }

    private void OnSearchFriends(PreferencesResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_SEARCH_FRIENDS", response);
                break;
            case 500:
                onError = "Network_Search_Failed";
                break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    /// <summary>
    /// Uses the friend search path; its answer is handled the same way as SearchFriends'.
    /// </summary>
    public bool SearchFriendsByName(string name)
    {
        if (m_FriendsSearchRequest) return false;

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Search");

        m_FriendsSearchRequest = request;
        request.SetMethodPOST();
        request.AddParameter("userName", name);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_SEARCH, OnSearchFriends, Fail);
        return true;
    }

    /// <summary>
    /// Sends the user's id as t to the lobby add-friend path; the answer goes to
    /// OnAddFriendResponse with the user.
    /// </summary>
    public bool AddFriend(PreferencesResponse user)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        request.AddParameter("t", user.id);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_ADD_FRIEND, (r) => OnAddFriendResponse(r, user), Fail);
        return true;
    }

    public bool GetFriendsList(string currentContext)
    {
        return GetFriendsList(currentContext, 0);
    }

    /// <summary>
    /// A userId of 0 leaves t out, as the one-argument overload does.
    /// </summary>
    public bool GetFriendsList(string currentContext, int userId)
    {
        if (String.IsNullOrEmpty(currentContext))
        {
            if (!m_isConnected) return false;
            if (m_FriendsRequest) return false;
        }

        if (m_FriendsRequest) return false;
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, currentContext);
        m_FriendsRequest = request;
        request.SetMethodPOST();
        request.AddParameter("updated", m_LastFriendUpdate);
        if (userId != 0)
        {
            request.AddParameter("t", userId);
        }
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_LIST, FriendsListResponse, Fail);
        return true;
    }

    public bool AddFriend(int friendId)
    {
        return AddFriend(friendId, null);
    }

    /// <summary>
    /// Sends the friend's id as t to the friend add path, and hands the answer and callback to
    /// OnFriendAddResponse.
    /// </summary>
    public bool AddFriend(int friendId, Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        request.AddParameter("t", friendId);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_ADD, (r) => OnFriendAddResponse(r, callback), Fail);
        return true;
    }

    public bool AcceptFriend(int friendId)
    {
        return AcceptFriend(friendId, null);
    }

    public bool AcceptFriend(int friendId, Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        request.AddParameter("t", friendId);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_ACCEPT, (r) => OnFriendAcceptResponse(r, callback), Fail);
        return true;
    }

    public bool DeclineFriend(int friendId)
    {
        return DeclineFriend(friendId, null);
    }

    /// <summary>
    /// The callback runs only after a 200, once OnDeclineFriend has cleared the cached
    /// friendRequests and rebuilt the lists.
    /// </summary>
    public bool DeclineFriend(int friendId, Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        request.AddParameter("t", friendId);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_DECLINE, (r) =>
        {
            OnDeclineFriend(r);
            if (r.type == 200)
            {
                callback.Invoke();
            }
        }, Fail);
        return true;
    }

    /// <summary>
    /// Unlike the other logins, it neither kills a pending connect nor takes
    /// m_PreferencesRequestBlocker.
    /// </summary>
    public void KongregateLogin(string userId, string name)
    {
        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        request.AddParameter("userId", userId);
        request.AddParameter("name", name);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_KONGREGATE, Authenticate, Fail);
    }

    /// <summary>
    /// Rebuilds both lists from the full answer; an entry with friendStatus 1 and state 2 lands in
    /// both. A 200 also asks for pending counts through UpdatePending.
    /// </summary>
    private void FriendsListResponse(PreferencesResponse response)
    {
        String onError = String.Empty;

        switch (response.type)
        {
            case 200:
                m_LastFriendUpdate = response.lastupdate;
                currentFriends.Clear();
                currentFriendsRequsted.Clear();
                
                foreach (PreferencesResponse r in response.friends)
                {
                    if (r.friendStatus == 1)
                        currentFriends.Add(r);
                    if (r.state == 2)
                        currentFriendsRequsted.Add(r);
                }
                EventSystem.DispatchEvent("NET_FRIENDS", response.friends);
                UpdatePending();
                break;
            case 304:
                EventSystem.DispatchEvent("Network_Frends_LastRequest");
                break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

	/// <summary>
	/// Unlike FriendsListResponse, it keeps every entry as a friend, leaves the requested list
	/// alone and skips UpdatePending.
	/// </summary>
	private void FriendsListResponse2(PreferencesResponse response)
	{
		String onError = String.Empty;
		
		switch (response.type)
		{
			case 200:
				m_LastFriendUpdate = response.lastupdate;
				currentFriends.Clear();
				
				foreach (PreferencesResponse r in response.friends)
				{
					currentFriends.Add(r);
				}

				EventSystem.DispatchEvent("NET_FRIENDS", response.friends);
				break;
			case 304:
                EventSystem.DispatchEvent("Network_Frends_LastRequest");
				break;
			default:
				onError = response.exception;
				break;
		}

		RemoveBlocker(response.request, onError, response.errorNumber);
	}

	/// <summary>
	/// The removal answer is a friends list, so FriendsListResponse2 rebuilds currentFriends from
	/// it.
	/// </summary>
	public bool RemoveFriend(int friendId)
	{
		Request request = gameObject.AddComponent<Request>();
		OnTryBlock(request, "Network_RemoveFriend");
		request.SetMethodPOST();
		request.AddParameter("t", friendId);
		request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_DELETE_FRIEND, FriendsListResponse2, Fail);
		return true;
	}

    /// <summary>
    /// Unseen finished games win over ready games. With none, the ready game at
    /// readyGameCurrentIndex is returned, or null when the index is -1 or the list is empty.
    /// </summary>
    public GameReference GetUnseenGame()
    {
        if (unseenGames.size > 0)
        {
            return unseenGames[0];
        }
        if (readyGameCurrentIndex > -1)
        {
            if (readyGames != null && readyGames.Count > 0)
            {
                return readyGames[readyGameCurrentIndex];
            }
        }
        return null;
    }

    public void UpdateGame()
    {
        UpdateGame(false);
    }

    /// <summary>
    /// Polls the open game with its serverData and needs currentGame to be set. It is skipped while
    /// a login/preferences or game request is pending. The answer goes through
    /// OnEnterInCurrentGame.
    /// </summary>
    public void UpdateGame(bool showBlocker)
    {
        if (m_PreferencesRequestBlocker || m_GameRequestBlocker)
        {
            return;
        }

        Request request = gameObject.AddComponent<Request>();
        if (showBlocker)
        {
            OnTryBlock(request, "Network_Game_Update");
        }

        m_GameRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", currentID);
        request.AddParameter("serverData", currentGame.serverData);
        request.SendRequest<GameResponse>(GAME_URL(), OnEnterInCurrentGame, (r) => OnUpdateGameFail(r, showBlocker));
    }

    /// <summary>
    /// Takes the game-request slot. The answer goes to OnGameOpen, which only forwards it as
    /// NET_GAME_OPEN.
    /// </summary>
    public void ReplayGame(Callback callback)
    {
        Request request = gameObject.AddComponent<Request>();
        m_GameRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", currentID);
        request.AddParameter("serverData", currentGame.serverData);
        request.SendRequest<GameResponse>(BASE_URL + "game/replay", OnGameOpen, (r) => OnReplayGameFail(r, callback));
    }

    /// <summary>
    /// Adds NET_GAME_MOVE_FAILED after the shared failure handling.
    /// </summary>
    private void OnMoveFail(Request request)
    {
        Fail(request);
        EventSystem.DispatchEvent("NET_GAME_MOVE_FAILED");
    }

    /// <summary>
    /// Pushes the locally stored coins, gems, tickets, collection and preferences to the server;
    /// only a 200 clears the dirty flag. It is skipped while disconnected, and it takes the
    /// preferences slot without checking whether that slot is busy.
    /// </summary>
    public void UpdateProfile()
    {
        if (!m_isConnected) return;

        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("gems", PlayerPrefsExt.GetEncryptedInt("userGems"));
        request.AddParameter("tickets", PlayerPrefsExt.GetEncryptedInt("userTickets"));
        request.AddParameter("coins", PlayerPrefsExt.GetEncryptedInt("userCoins"));
        request.AddParameter("collection", PlayerPrefsExt.GetEncryptedString("userCollection"));
        request.AddParameter("preferences", PlayerPrefsExt.GetEncryptedString("preferencesv3"));
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_UPDATE, OnUpdateProfile, Fail);
    }

    private void OnUpdateProfile(PreferencesResponse response)
    {
        switch (response.type)
        {
            case 200:
                IsProfileDirty = false;
                SaveUserPreferences(response);
                EventSystem.DispatchEvent("IM_CONTROLS", response.messageCount, true);
                break;
            case 401:
            case 418:
                break;
            case 500:
            default:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// The 30-second poll; while the web socket is up it sends nothing.
    /// </summary>
    private void IM_Preferences()
    {
        if (IsWSAvailable)
        {
            return;
        }

        UpdatePreferences();
    }

    public void GetUserInfo(int userId)
    {
        GetUserInfo(userId, true);
    }

    /// <summary>
    /// With showMessage false no blocker is set; the answer reaches listeners as NET_USER_INFO.
    /// </summary>
    public bool GetUserInfo(int userId, bool showMessage)
    {
        Request request = gameObject.AddComponent<Request>();
        if (showMessage)
        {
            OnTryBlock(request, "Network_Scoreboard_Update");
        }
        request.SetMethodPOST();
        request.AddParameter("uid", userId);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_USER_INFO, OnUserInfo, Fail);
        return true;
    }

    private void OnUserInfo(PreferencesResponse response)
    {
        // The blocker is cancelled first, whatever the answer.
        RemoveBlocker(response.request);
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_USER_INFO", response);
                break;
            case 304:
            case 401:
            case 418:
                break;
            case 500:
            default:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// The first fetch after start sends no cursor, because m_InitedLastFriendUpdate starts at 0.
    /// </summary>
    public bool UpdatePreferences()
    {
        if (!m_isConnected) return false;
        if (m_PreferencesRequestBlocker) return false;

        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        if (m_InitedLastFriendUpdate > 0)
        {
            request.AddParameter("updated", m_InitedLastFriendUpdate);
        }
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_PREFERENCES, OnPreferences, Fail);
        return true;
    }

    private void OnPreferences(PreferencesResponse response)
    {
        OnPreferences(response, false);
    }

    /// <summary>
    /// A 200 merges server and local progress and saves the account record; a 304 only refreshes
    /// honor and money.
    /// </summary>
    private void OnPreferences(PreferencesResponse response, bool showMessage)
    {
        switch (response.type)
        {
            case 200:
                // While profileDirty holds a stamp, the server's coins, gems, tickets and
                // technology are skipped, so local values not yet pushed by UpdateProfile stay.
                // The account record below is still saved.
                if (PlayerPrefsExt.GetEncryptedString("profileDirty") != String.Empty)
                {

                }
                else
                {
                    PlayerPrefsExt.SetEncryptedInt("userCoins", response.coins);
                    PlayerPrefsExt.SetEncryptedInt("userGems", response.gems);
                    PlayerPrefsExt.SetEncryptedInt("userTickets", response.tickets);

                    String str = PlayerPrefsExt.GetEncryptedString("preferencesv3");

                    Dictionary<String, String> loyaltyTechProducts = new Dictionary<String, String>();
                    if (!String.IsNullOrEmpty(str))
                    {
                        try
                        {
                            // The local value is a JSON object of string keys to string values.
                            // When first is 2 and the cards_alt2 trophy is not earned, the pending
                            // achievement increments are sent.
                            loyaltyTechProducts = (str.hashtableFromJson()).HashtableToDictionary<string,string>();
                            if (loyaltyTechProducts.ContainsKey("first") && loyaltyTechProducts["first"] == "2" && !UserController.Instance.IsTrophyEarned("cards_alt2"))
                            {
                                AchievementsController.Instance.succesTutorials = 1;
                                ChallengesConfigCacheManager.Instance.SendAchievementIncrements();
                            }
                        }
                        catch
                        {
                            // A local value that is not an object is read as a plain id list, and
                            // a non-empty one is deleted from prefs.
                            List<int> oldIds = str.arrayListFromJson().asList<int>();

                            if (oldIds != null && oldIds.Count > 0)
                            {
                                DebugUtils.LogError("User_Profile_Clear");
                                PlayerPrefsExt.DeleteEncryptedKey("preferencesv3");
                                PlayerPrefsExt.Save();
                            }
                        }
                    }

                    Dictionary<String, String> dictionary = new Dictionary<String, String>();
                    if (!String.IsNullOrEmpty(response.technology))
                    {
                        try
                        {
                            dictionary = (response.technology.hashtableFromJson()).HashtableToDictionary<string,string>();
                        }
                        catch
                        {
                            // A technology value that is a plain id list becomes an object with
                            // "2" for each id; for example [3, 9] becomes {"3":"2","9":"2"}.
                            List<int> oldIds = response.technology.arrayListFromJson().asList<int>();

                            foreach (var oldId in oldIds)
                            {
                                dictionary[oldId.ToString()] = "2";
                            }
                        }
                    }

                    // Merges the server's technology into the local preferences under the
                    // preferencesv3 key, and may set m_NeedUpdate.
                    LoyaltyTech(loyaltyTechProducts, dictionary, "preferencesv3");
                 
                    if (TutorialsConfigCacheManager.Instance != null)
                    {
                        TutorialsConfigCacheManager.Instance.LoadCompletedTutorials();
                    }

                    if (ChallengesConfigCacheManager.Instance != null)
                    {
                        ChallengesConfigCacheManager.Instance.LoadTutorialStars();
                    }
                }
                // Only a plain poll (showMessage false) raises onPlayerRegistrated. It must compare
                // against the stored userType before SaveUserPreferences overwrites it a few lines
                // below.
                if (!showMessage)
                {
                    int userType = PlayerPrefsExt.GetEncryptedInt("userType");
                    int userTypeResponse = response.userType;
                    if (userTypeResponse > userType)
                    {
                        EventSystem.DispatchEvent("onPlayerRegistrated", userTypeResponse);
                    }
                }

                SaveUserPreferences(response);
                // lastupdate becomes the cursor that UpdatePreferences sends next time.
                m_InitedLastFriendUpdate = response.lastupdate;
                EventSystem.DispatchEvent("IM_CONTROLS", response.messageCount, true);
                EventSystem.DispatchEvent("Network_Profile_Updated");
                // Set during the merge above when local progress was ahead, so the merged values
                // are pushed back to the server.
                if (m_NeedUpdate)
                {
                    UpdateProfile();
                    m_NeedUpdate = false;
                }

                break;
            case 304:
                // A missing money key reads as the answer's own value, so only a stored amount
                // that differs counts. A change in honor clears the cached scoreboard requests and
                // ranks for every scoreboard type.
                if (PlayerPrefsExt.GetEncryptedInt("honor") != response.honor || PlayerPrefsExt.GetEncryptedInt("money", response.money) != response.money)
                {
                    bool honorChanged = PlayerPrefsExt.GetEncryptedInt("honor") != response.honor;
                    PlayerPrefsExt.SetEncryptedInt("honor", response.honor);
                    PlayerPrefsExt.SetEncryptedInt("money", response.money);
                    if (honorChanged)
                    {
                        foreach (var oldScoreboardType in Enum.GetNames(typeof(ScoreboardType)))
                        {
                            PlayerPrefsExt.DeleteEncryptedKey("lastScoreboardRequest_" + oldScoreboardType);
                            PlayerPrefsExt.DeleteEncryptedKey("scoreboardRank_" + oldScoreboardType);
                        }
                    }
                    PlayerPrefsExt.Save();
                    EventSystem.DispatchEvent("NET_CURRENCY_UPDATE");
                }
                break;
            case 401:
            case 418:
                break;
            case 500:
            default:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// Writes the account record from a preferences answer and saves once at the end. Coins, gems
    /// and tickets are not part of it.
    /// </summary>
    private void SaveUserPreferences(PreferencesResponse pResponse)
    {
        PlayerPrefsExt.SetEncryptedInt("money", pResponse.money);
        PlayerPrefsExt.SetEncryptedInt("wins", pResponse.wins);
        PlayerPrefsExt.SetEncryptedInt("losses", pResponse.losses);
        PlayerPrefsExt.SetEncryptedInt("userLevel", pResponse.level);
        PlayerPrefsExt.SetEncryptedInt("userType", pResponse.userType);
        PlayerPrefsExt.SetEncryptedInt("firstMatchWon", pResponse.firstmatchwon);
        PlayerPrefsExt.SetEncryptedInt("firstFriendAdded", pResponse.firstfriendadded);
        PlayerPrefsExt.SetEncryptedInt("VideoTutorial", pResponse.videotutorial);
        PlayerPrefsExt.SetEncryptedInt("honor", pResponse.honor);
        PlayerPrefsExt.SetEncryptedInt("rating", pResponse.rating);
        PlayerPrefsExt.SetEncryptedInt("gamesPlayed", pResponse.gamesplayed);
        PlayerPrefsExt.SetEncryptedInt("lastBlitzPing", pResponse.lastblitzping);
        PlayerPrefsExt.SetEncryptedInt("rank", pResponse.rank);
        PlayerPrefsExt.SetInt(Consts.UserData.twoWinsPoints, pResponse.twoWinsPoints);
        PlayerPrefsExt.SetInt(Consts.UserData.pointsPrevLevel, pResponse.pointsPrevLevel);
        PlayerPrefsExt.SetInt(Consts.UserData.pointsNextLevel, pResponse.pointsNextLevel);
        PlayerPrefsExt.SetInt(Consts.UserData.skillRatingLevel, pResponse.skillRatingLevel);
        PlayerPrefsExt.Save();
    }

    /// <summary>
    /// Merges two id lists by set union into the prefs key. A null server list stores the local ids
    /// and marks the profile dirty. Otherwise the key is written, and the profile marked dirty,
    /// when the union differs from the local list. Example: local [1, 2] and server [2, 5] store
    /// [1, 2, 5].
    /// </summary>
    public void LoyaltyTech(List<int> oldIds, List<int> ids, string key)
    {
        if (ids == null && oldIds != null)
        {
            ids = new List<int>();

            List<int> mergedIds = oldIds.Union(ids).ToList();

            PlayerPrefsExt.SetEncryptedString(key, MiniJSON.jsonEncode(mergedIds));
            PlayerPrefsExt.Save();
            IsProfileDirty = true;
        }
        else
        {
            if (ids == null)
            {
                ids = new List<int>();
            }

            if (oldIds == null)
            {
                oldIds = new List<int>();
            }

            List<int> mergedIds = oldIds.Union(ids).ToList();

            if (mergedIds.Count != oldIds.Count || mergedIds.Except(oldIds).Any())
            {
                PlayerPrefsExt.SetEncryptedString(key, MiniJSON.jsonEncode(mergedIds));
                PlayerPrefsExt.Save();
                IsProfileDirty = true;
            }
        }
    }

    /// <summary>
    /// Merges per key into the server's dictionary, which is changed in place, keeping the larger
    /// integer value. Values must be integer strings, since Convert.ToInt32 throws on anything
    /// else.
    /// </summary>
    public void LoyaltyTech(Dictionary<string, string> oldIds, Dictionary<string, string> ids, string key)
    {
        // With no server copy, the local dictionary is saved as it is and the profile marked
        // dirty.
        if (ids == null && oldIds != null)
        {
            ids = new Dictionary<string, string>();

            Dictionary<String, String> mergedIds = ids;
            foreach (String oldId in oldIds.Keys)
            {
                mergedIds[oldId] = oldIds[oldId];
            }

            PlayerPrefsExt.SetEncryptedString(key, MiniJSON.jsonEncode(mergedIds));
            PlayerPrefsExt.Save();
            IsProfileDirty = true;
        }
        else
        {
            if (ids == null)
            {
                ids = new Dictionary<string, string>();
            }

            if (oldIds == null)
            {
                oldIds = new Dictionary<string, string>();
            }

            Dictionary<String, String> mergedIds = ids;
            foreach (String oldId in oldIds.Keys)
            {
                // Example: local {5: 2} and server {5: 1, 7: 2}. Key 5 is higher locally, so
                // m_NeedUpdate is set, and the merge gives {5: 2, 7: 2}; two entries against one
                // local entry make it save and mark the profile dirty.
                if (!mergedIds.ContainsKey(oldId) || (mergedIds.ContainsKey(oldId) && Convert.ToInt32(mergedIds[oldId]) < Convert.ToInt32(oldIds[oldId])))
                {
                    m_NeedUpdate = true;
                }

                if (mergedIds.ContainsKey(oldId))
                {
                    mergedIds[oldId] = Mathf.Max(Convert.ToInt32(oldIds[oldId]), Convert.ToInt32(mergedIds[oldId])).ToString();
                }
                else
                {
                    mergedIds[oldId] = oldIds[oldId];
                }
            }

            // Pairs are compared by key and value, so a merged value that differs from the local
            // one also counts as a change.
            if (mergedIds.Count != oldIds.Count || mergedIds.Except(oldIds).Any())
            {
                PlayerPrefsExt.SetEncryptedString(key, MiniJSON.jsonEncode(mergedIds));
                PlayerPrefsExt.Save();
                IsProfileDirty = true;
            }
        }
    }

    /// <summary>
    /// Opens the Android Facebook SSO login asking for e-mail and public profile; this method only
    /// starts it.
    /// </summary>
    public void FacebookLogin()
    {
	    FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
        FacebookAndroid.loginWithReadPermissions(new string[] { "email", "public_profile" });
    }

    /// <summary>
    /// Players already signed in link Facebook through the merge path and Merge; others sign in
    /// through the Facebook path and Authenticate. It is skipped while disconnected or during
    /// another login or preferences request.
    /// </summary>
    public void FacebookApiMe(String facebookId, String name, String accessToken)
    {
        if (!m_isConnected) return;
        if (m_PreferencesRequestBlocker) return;

        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }
        Request request = gameObject.AddComponent<Request>();
        m_PreferencesRequestBlocker = request;
        OnTryBlock(request, "User_ActionLogin");
        request.SetMethodPOST();
        request.AddParameter("facebookId", facebookId);
        request.AddParameter("name", name);
        request.AddParameter("accessToken", accessToken);

        if (m_isAuthenticated)
        {
            request.SendRequest<AuthResponse>(BASE_URL + METHOD_MERGE, Merge, Fail);
        }
        else
        {
            request.SendRequest<AuthResponse>(BASE_URL + METHOD_FACEBOOK, Authenticate, Fail);
        }
    }

    /// <summary>
    /// A 200 with v and user_created false sends v.merge's e-mail to the merge form. Otherwise the
    /// Facebook id and level are saved and facebookForbidden is cleared.
    /// </summary>
    private void Merge(AuthResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);
                if (response.v != null && !((bool)response.v["user_created"]))
                {
                    String merge_email = ((Hashtable)response.v["merge"])["email"].ToString();
                    DebugUtils.LogWarning("User_Merge_Failed");
                    this.MergeEmail = merge_email;
                    MergeForm.OnFacebookMerge();
                }
                else
                {
                    PlayerPrefsExt.SetEncryptedString("facebookId", response.facebookId.ToString());
                    PlayerPrefsExt.SetEncryptedInt("userLevel", response.level);
                    PlayerPrefsExt.DeleteEncryptedKey("facebookForbidden");
                    EventSystem.DispatchEvent("User_Merge_Success");
                }
                break;
            case 409:
                // Only error 10175 shows a message and raises the failure event here.
                if (response.errorNumber == 10175)
                {
                    onError = response.exception;
                    RemoveBlocker(response.request, onError, response.errorNumber);
                    EventSystem.DispatchEvent("User_Facebook_Failed");
                }
                break;
            default:
                onError = response.exception;
                RemoveBlocker(response.request, onError);
                DebugUtils.LogError(response);
                EventSystem.DispatchEvent("User_Facebook_Failed");
                break;
        }
    }

    /// <summary>
    /// At app start it shows the User_ActionSteam blocker; later calls pass an empty context and
    /// run without one. The answer goes to Authenticate.
    /// </summary>
    public bool SteamLogin(bool appStart)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, !appStart ? String.Empty : "User_ActionSteam");
        m_PreferencesRequestBlocker = request;
        
        request.SetMethodPOST();
        request.AddParameter("appStart", appStart);
        request.SendRequest<AuthResponse>(BASE_URL + METHOD_LOGIN_STEAM, Authenticate, Fail);
        
        return true;
    }

    /// <summary>
    /// Uses the caller's request with whatever blocker message it already carries, and adds the
    /// current game's id and the user id.
    /// </summary>
    public void IM_Index(Request request)
    {
        OnTryBlock(request);
        request.SetMethodPOST();
        request.AddParameter("challengeId", currentID);
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));

        request.SendRequest<IndexResponse>(lobbyUrl() + METHOD_INDEX, OnIndex, IndexFail);
    }

    private void OnIndex(IndexResponse response)
    {
        RemoveBlocker(response.request);
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_MESSAGE", response);
                EventSystem.DispatchEvent("NET_INDEX", response);
                break;
            case 500:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// Sends the caller's prepared request with the current game's id; its failure also raises
    /// NET_MESSAGE_FAILED.
    /// </summary>
    public void IM_Send(Request request)
    {
        OnTryBlock(request);
        request.SetMethodPOST();
        request.AddParameter("challengeId", currentID);

        request.SendRequest<IndexResponse>(lobbyUrl() + METHOD_SEND, OnSend, MessageFail);
    }

    private void OnSend(IndexResponse response)
    {
        RemoveBlocker(response.request);
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_MESSAGE", response);
                // The answer carries the messages newer than the reader's time, the sent one too.
                EventSystem.DispatchEvent("NET_INDEX", response);
                break;
            case 500:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// Sends without a blocker. The answer reaches listeners as NET_PING.
    /// </summary>
    public void IM_Ping()
    {
        Request request = CreateRequest();
        request.SetMethodPOST();
        request.AddParameter("challengeId", currentID);
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));

        request.SendRequest<PingResponse>(lobbyUrl() + METHOD_PING, OnPing, Fail);
    }

    private void OnPing(PingResponse response)
    {
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_PING", response);
                break;
            case 500:
                DebugUtils.LogError(response);
                break;
        }
    }

    /// <summary>
    /// Kills any earlier scoreboard request so only the newest one answers. The type picks the path
    /// and travels with the answer in NET_SCOREBOARD.
    /// </summary>
    public void IM_Scoreboard(Request request, ScoreboardType type)
    {
        OnTryBlock(request, "Network_Scoreboard_Update");
        if (m_ScoreboardRequest) m_ScoreboardRequest.kill();
        m_ScoreboardRequest = request;
        request.SetMethodPOST();
        if (type == ScoreboardType.General)
        {
            request.SendRequest<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD, (s) => OnScoreboard(s, type), Fail);
        } else if (type == ScoreboardType.Friends)
        {
            request.SendRequest<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD_FRIENDS, (s) => OnScoreboard(s, type), Fail);
        } else if (type == ScoreboardType.Weekly)
        {
            request.SendRequest<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD_WEEKLY, (s) => OnScoreboard(s, type), Fail);
        }
        
    }

    private void OnScoreboard(ScoreboardResponse response, ScoreboardType type)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                currentScoreboard = response;
                
				EventSystem.DispatchEvent("NET_SCOREBOARD", response, type);
                break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public void UpdateRanks()
    {
        UpdateRanks(0);
    }

    /// <summary>
    /// loadType goes out as updated, and any earlier ranks request is killed first. No blocker
    /// message is set.
    /// </summary>
    public void UpdateRanks(int loadType)
    {
        Request request = CreateRequest();
		request.AddParameter("updated", loadType);
        if (m_RanksRequest) m_RanksRequest.kill();
        m_RanksRequest = request;
        request.SetMethodPOST();
        request.SendRequest<RanksResponse>(BASE_URL + METHOD_RANKS, OnRanks, Fail);
    }

    private void OnRanks(RanksResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                currentRanks = response;
                EventSystem.DispatchEvent("NET_RANKS", response.rank);
                break;
			case 304:
				break;
            default:
                onError = response.exception;
                break;
        }

        RemoveBlocker(response.request, onError, response.errorNumber);
    }

	public void GetTrophyList()
	{
		GetTrophyList(string.Empty);
	}

	/// <summary>
	/// The context becomes the blocker message; an empty one loads without a popup.
	/// </summary>
	public void GetTrophyList(string currentContext)
	{
		Request request = CreateRequest();
        
		OnTryBlock(request, currentContext);
		
		request.SetMethodPOST();
		request.SendRequest<TrophiesResponse>(BASE_URL + METHOD_TROPHIES, OnTrophies, Fail);
	}

	private void OnTrophies(TrophiesResponse response)
	{
		String onError = String.Empty;
		switch (response.type)
		{
			case 200:
				EventSystem.DispatchEvent("NET_TROPHIES", response);
				break;
			default:
				onError = response.exception;
				break;
		}

		RemoveBlocker(response.request, onError, response.errorNumber);
	}

	public void GetDailyQuests(int selType, string currentContext, Callback callback)
	{
		GetDailyQuests (selType, currentContext, callback, false);
	}

	/// <summary>
	/// affectMinigame picks the answer event, NET_UPDATE_DQC instead of NET_DAILYQUESTS. The
	/// callback runs only when the request fails, before Fail. Both handlers treat a 304 like a
	/// 200.
	/// </summary>
	public void GetDailyQuests(int selType, string currentContext, Callback callback, bool affectMinigame)
	{
		Request request = CreateRequest();

		request.AddParameter ("updated", selType);
        
		OnTryBlock(request, currentContext);

		request.SetMethodPOST();

		if (affectMinigame) {
			request.SendRequest<DailyQuestsResponse> (
			BASE_URL + METHOD_DEALYQUESTS, OnDailyQuestsT, (r) => {
					if (callback != null) {
						callback.Invoke ();
					}
					Fail(r);
				});
		} else {
			request.SendRequest<DailyQuestsResponse> (
				BASE_URL + METHOD_DEALYQUESTS, OnDailyQuests, (r) => {
					if (callback != null) {
						callback.Invoke ();
					}
					Fail(r);
				});
		}
	}

	private void OnDailyQuests(DailyQuestsResponse response)
	{
		String onError = String.Empty;
		switch (response.type)
		{
			case 200:
			case 304:
				EventSystem.DispatchEvent("NET_DAILYQUESTS", response);
				break;
			default:
				onError = response.exception;
				break;
		}

		RemoveBlocker(response.request, onError, response.errorNumber);
	}

	private void OnDailyQuestsT(DailyQuestsResponse response)
	{
		String onError = String.Empty;
		switch (response.type)
		{
		case 200:
		case 304:
			EventSystem.DispatchEvent("NET_UPDATE_DQC", response);
			break;
		default:
			onError = response.exception;
			break;
		}

		RemoveBlocker(response.request, onError, response.errorNumber);
	}

    /// <summary>
    /// On resume from pause: in the main menu with Lobby on top, the lobby refreshes with a
    /// blocker. During active play, a lobby refresh with all=true runs plus a game poll at move 0.
    /// A loaded game that is not in play only polls, at move 0.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (SceneLoader.IsMainMenuLoaded() && GlobalController.Instance.viewPath.Count > 0
                && GlobalController.Instance.viewPath.Peek().type == ViewType.Lobby)
            {
                IM_Lobby("Network_Lobby_Update");
            }
            else if (SceneLoader.IsGameLoaded() && GameController.Instance != null && GameController.IsGame() && GameController.Instance.IsGamePlay())
            {
                IM_Lobby(true);
                if (currentGame != null && currentGame.move == 0)
                {
                    UpdateGame();
                }
            }
            else if (SceneLoader.IsGameLoaded() && GameController.Instance != null && GameController.IsGame() && currentGame != null && currentGame.move == 0)
            {
                UpdateGame();
            }
        }
    }

	/// <summary>
	/// Sends without a blocker. Only a 200 is acted on, raising NET_NEWS.
	/// </summary>
	public void IM_News()
	{
		Request request = gameObject.AddComponent<Request>();
		request.SetMethodPOST();
		request.SendRequest<NewsResponse>(BASE_URL + "news", OnNews, Fail);
	}

	public void OnNews(NewsResponse response)
	{
		switch (response.type)
		{
			case 200:
				EventSystem.DispatchEvent("NET_NEWS", response);
				break;
			case 304:
				break;
			case 401:
				break;
			case 418:
				break;
			case 500:
				break;
		}
	}

    public void IM_Notifications()
    {
        Request request = CreateRequest();
        request.SetMethodPOST();
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_NOTIFICATIONS, OnNotifications, Fail);
    }

    private void OnNotifications(PreferencesResponse response)
    {
    }

    /// <summary>
    /// Does nothing while unauthenticated. It asks with challengeId 0 and forwards a 200 as
    /// NET_LAST_GAME.
    /// </summary>
    public void RequestLastGame(Request request)
    {
        if (!IsAuthenticated) return;

        request.SetMethodPOST();
        request.AddParameter("challengeId", 0);
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.SendRequest<GameResponse>(BASE_URL + "game/last", OnLastGame, Fail);
    }

    private void OnLastGame(GameResponse response)
    {
        switch (response.type)
        {
            case 200:
                EventSystem.DispatchEvent("NET_LAST_GAME", response);
                break;
            case 500:
				DebugUtils.LogError(response.type);
				break;
        }
    }

    /// <summary>
    /// spin 1 fetches the wheel's data for NET_WHEEL without a blocker; SM_RequestWheelFortune
    /// sends spin 0.
    /// </summary>
    public void GetWheelData()
    {
        Request request = CreateRequest();
        request.AddParameter("spin", 1);
        request.SetMethodPOST();
        request.SendRequest<WheelResponse>(BASE_URL + "wheel", OnWheelInfo, Fail);
    }

    public void SM_RequestWheelFortune()
    {
        Request request = CreateRequest();
        request.AddParameter("spin", 0);
        request.SetMethodPOST();
        // The message is set on the request directly rather than through OnTryBlock, so
        // m_CommonRequest is left as it is.
        request.blockerMessage = "Network_Wheel";
        request.SendRequest<WheelResponse>(BASE_URL + "wheel", OnWheelSpin, Fail);
    }

    private void OnWheelInfo(WheelResponse response)
    {
        EventSystem.DispatchEvent("NET_WHEEL", response);
    }

    private void OnWheelSpin(WheelResponse response)
    {
        RemoveBlocker(response.request);
        EventSystem.DispatchEvent("WheelFortuneReceived", response);
    }

    /// <summary>
    /// One craft at a time: returns false while a craft is pending.
    /// </summary>
    public bool CraftCards(ArrayList cards)
    {
        if (m_CraftRequest) return false;

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Craft");

        m_CraftRequest = request;
        request.SetMethodPOST();
        request.AddParameter("cards", cards.toJson());
        request.SendRequest<CraftResponse>(BASE_URL + METHOD_CRAFT_CARD, OnCraft, Fail);
        return true;
    }

    /// <summary>
    /// A 200 counts only when ExtraCardsConfig knows the returned SKU; otherwise
    /// Network_Craft_Failed is shown. Only a 500 passes errorNumber on.
    /// </summary>
    private void OnCraft(CraftResponse response)
    {
        String onError = String.Empty;
        switch (response.type)
        {
            case 200:
                if (ExtraCardsConfig.Instance.GetConfigBySKU(response.sku) != null)
                {
                    RemoveBlocker(response.request);
                    ShopController.Instance.OnCraft(response);
                    // CraftCardsForm plays the crafting of the card the answer names.
                    EventSystem.DispatchEvent("Craft Response", response);
                }
                else
                {
                    onError = "Network_Craft_Failed";
                    RemoveBlocker(response.request, onError);
                }
                break;
            case 500:
                onError = response.exception;
                RemoveBlocker(response.request, onError, response.errorNumber);
                break;
            default:
                onError = response.exception;
                RemoveBlocker(response.request, onError);
                break;
        }
    }

    public bool GetBlitzIndex()
    {
        if (m_BlitzIndexRequest) return false;

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "Network_Scoreboard_Update");
        m_BlitzIndexRequest = request;
        request.SetMethodPOST();
        request.SendRequest<BlitzIndexResponse>(BASE_URL + METHOD_BLITZ, OnBlitzIndex, Fail);
        return true;
    }

    /// <summary>
    /// A 200 reports the challenge as NET_BLITZ_MESSAGE, and a 304 as NET_BLITZ_UNAVAILABLE.
    /// </summary>
    private void OnBlitzIndex(BlitzIndexResponse response)
    {
        String onError = String.Empty;

        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request, onError);
                EventSystem.DispatchEvent("NET_BLITZ_MESSAGE", response.challenge);
                break;
            case 304:
                RemoveBlocker(response.request, onError);
                EventSystem.DispatchEvent("NET_BLITZ_UNAVAILABLE", response.challenge);
                break;
            default:
                onError = response.exception;
                RemoveBlocker(response.request, onError, response.errorNumber);
                break;
        }
    }

    /// <summary>
    /// Sends without a blocker, using the user id and the given game's id.
    /// </summary>
    public void CleanupUnseen(int gameId)
    {
        Request request = gameObject.AddComponent<Request>();
        request.SetMethodPOST();
        request.AddParameter("t", PlayerPrefsExt.GetEncryptedInt("userId"));
        request.AddParameter("challengeId", gameId);
        request.SendRequest<CommonResponse>(m_BaseUrl + METHOD_CLEANUP_UNSEEN, OnCleanupUnseen, Fail);
    }

    private void OnCleanupUnseen(CommonResponse response)
    {
        String onError = String.Empty;
        if (response.type == 200)
        {
            RemoveBlocker(response.request, onError);
            return;
        }

        onError = response.exception;
        RemoveBlocker(response.request, onError, response.errorNumber);
    }

    public bool GetSocketConfig(Callback<SocketConfigResponse> success, Callback<Request> fail)
    {
        Request request = gameObject.AddComponent<Request>();
        request.SetMethodPOST();
        request.SendRequest<SocketConfigResponse>(BASE_URL + METHOD_SOCKET_PING, success, fail);
        return true;
    }

    /// <summary>
    /// Static, so any code can report; without an instance nothing is sent. The report lists
    /// context, message and stack trace, each only when non-empty, then the scene. In a game it
    /// adds the game's id, server data and modes, and in the menu the current view.
    /// </summary>
    public static void ReportError(string message, string stackTrace, string context)
    {
        if (m_Instance == null)
        {
            return;
        }

        StringBuilder report = new StringBuilder();
        if (!string.IsNullOrEmpty(context))
        {
            report.Append("Context: ").AppendLine(context).AppendLine();
        }
        if (!string.IsNullOrEmpty(message))
        {
            report.AppendLine("Message:").AppendLine(message).AppendLine();
        }
        if (!string.IsNullOrEmpty(stackTrace))
        {
            report.AppendLine("Stack trace:").AppendLine(stackTrace).AppendLine();
        }
        report.AppendLine().AppendLine("Environment:");
        report.AppendLine("Scene: " + Application.loadedLevelName);
        if (SceneLoader.IsGameLoaded())
        {
            report.AppendLine("Game: " + m_Instance.Current.Id);
            // In a game scene currentGame must be set, because its serverData is read here.
            report.AppendLine("Server data: " + m_Instance.currentGame.serverData);
            report.AppendLine("Game mode: " + GameController.gameMode.ToString());
            report.AppendLine("Online game mode: " + GameController.onlineGameMode.ToString());
        }
        else if (SceneLoader.IsMainMenuLoaded())
        {
            report.AppendLine("View: " + GlobalController.Instance.GetCurrentView());
        }

        // The text goes out base64-encoded as UTF-8, with failure logging off and no callbacks.
        Request request = m_Instance.gameObject.AddComponent<Request>();
        request.logFailure = false;
        request.SetMethodPOST();
        byte[] bytes = Encoding.UTF8.GetBytes(report.ToString());
        request.AddParameter("data", Convert.ToBase64String(bytes));
        request.SendRequest<CommonResponse>(BASE_URL + METHOD_REPORT_ERROR, null, null);
    }

    /// <summary>
    /// Same flow as the other logins, posting the platform id, name and token to the platform path.
    /// </summary>
    public bool PlatformLogin(string platformId, string name, string platformToken)
    {
        if (m_SettingsRequest)
        {
            m_SettingsRequest.kill();
        }

        Request request = gameObject.AddComponent<Request>();
        OnTryBlock(request, "User_ActionLogin");
        m_PreferencesRequestBlocker = request;
        request.SetMethodPOST();
        request.AddParameter("platformId", platformId);
        request.AddParameter("name", name);
        request.AddParameter("platformToken", platformToken);
        request.SendRequest<AuthResponse>(BASE_URL + "user/platform", Authenticate, Fail);
        return true;
    }

    /// <summary>
    /// Standalone mode sends through SendSimpleRequest on its own GameObject. After the callback,
    /// or a logged failure, it destroys this controller's object, clears m_Instance and destroys
    /// the request's object, so the next Instance read builds a new controller. Otherwise a normal
    /// request fails through Fail.
    /// </summary>
    public void GetChallengesRewards(Callback<ChallengesRewardsResponse> callback, bool standalone)
    {
        if (standalone)
        {
            Request standaloneRequest = new GameObject("RewardsRequest").AddComponent<Request>();
            standaloneRequest.SendSimpleRequest<ChallengesRewardsResponse>(BASE_URL + "challenges/rewards",
                (r) =>
                {
                    callback.Invoke(r);
                    DestroyImmediate(m_Instance.gameObject);
                    m_Instance = null;
                    DestroyImmediate(standaloneRequest.gameObject);
                },
                () =>
                {
                    DebugUtils.LogError("Challenges rewards request failed");
                    DestroyImmediate(m_Instance.gameObject);
                    m_Instance = null;
                    DestroyImmediate(standaloneRequest.gameObject);
                });
        }
        else
        {
            Request request = CreateRequest();
            request.SendRequest<ChallengesRewardsResponse>(BASE_URL + "challenges/rewards", callback, Fail);
        }
    }

    /// <summary>
    /// Example: mission 7 with value 3 sends preferences as {"7":"3"}.
    /// </summary>
    public void CompleteMission(int missionId, int value)
    {
        Request request = CreateRequest();
        OnTryBlock(request, "Network_Scoreboard_Update");
        request.SetMethodPOST();
        Dictionary<string, string> missions = new Dictionary<string, string>();
        missions[missionId.ToString()] = value.ToString();
        request.AddParameter("preferences", MiniJSON.jsonEncode(missions));
        request.SendRequest<MissionsCompletedResponse>(BASE_URL + METHOD_MISSION_COMPLETED, OnMissionCompleted, Fail);
    }

    private void OnMissionCompleted(MissionsCompletedResponse response)
    {
        RemoveBlocker(response.request);
        EventSystem.DispatchEvent(EventType.Challenges_ChallengeCompleted, response);
    }

    public void UpdatePending()
    {
        Request request = CreateRequest();
        request.SetMethodPOST();
        request.SendRequest<UserPendingResponse>(BASE_URL + "user/pending", OnPendingResponse, Fail);
    }

    /// <summary>
    /// m_PendingChallenge takes the answer's current challenge, null included; only a non-null one
    /// raises NET_CHALLENGE_CONFIRM.
    /// </summary>
    private void OnPendingResponse(UserPendingResponse response)
    {
        if (response.type == 200)
        {
            Instance.TotalCountYourTurnGames = response.countyourturn;
            Instance.TotalCountYourFriendRequests = response.countyourfriendrequests;
            Instance.TotalCountYourNotifications = News.Instance.UpdateNotifycationsCount(response.news, response.notifycations);
            News.Instance.SetNotifycations(response.notifycations);
            EventSystem.DispatchEvent("NET_CONTROLS");
            m_PendingChallenge = response.currentChallenge;
            if (response.currentChallenge != null)
            {
                EventSystem.DispatchEvent("NET_CHALLENGE_CONFIRM", response.currentChallenge);
            }
        }
    }

    /// <summary>
    /// Lets a friends list received elsewhere go through the same handling as GetFriendsList's
    /// answer.
    /// </summary>
    public void SM_OnFriends(PreferencesResponse response)
    {
        FriendsListResponse(response);
    }

    public void SendFeedback(Request request)
    {
        request.SendRequest<CommonResponse>(BASE_URL + "report/feedback", OnFeedback, Fail);
    }

    private void OnFeedback(CommonResponse response)
    {
    }

    private static void DispatchRelogin()
    {
        EventSystem.DispatchEvent("IM_Relogin");
    }

    /// <summary>
    /// Fail dispatches NET_NOT_REACHABLE through Connected only when the connection state flips.
    /// This also covers a failure while already disconnected, but only while m_AppBlocked is still
    /// false.
    /// </summary>
    private void ConnectFail(Request request)
    {
        Fail(request);
        if (!IsAppUnblocked)
        {
            EventSystem.DispatchEvent("NET_NOT_REACHABLE");
            m_AppBlocked = true;
        }
    }

    private void ConfirmTwoFactor()
    {
        // Closes the prompt, then resends the kept login credentials through the signup path and
        // clears them.
        PopupStack.Instance.ClosePopUp();
        ConfirmLogin(m_Email, m_Password);
        m_Email = null;
        m_Password = null;
    }

    private void OpenBlitz()
    {
        GetBlitzIndex();
    }

    private void OnDeclineFriend(PreferencesResponse response)
    {
        // The cached friendRequests key is dropped before the lists are rebuilt from the answer.
        PlayerPrefsExt.DeleteEncryptedKey("friendRequests");
        PlayerPrefsExt.Save();
        FriendsListResponse(response);
    }

    private void IndexFail(Request request)
    {
        // Adds NET_INDEX_FAILED after the shared failure handling.
        Fail(request);
        EventSystem.DispatchEvent("NET_INDEX_FAILED");
    }

    private void MessageFail(Request request)
    {
        Fail(request);
        EventSystem.DispatchEvent("NET_MESSAGE_FAILED");
    }
}
