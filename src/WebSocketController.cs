/*
 * Keeps an XMPP-over-WebSocket session open for the logged-in player, sends Blitz game events to
 * the current opponent, and turns incoming chat messages into game events or NetworkController
 * calls. Connecting is a chain: ConnectWebSocket asks NetworkController for socket settings,
 * SocketDidConnect picks host and port, ConnectSocketWithParams builds the connection and opens it
 * on a worker thread, and SocketDidLogin finishes by sending presence. Every close or error path
 * runs DisconnectWebSocket, which clears the connection and the in-progress flag; Update then
 * retries five seconds later while a player id is set. Incoming messages are queued by the
 * connection callback under a lock, and the CheckIncomingMessages coroutine takes them off on
 * Unity's main thread.
 */
using UnityEngine;
using System.IO;
using agsXMPP;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using agsXMPP.protocol;
using agsXMPP.protocol.iq.roster;
using agsXMPP.net;
using agsXMPP.Xml.Dom;
using agsXMPP.protocol.client;
using System.Threading;
using System;
using System.Net.Sockets;

public class WebSocketController : MonoBehaviour
{
    #region Websocket
    private string host;       // XMPP Hostname
    private string server;     // XMPP Server Hostname
    private int port;          // XMPP Port
    /// <summary>
    /// Set in SocketDidConnect, either from the server's socket settings or from the
    /// WebSocketConfig fallback value.
    /// </summary>
    private int currentJiddPeroid;
    /// <summary>
    /// Also gates reconnecting: Update retries only while this is above zero. It is loaded from the
    /// stored "userId" on return to the foreground and set to 0 on going to the background, and its
    /// decimal text is the login name passed to Open.
    /// </summary>
    private int playerId;      // XMPP Username

    /// <summary>
    /// Null means there is no live connection. ConnectSocketWithParams replaces it with a new
    /// object on every attempt, and DisconnectWebSocket and Update set it back to null.
    /// </summary>
    private XmppClientConnection _xmppCon;

    /// <summary>
    /// The first component to run Awake keeps this slot; later instances never overwrite it and are
    /// not reachable through Instance.
    /// </summary>
    private static WebSocketController _instance;

    /// <summary>
    /// Set only in OnApplicationQuit, and never cleared, so that Update stops scheduling reconnects
    /// once the app is quitting.
    /// </summary>
    private bool wasDisabled;
    /// <summary>
    /// Works as an attempt-in-progress flag rather than a closed flag: true from ConnectWebSocket
    /// until login succeeds, the settings request fails, Open throws, or DisconnectWebSocket runs.
    /// While it is true, ConnectWebSocket and Update start nothing new.
    /// </summary>
    private bool socketClosed;
    /// <summary>
    /// Zero means no retry is scheduled; otherwise it holds the Time.realtimeSinceStartup value at
    /// which Update will try to reconnect.
    /// </summary>
    private float nextCheck;

    /// <summary>
    /// Snapshot of the deck taken when the player's turn starts. Card positions sent to the
    /// opponent are computed from indexes in this list, not from the live deck.
    /// </summary>
    private List<Card> cardCacheList = new List<Card>();

    /// <summary>
    /// Returns null until some instance has run Awake, so static callers must check for null.
    /// </summary>
    public static WebSocketController Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Listeners are added only when USE_WEBSOCKET is on. OnDisable checks the same flag, so
    /// registrations and removals stay paired as long as the flag does not change in between.
    /// </summary>
    void OnEnable()
    {
        if (!WebSocketConfig.USE_WEBSOCKET)
        {
            return;
        }

        // Handlers are wired by what they do: PLAYER_BACK_FROM_BACKGROUND runs the parameterless
        // OnApplicationPause, which reconnects, and PLAYER_IN_BACKGROUND runs OnApplicationResume,
        // which disconnects.
        EventManager.AddListener(EventConstants.PLAYER_BACK_FROM_BACKGROUND, OnApplicationPause);
        EventManager.AddListener(EventConstants.PLAYER_IN_BACKGROUND, OnApplicationResume);
        EventManager.AddListener(EventConstants.GIFT_COLLECTED_SUCCESS, OnGiftCollectedSuccess);
        EventManager.AddListener(EventConstants.TOPUP_SUCCESS, OnTopupSuccess);

        /* Blitz Cheat Check */
        EventManager.AddListener(EventConstants.TIMER_FIRED, BlitzGameTurnTimerFired);
        // Each Blitz handler below checks the game state itself and sends nothing outside a Blitz
        // game, so having them always registered is harmless in other modes.
        EventManager.AddListener(EventConstants.TIMER_START, BlitzGameTurnTimerStart);
        EventManager.AddListener(EventConstants.RELEASE_DRAGGED_CARD, BlitzReleaseDraggedCard);
        EventManager.AddListener(EventConstants.GAME_OVER, BlitzGameEnd);
        EventManager.AddListener<GameAction>(EventConstants.GAME_ACTION, BlitzGameAction);
        EventManager.AddListener(EventConstants.COIN_SHOWER_EXIT_FROM_LEFT, BlitzCoinShowerExitLeft);
        EventManager.AddListener(EventConstants.COIN_SHOWER_EXIT_FROM_RIGHT, BlitzCoinShowerExitRight);
        EventManager.AddListener<Card>(EventConstants.CARD_SELECTED, BlitzCardSelected);
        EventManager.AddListener<float>(EventConstants.CARD_DRAW_START, BlitzCardDrawStart);
        EventManager.AddListener<Card>(EventConstants.CARD_CLICKED, BlitzCardClicked);
        EventManager.AddListener(EventConstants.BLITZ_RANDOM_POPUP_LOADED, BlitzRandomPopupLoaded);
        EventManager.AddListener<Card, Tile>(EventConstants.CARD_PLACED, BlitzCardPlacedParams);
        EventManager.AddListener<Card>(EventConstants.CARD_REVEALED_UNPLACED, BlitzCardRevealedUnplaced);
        EventManager.AddListener(EventConstants.BLITZ_LEVEL_UP_BUTTON_TAPPED, BlitzLevelUpButtonTapped);
        EventManager.AddListener(EventConstants.BLITZ_WHAT_HAPPENS_BUTTON_TAPPED, BlitzWhatHappensButtonTapped);
        EventManager.AddListener(EventConstants.BLITZ_TYPE1_BUTTON_TAPPED, BlitzType1ButtonTapped);
        EventManager.AddListener(EventConstants.BLITZ_TYPE2_BUTTON_TAPPED, BlitzType2ButtonTapped);
    }

    /// <summary>
    /// Removes exactly the handlers OnEnable added, with the same generic argument types. A
    /// mismatched signature would leave a stale delegate pointing at this destroyed component.
    /// </summary>
    void OnDisable()
    {
        if (!WebSocketConfig.USE_WEBSOCKET)
        {
            return;
        }

        EventManager.RemoveListener(EventConstants.PLAYER_BACK_FROM_BACKGROUND, OnApplicationPause);
        EventManager.RemoveListener(EventConstants.PLAYER_IN_BACKGROUND, OnApplicationResume);
        EventManager.RemoveListener(EventConstants.GIFT_COLLECTED_SUCCESS, OnGiftCollectedSuccess);
        EventManager.RemoveListener(EventConstants.TOPUP_SUCCESS, OnTopupSuccess);

        /* Blitz Cheat Check */
        EventManager.RemoveListener(EventConstants.TIMER_FIRED, BlitzGameTurnTimerFired);
        EventManager.RemoveListener(EventConstants.TIMER_START, BlitzGameTurnTimerStart);
        EventManager.RemoveListener(EventConstants.RELEASE_DRAGGED_CARD, BlitzReleaseDraggedCard);
        EventManager.RemoveListener(EventConstants.GAME_OVER, BlitzGameEnd);
        EventManager.RemoveListener<GameAction>(EventConstants.GAME_ACTION, BlitzGameAction);
        EventManager.RemoveListener(EventConstants.COIN_SHOWER_EXIT_FROM_LEFT, BlitzCoinShowerExitLeft);
        EventManager.RemoveListener(EventConstants.COIN_SHOWER_EXIT_FROM_RIGHT, BlitzCoinShowerExitRight);
        EventManager.RemoveListener<Card>(EventConstants.CARD_CLICKED, BlitzCardClicked);
        EventManager.RemoveListener<Card>(EventConstants.CARD_SELECTED, BlitzCardSelected);
        EventManager.RemoveListener(EventConstants.BLITZ_RANDOM_POPUP_LOADED, BlitzRandomPopupLoaded);
        EventManager.RemoveListener<float>(EventConstants.CARD_DRAW_START, BlitzCardDrawStart);
        EventManager.RemoveListener<Card, Tile>(EventConstants.CARD_PLACED, BlitzCardPlacedParams);
        EventManager.RemoveListener<Card>(EventConstants.CARD_REVEALED_UNPLACED, BlitzCardRevealedUnplaced);
        EventManager.RemoveListener(EventConstants.BLITZ_LEVEL_UP_BUTTON_TAPPED, BlitzLevelUpButtonTapped);
        EventManager.RemoveListener(EventConstants.BLITZ_WHAT_HAPPENS_BUTTON_TAPPED, BlitzWhatHappensButtonTapped);
        EventManager.RemoveListener(EventConstants.BLITZ_TYPE1_BUTTON_TAPPED, BlitzType1ButtonTapped);
        EventManager.RemoveListener(EventConstants.BLITZ_TYPE2_BUTTON_TAPPED, BlitzType2ButtonTapped);
    }

    /// <summary>
    /// Unity's pause callback. It routes by behaviour, not by name: pause == true disconnects
    /// through OnApplicationResume(), and pause == false reconnects through the parameterless
    /// OnApplicationPause().
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!WebSocketConfig.USE_WEBSOCKET)
        {
            return;
        }

        if (pause)
        {
            OnApplicationResume();
        }
        else
        {
            OnApplicationPause();
        }
    }

    /// <summary>
    /// Static check that is safe to call before any instance exists; it is true only when a
    /// connection object exists and has finished authenticating.
    /// </summary>
    public static bool IsWebSocketConnectionAuthenticated()
    {
        return _instance != null && _instance._xmppCon != null && _instance._xmppCon.Authenticated;
    }

    /// <summary>
    /// Reconnects from scratch. It reloads the player id, tears down any old connection, and starts
    /// a new attempt. If no connection object exists but a settings request is still pending,
    /// ConnectWebSocket returns early because the in-progress flag is still set.
    /// </summary>
    private void OnApplicationPause()
    {
        DebugUtils.Log(EventConstants.PLAYER_BACK_FROM_BACKGROUND);

        // Must be set before ConnectWebSocket, because DoConnect later uses it as the login name
        // and Update uses it to decide whether to retry.
        playerId = PlayerPrefsExt.GetEncryptedInt("userId");

        if (_xmppCon != null)
        {
            DisconnectWebSocket();
            _xmppCon = null;
        }

        ConnectWebSocket();
    }

    /// <summary>
    /// Goes offline. Zeroing playerId first means Update will not bring the connection back until a
    /// foreground event reloads the id.
    /// </summary>
    private void OnApplicationResume()
    {
        DebugUtils.Log(EventConstants.PLAYER_IN_BACKGROUND);

        playerId = 0;

        if (_xmppCon != null)
        {
            DisconnectWebSocket();
            _xmppCon = null;
        }
    }

    /// <summary>
    /// Called after login. Because AutoPresence is off, this is the only point where a presence
    /// with Show = chat is announced; it does nothing when not authenticated.
    /// </summary>
    private void SetMyStatus()
    {
        if (_xmppCon != null && _xmppCon.Authenticated)
        {
            _xmppCon.Show = ShowType.chat;
            _xmppCon.SendMyPresence();
        }
    }

    /// <summary>
    /// Announces presence again with ShowType.NONE. Like SetMyStatus, it does nothing unless the
    /// connection is authenticated.
    /// </summary>
    private void OnGameCountDecreased()
    {
        if (_xmppCon != null && _xmppCon.Authenticated)
        {
            _xmppCon.Show = ShowType.NONE;
            _xmppCon.SendMyPresence();
        }
    }

    private void OnGiftCollectedSuccess()
    {
    }

    private void OnTopupSuccess()
    {
    }

    #region BlitzMessage

    //Timer ended
    private void BlitzGameTurnTimerFired()
    {
        // Sends the fired notice only when it is the player's turn in a Blitz game and
        // IsTurnTimerStarted is false. If the timer is reported as started, nothing is sent.
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (GameController.Instance.IsTurnTimerStarted)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        // Every Blitz message uses the same plain-text format addressed to the opponent's UID:
        // "[BLITZ] <own id>|<opponent id>|<tag>", sometimes followed by "|<payload>".
        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|GAME_TURN_TIMER_FIRED");
    }

    //My turn started
    private void BlitzGameTurnTimerStart()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        // The list is cleared first so that each turn starts from exactly the current deck order.
        // Without Clear, cards from earlier turns would remain and shift every index used by the
        // card handlers.
        cardCacheList.Clear();
        cardCacheList.AddRange(GameController.Instance.CurrentDeck.cards);

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|GAME_TURN_TIMER_START");
    }

    /// <summary>
    /// Has the strictest guards: a Blitz game, the player's turn, a started turn timer,
    /// currentGame.status equal to 0, and no animation running. Only then is the full game text
    /// from GetGameText sent.
    /// </summary>
    private void BlitzGameAction(GameAction gameAction)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        if (!GameController.Instance.IsTurnTimerStarted)
        {
            return;
        }

        if (NetworkController.Instance.currentGame.status != 0)
        {
            return;
        }

        if (GameController.Instance.IsAnimating())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|GAME_ACTION|" + GameController.Instance.GetGameText());
    }

    //Game ended
    private void BlitzGameEnd()
    {
        // Sends the same GAME_ACTION message and game text as BlitzGameAction when the game ends,
        // with the same guards except the animation check, so the final state is still sent while
        // animations play.
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        if (!GameController.Instance.IsTurnTimerStarted)
        {
            return;
        }

        if (NetworkController.Instance.currentGame.status != 0)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|GAME_ACTION|" + GameController.Instance.GetGameText());
    }

    /// <summary>
    /// Only needs a Blitz game in progress; it does not require the player's turn.
    /// </summary>
    private void BlitzReleaseDraggedCard()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|RELEASE_DRAGGED_CARD");
    }

    /// <summary>
    /// Ignores extra cards and reports the selected card's position in the turn-start snapshot
    /// rather than the card itself.
    /// </summary>
    private void BlitzCardSelected(Card card)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (card.IsExtra)
        {
            return;
        }

        // Position is 5 minus the snapshot index: index 0 gives 5 and index 4 gives 1. A card not
        // in the snapshot has IndexOf -1 and is sent as 6.
        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|CARD_SELECTED|" + (5 - cardCacheList.IndexOf(card)));
    }

    /// <summary>
    /// Same position encoding as BlitzCardSelected, but also skips cards without a view object.
    /// </summary>
    private void BlitzCardClicked(Card card)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (card.viewObj == null)
        {
            return;
        }

        if (card.IsExtra)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|CARD_CLICK|" + (5 - cardCacheList.IndexOf(card)));
    }

    private void BlitzRandomPopupLoaded()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|RANDOM_LOADED");
    }

    private void BlitzCardDrawStart(float value)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        // The float is appended with its default, culture-dependent ToString formatting.
        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_CARD_DRAW_BEGIN|" + value);
    }

    /// <summary>
    /// Only the card's snapshot position is sent, using the same 5-minus-index encoding. Cards
    /// without a view and extra cards are skipped.
    /// </summary>
    private void BlitzCardPlacedParams(Card card, Tile tile)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (card.viewObj == null)
        {
            return;
        }

        if (card.IsExtra)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_CARD_PLACED_WITH_PARAMS|" + (5 - cardCacheList.IndexOf(card)));
    }

    /// <summary>
    /// Unlike the other card handlers, this one does not filter out extra cards; it skips only
    /// cards without a view object.
    /// </summary>
    private void BlitzCardRevealedUnplaced(Card card)
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (card.viewObj == null)
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_PRE_REVEAL_CARD|" + (5 - cardCacheList.IndexOf(card)));
    }

    /// <summary>
    /// This handler and the three button handlers and two coin-shower handlers below share one
    /// pattern: Blitz game, player's turn, then a fixed tag with no payload.
    /// </summary>
    private void BlitzLevelUpButtonTapped()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_LEVEL_UP_BUTTON_PRESSED");
    }

    private void BlitzWhatHappensButtonTapped()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_WHAT_HAPPENS_BUTTON_PRESSED");
    }

    private void BlitzType1ButtonTapped()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_TYPE1_BUTTON_PRESSED");
    }

    private void BlitzType2ButtonTapped()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|BLITZ_TYPE2_BUTTON_PRESSED");
    }

    private void BlitzCoinShowerExitLeft()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|COIN_SHOWER_EXIT_LEFT");
    }

    private void BlitzCoinShowerExitRight()
    {
        if (!GameController.IsGame())
        {
            return;
        }

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
        {
            return;
        }

        if (!GameController.IsPlayerTurn())
        {
            return;
        }

        SendMessage(NetworkController.Instance.Current.OpponentUID.ToString(), "[BLITZ] " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.OpponentUID + "|COIN_SHOWER_EXIT_RIGHT");
    }
    #endregion

    /// <summary>
    /// The message pump runs for the whole life of the component and does not depend on whether a
    /// connection currently exists.
    /// </summary>
    void Start()
    {
        StartCoroutine(CheckIncomingMessages());
    }

    /// <summary>
    /// Reconnect timer, checked every frame. It returns early while quitting, while an attempt is
    /// pending, while already authenticated, or while no player is logged in. Otherwise it
    /// schedules a retry five real-time seconds ahead and fires it when that time arrives.
    /// </summary>
    void Update()
    {
        if (wasDisabled)
        {
            return; //Game terminated
        }

        if (socketClosed)
        {
            return; //Connection attempt in progress
        }

        if (_xmppCon != null && _xmppCon.Authenticated)
        {
            return;
        }

        if (playerId <= 0)
        {
            return; //Player is not logged in
        }

        // The first eligible frame only arms the timer. For example, at realtimeSinceStartup 12.0
        // nextCheck becomes 17.0, and the reconnect runs on the first frame at or after 17.0.
        if (nextCheck == 0)
        {
            nextCheck = Time.realtimeSinceStartup + 5f;
        }

        if (Time.realtimeSinceStartup < nextCheck)
        {
            return; //Time is not ready
        }

        // Resetting to 0 lets the next failure arm a fresh five-second wait. The old connection
        // object is dropped without closing it, because it never authenticated.
        nextCheck= 0;
        _xmppCon = null;
        ConnectWebSocket();
    }

    /// <summary>
    /// Starts the asynchronous part of connecting. The in-progress flag keeps a second attempt from
    /// starting until a callback or DisconnectWebSocket clears it.
    /// </summary>
    private void ConnectWebSocket()
    {
        if (!WebSocketConfig.USE_WEBSOCKET)
        {
            return;
        }

        if (socketClosed)
        {
            return;
        }

        // Set before the request is sent, so that Update frames that run while the request is
        // pending see an attempt already under way.
        socketClosed = true;

        // Exactly one of the two callbacks is expected: SocketDidConnect continues the chain,
        // while SocketDidNotConnect only clears the flag so Update can retry.
        NetworkController.Instance.GetSocketConfig(SocketDidConnect, SocketDidNotConnect);
    }

    /// <summary>
    /// Clearing the flag is the whole recovery; Update schedules the next attempt five seconds
    /// later as long as playerId is still set.
    /// </summary>
    void SocketDidNotConnect(Request request)
    {
        socketClosed = false;
    }

    /// <summary>
    /// A response type of 200 supplies host, server, port and period from the server. Any other
    /// type falls back to the built-in WebSocketConfig values, so the connection is still
    /// attempted.
    /// </summary>
    void SocketDidConnect(SocketConfigResponse socketConfig)
    {
        if (socketConfig.type == 200)
        {
            host = socketConfig.host;
            server = socketConfig.server;
            port = socketConfig.port;
            currentJiddPeroid = socketConfig.jiddPeroid;
        }
        else
        {
            host = WebSocketConfig.HOST;
            server = WebSocketConfig.SERVER;
            currentJiddPeroid = WebSocketConfig.JIDD_PEROID;
            port = WebSocketConfig.PORT;
        }

        ConnectSocketWithParams();
    }

    /// <summary>
    /// Builds a fresh connection object for every attempt and subscribes all handlers before
    /// opening, so that no login, error or message event can arrive unhandled.
    /// </summary>
    void ConnectSocketWithParams()
    {
        DebugUtils.Log("Websocket : Host " + host);

        _xmppCon = new XmppClientConnection(SocketConnectionType.WebSocket);

        _xmppCon.OnLogin += SocketDidLogin;
        _xmppCon.OnClose += SocketDidDisconnect;
        _xmppCon.OnStreamError += SocketDidError;
        _xmppCon.OnAuthError += SocketDidAuthError;
        _xmppCon.OnSocketError += SocketDidError;

        _xmppCon.OnMessage += Xmpp_OnMessage;
        _xmppCon.OnPresence += Xmpp_OnPresence;
        _xmppCon.OnRosterItem += Xmpp_OnRosterItem;
        _xmppCon.OnRosterEnd += OnPostRoster;
        _xmppCon.OnIq += Xmpp_OnIq;

        _xmppCon.ConnectServer = host;
        _xmppCon.Server = server;
        _xmppCon.Port = port;
        // With the automatic roster, presence and agents requests turned off, presence is sent
        // only by SetMyStatus after login.
        _xmppCon.AutoRoster = false;
        _xmppCon.AutoPresence = false;
        _xmppCon.AutoAgents = false;

        // Open runs on a new thread so that the connection handshake never runs on Unity's main
        // thread. The callbacks it triggers may therefore arrive off the main thread.
        Thread th = new Thread(DoConnect);
        th.Start();
    }

    /// <summary>
    /// Logs in with the player id as the user name and NetworkController.Token as the password. Any
    /// exception clears the in-progress flag so that Update's five-second retry can start again.
    /// </summary>
    void DoConnect()
    {
        try
        {
            DebugUtils.Log("Websocket Trying to connect !");
            _xmppCon.Open(playerId + "", NetworkController.Token);
        }
        catch (Exception)
        {
            //Silently ignored
            socketClosed = false;
            DebugUtils.Log("Websocket is unreachable for now");
        }
    }

    /// <summary>
    /// Central teardown, used by every error and close callback. It is safe to call when no
    /// connection exists, and it always leaves the connection null and the in-progress flag
    /// cleared.
    /// </summary>
    private void DisconnectWebSocket()
    {
        if (_xmppCon != null)
        {
            try
            {
                // The field is cleared before the old connection is touched, so any code that runs
                // during Close already sees no connection.
                var _tmpSocket = _xmppCon;

                _xmppCon = null;
                socketClosed = false;

                // Unsubscribing before Close means none of this class's handlers can run for the
                // old connection again. In particular, its close event cannot call back into this
                // method.
                _tmpSocket.OnLogin -= SocketDidLogin;
                _tmpSocket.OnClose -= SocketDidDisconnect;
                _tmpSocket.OnStreamError -= SocketDidError;
                _tmpSocket.OnAuthError -= SocketDidAuthError;
                _tmpSocket.OnSocketError -= SocketDidError;

                _tmpSocket.OnMessage -= Xmpp_OnMessage;
                _tmpSocket.OnPresence -= Xmpp_OnPresence;
                _tmpSocket.OnRosterItem -= Xmpp_OnRosterItem;
                _tmpSocket.OnRosterEnd -= OnPostRoster;
                _tmpSocket.OnIq -= Xmpp_OnIq;

                // Exceptions from Close are swallowed, so the field and flag resets after the try
                // block still run.
                _tmpSocket.Close();
            }
            catch (Exception) { }
        }
        socketClosed = false;
        _xmppCon = null;
    }

    /// <summary>
    /// With two string arguments this overload is chosen over the inherited
    /// Component.SendMessage(string, object), so calls in this class go out over XMPP. If the
    /// connection is not authenticated, the message is logged and dropped, not queued.
    /// </summary>
    void SendMessage(string to, string body)
    {
        try
        {
            DebugUtils.Log("Chat : " + System.DateTime.Now.ToString("HHmmssFFF") + " sent |" + body);

            if (_xmppCon != null && _xmppCon.Authenticated)
            {
                // The recipient address is built as "<to>@<server>"; for example, opponent 42 on
                // server "s" becomes "42@s".
                string chatRoom = to + "@" + _xmppCon.Server;
                agsXMPP.protocol.client.Message msg = new agsXMPP.protocol.client.Message(chatRoom, agsXMPP.protocol.client.MessageType.chat, body);

                _xmppCon.Send(msg);
            }
            else
            {
                DebugUtils.Log("Sending failed because Socket is not available.");
            }
        }
        catch (Exception ex)
        {
            DebugUtils.LogWarning(ex.ToString());
        }
    }

    /// <summary>
    /// Login completes the attempt: clearing the flag here is what lets Update treat the connection
    /// as healthy from now on.
    /// </summary>
    void SocketDidLogin(object sender)
    {
        DebugUtils.Log("Websocket Connected !");

        socketClosed = false;

        SetMyStatus();
    }

    /// <summary>
    /// This handler and the three error handlers below all end in DisconnectWebSocket. Update then
    /// sees no authenticated connection and reconnects after the five-second wait.
    /// </summary>
    void SocketDidDisconnect(object sender)
    {
        DebugUtils.Log("WebSocket : Disconnected");

        DisconnectWebSocket();
    }

    void SocketDidError(object sender, Element stream)
    {
        DebugUtils.Log("WebSocket : SocketDidError Stream");

        DisconnectWebSocket();
    }

    void SocketDidAuthError(object sender, Element stream)
    {
        DebugUtils.Log("Websocket auth error");

        DisconnectWebSocket();
    }

    void SocketDidError(object sender, Exception ex)
    {
        DebugUtils.Log("WebSocket : SocketDidError Exception");

        DisconnectWebSocket();
    }

    /// <summary>
    /// Shared between the connection's message callback and the main-thread coroutine, so every
    /// access takes a lock on this queue.
    /// </summary>
    Queue<agsXMPP.protocol.client.Message> inboxList = new Queue<agsXMPP.protocol.client.Message>();

    /// <summary>
    /// Only enqueues the message. All parsing and game calls happen later in CheckIncomingMessages
    /// on Unity's main thread.
    /// </summary>
    void Xmpp_OnMessage(object sender, agsXMPP.protocol.client.Message msg)
    {
        DebugUtils.Log("Chat : Incoming Message " + msg.Body);

        lock (inboxList)
        {
            inboxList.Enqueue(msg);
        }
    }

    /// <summary>
    /// Each frame, it takes messages from the queue, handles at most one chat message, and then
    /// yields. Each message body has the form "&lt;tag&gt; &lt;rest&gt;", and the lowercase tag
    /// selects the handler.
    /// </summary>
    IEnumerator CheckIncomingMessages()
    {
        char[] splitter = { ' ' };

        while (true)
        {
            while (true)
            {
                agsXMPP.protocol.client.Message message;
                // The lock covers only the empty check and the Dequeue, so the connection callback
                // is never blocked while a message is being handled.
                lock (inboxList)
                {
                    if (inboxList.Count == 0)
                    {
                        break;
                    }
                    message = inboxList.Dequeue();
                }

                try
                {

                    // Non-chat messages are dropped, and continue moves straight to the next
                    // queued message without waiting a frame.
                    if (message.Type != agsXMPP.protocol.client.MessageType.chat)
                    {
                        continue;
                    }

                    string body = message.Body;
                    // Splits on the first space only: "[game] {...}" gives "[game]" and the JSON
                    // text. A body with no space has no tokens[1], so an exception is thrown and
                    // the catch below logs it.
                    string[] tokens = body.Trim().Split(splitter, 2);

                    // The rest of the body is parsed as JSON for every tag, including
                    // receive_message, which reads tokens[1] again as pipe-separated text.
                    Hashtable _table = MiniJsonExtensions.hashtableFromJson(tokens[1]);
                    // Lowercasing makes tags match regardless of case, so every case label must be
                    // written in lowercase.
                    switch (tokens[0].ToLowerInvariant())
                    {
                        case "[auth]":
                            {
                                IndexResponse response = new IndexResponse(_table);
                                EventManager.SendEvent(EventConstants.INDEX_RESPONSE, response);
                                break;
                            }
                        case "[preferences]":
                            {
                                PreferencesResponse response = new PreferencesResponse(_table);
                                NetworkController.Instance.SendMessage("OnPreferences", response);
                                break;
                            }
                        case "[game]":
                            {
                                GameResponse response = new GameResponse(_table);
                                NetworkController.Instance.SendMessage("GameResponse", response);
                                break;
                            }
                        case "[lobby]":
                            {
                                LobbyResponse response = new LobbyResponse(_table);
                                NetworkController.Instance.SendMessage("LobbyResponse", response);
                                break;
                            }
                        // "[join]" and "[leave]" are handled the same way: both raise
                        // ACCEPT_CHALLENGE with a GameReference built from the JSON.
                        case "[join]":
                            {
                                GameReference response = new GameReference(_table);
                                EventManager.SendEvent("ACCEPT_CHALLENGE", response);
                                break;
                            }
                        case "[leave]":
                            {
                                GameReference response = new GameReference(_table);
                                EventManager.SendEvent("ACCEPT_CHALLENGE", response);
                                break;
                            }
                        case "ping":
                            {
                                // The response is dropped when the Blitz random popup exists and
                                // the type is 406, or when a Blitz game is in progress. Otherwise
                                // it goes to NetworkController's OnBlitzIndex.
                                BlitzIndexResponse response = new BlitzIndexResponse(_table);

                                //Random win error
                                if (GUIController.BlitzRandomPopup != null && response.type == 406)
                                {
                                }
                                else if (GameController.Instance != null && GameController.IsGame() && GameController.onlineGameMode == OnlineGameMode.Blitz)
                                {
                                }
                                else
                                {
                                    NetworkController.Instance.SendMessage("OnBlitzIndex", response);
                                }
                                break;
                            }
                        case "[blitz_start]":
                            {
                                MoveBlitzResponce response = new MoveBlitzResponce(_table);
                                EventManager.SendEvent(EventConstants.BLITZ_START_MOVE, response);
                                break;
                            }
                        // Success and error raise the same SM_BlitzStart event, so listeners
                        // cannot tell them apart from the event alone.
                        case "blitz_start_ok":
                            {
                                EventManager.SendEvent(GameEvents.SM_BlitzStart.ToString());
                                break;
                            }
                        case "blitz_start_error":
                            {
                                EventManager.SendEvent(GameEvents.SM_BlitzStart.ToString());
                                break;
                            }
                        case "receive_message":
                            {
                                // Acts only while the game state is Playing; in any other state
                                // the message is dropped.
                                if (GameController.Instance.CurrentGameState == GameState.Playing)
                                {
                                    string messageText = tokens[1];

                                    char[] splitterWpart = { '|' };
                                    // The limit of 3 parts keeps any '|' inside the action text in
                                    // the third part. For example, "7|x|flash_score" gives "7",
                                    // "x" and "flash_score".
                                    string[] wRawChatParams = messageText.Trim().Split(splitterWpart, 3);

                                    // A non-numeric sender throws here and is logged by the catch,
                                    // so the rest of the message is skipped.
                                    int fromUserId = Int32.Parse(wRawChatParams[0]);

                                    // Only the player's own actions are re-sent, and only while a
                                    // real-time replay is running; messages from other senders are
                                    // ignored.
                                    if (fromUserId == NetworkController.Instance.currentID && GameController.Instance.IsRealTimeReplaying)
                                    {
                                        string messageAction = wRawChatParams[2].ToLowerInvariant();

                                        // Checks are substring tests made in order, so the first
                                        // match wins. Only the last two tags must match the whole
                                        // action exactly.
                                        if (messageAction.Contains("flash_piece_count"))
                                        {
                                            char[] splitChar = { '_' };
                                            // The numeric argument is the last '_'-separated
                                            // segment: "flash_piece_count_2.5" sends 2.5 as a
                                            // float. The integer variants below use the same rule
                                            // with Int32.Parse.
                                            string[] wRaw = wRawChatParams[2].Trim().Split(splitChar);
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_PLUS_COUNT, Single.Parse(wRaw[wRaw.Length - 1]));
                                        }
                                        else if (messageAction.Contains("state_wheel"))
                                        {
                                            char[] splitChar = { '_' };
                                            string[] wRaw = wRawChatParams[2].Trim().Split(splitChar);
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_STATE, Int32.Parse(wRaw[wRaw.Length - 1]));
                                        }
                                        else if (messageAction.Contains("flash_wheels"))
                                        {
                                            char[] splitChar = { '_' };
                                            string[] wRaw = wRawChatParams[2].Trim().Split(splitChar);
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_WHEEL, Int32.Parse(wRaw[wRaw.Length - 1]));
                                        }
                                        else if (messageAction.Contains("daub_trap"))
                                        {
                                            char[] splitChar = { '_' };
                                            string[] wRaw = wRawChatParams[2].Trim().Split(splitChar);
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_TRAP, Int32.Parse(wRaw[wRaw.Length - 1]));
                                        }
                                        else if (messageAction.Contains("flash_board_empty"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_EMPTY);
                                        }
                                        else if (messageAction.Contains("shift"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_SHIFT);
                                        }
                                        else if (messageAction.Contains("lock_piece"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_LOCK);
                                        }
                                        else if (messageAction.Contains("death_touch"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_DEATH);
                                        }
                                        else if (messageAction.Contains("scattered_piece"))
                                        {
                                            char[] splitChar = { '_' };
                                            string[] wRaw = wRawChatParams[2].Trim().Split(splitChar);
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_SCATTER, Int32.Parse(wRaw[wRaw.Length - 1]));
                                        }
                                        else if (messageAction.Contains("swap_piece"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_SWAP);
                                        }
                                        else if (messageAction.Contains("freeze_board"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_FREEZE);
                                        }
                                        else if (messageAction.Contains("double_points"))
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_DOUBLE);
                                        }
                                        else if (messageAction == "replay_now")
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_REPLAY);
                                        }
                                        else if (messageAction == "flash_score")
                                        {
                                            EventManager.SendEvent(EventConstants.RESEND_SHARED_ACTION_SCORE);
                                        }
                                    }
                                }
                                break;
                            }
                        case "[store]":
                            {
                                PreferencesResponse response = new PreferencesResponse(_table);
                                NetworkController.Instance.SendMessage("PreferencesChangedResponse", response);
                                break;
                            }
                        case "emoji_changed":
                            {
                                ShopResponse response = new ShopResponse(_table);
                                EventManager.SendEvent(EventConstants.SHOP_RESPONSE, response);
                                break;
                            }
                        default:
                            {
                                DebugUtils.Log("Unhandled message " + body);
                                break;
                            }
                    }
                }
                catch (Exception e)
                {
                    DebugUtils.LogError(e.Message);
                }
                // Leaving after each chat message limits handling to one per frame. Three queued
                // chat messages take three frames to process.
                break;
            }
            // Yielding every pass keeps the loop from blocking the frame when the queue is empty.
            yield return null;
        }
    }

    void Xmpp_OnPresence(object sender, Presence pres)
    {
    }

    void Xmpp_OnRosterItem(object sender, RosterItem item)
    {
    }

    void OnPostRoster(object sender)
    {
    }

    /// <summary>
    /// Answers XMPP ping requests with a result IQ that has the same Id and the addresses swapped,
    /// as the ping protocol expects. It matches any child element named "ping" and does not check
    /// the namespace.
    /// </summary>
    void Xmpp_OnIq(object sender, agsXMPP.protocol.client.IQ iq)
    {
        if (_xmppCon != null && _xmppCon.Authenticated && iq != null)
        {
            if (iq.SelectSingleElement("ping") != null)
            {
                var result = new agsXMPP.protocol.client.IQ(IqType.result, iq.To, iq.From);
                result.Id = iq.Id;
                _xmppCon.Send(result);
            }
        }
    }

    /// <summary>
    /// wasDisabled is set before disconnecting, so Update cannot start a new connection after this
    /// teardown.
    /// </summary>
    void OnApplicationQuit()
    {
        if (!WebSocketConfig.USE_WEBSOCKET)
        {
            return;
        }

        wasDisabled = true;
        DisconnectWebSocket();
    }
    #endregion
}
