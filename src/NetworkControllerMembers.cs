using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The controller's answers to friend, game and blitz requests, and the sign-in entries the
/// screens call.
/// </summary>
public partial class NetworkController
{
    private string m_ConnectCode;
    private GameReference m_PendingChallenge;

    /// <summary>
    /// Sets up a game with setup's choices as GUIController keeps them (SetupForm: gameType 1
    /// ranked, deckType 1 quick): a game offered to the player is joined as it was offered; a new
    /// one, against the chosen opponent or a random one, takes the quick choice as its type.
    /// </summary>
    public bool JoinGameFindOrCreate(int team, System.Collections.Generic.List<Card> cards, GameReference accepted, PreferencesResponse opponent, OnlineGameMode mode, bool addToFriends, int gameType, int deckType, bool showBlocker = true)
    {
        GameReference reference = accepted != null && accepted.Id != 0 ? accepted : new GameReference { type = deckType };
        // A new blitz game's turn lasts the blitz turn time (BlitzForm: the timers', else the default).
        int turnTime = mode == OnlineGameMode.Blitz && reference.turnTime == 0 ? (reference.Timers == null ? GameSettings.TurnBasedTimerDefault : reference.Timers.TurnBasedTimer) : reference.turnTime;
        return CreateGame(team, cards, reference, opponent, mode, gameType == 1, turnTime, 0, showBlocker);
    }

    /// <summary>
    /// The signed-in player's id; 0 before the first login.
    /// </summary>
    public static int playerUID
    {
        get { return PlayerPrefsExt.GetEncryptedInt("userId"); }
    }

    /// <summary>
    /// Connects, sending the given code along (the app's Facebook code on desktop builds); the
    /// server answers as to a plain connect.
    /// </summary>
    public void Authenticate(string code)
    {
        m_ConnectCode = code;
        Connect(string.Empty);
    }

    /// <summary>
    /// Signs in, or links the current account, with the Facebook user the page reported: its id,
    /// its access token and the user as JSON, whose "name" goes to the server.
    /// </summary>
    public void Connect(string facebookId, string accessToken, string userJson)
    {
        Hashtable user = string.IsNullOrEmpty(userJson) ? null : userJson.hashtableFromJson();
        string name = user != null && user.Contains("name") ? (string)user["name"] : FacebookName;
        FacebookApiMe(facebookId, name, accessToken);
    }

    /// <summary>
    /// Logs in again with the stored user id and token.
    /// </summary>
    public void PerformAutoLogin()
    {
        StartCoroutine(Relogin());
    }

    public void GetDailyQuests()
    {
        GetDailyQuests(0, string.Empty, null);
    }

    public void GetDailyQuests(string currentContext)
    {
        GetDailyQuests(0, currentContext, null);
    }

    public void GetChallengesRewards(Callback<ChallengesRewardsResponse> callback)
    {
        GetChallengesRewards(callback, false);
    }

    /// <summary>
    /// Sends a request an Init method prepared (a blitz move) to the address it was prepared for.
    /// The answer goes out as OnMoveBlitzResponseReceive.
    /// </summary>
    public bool SendRequest(Request request)
    {
        OnTryBlock(request);
        request.SendRequest<MoveBlitzResponce>(request.url, OnMoveBlitz, Fail);
        return true;
    }

    private void OnMoveBlitz(MoveBlitzResponce response)
    {
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);
                EventController.SendMessage(EventNames.OnMoveBlitzResponseReceive, response);
                break;
            default:
                DebugUtils.LogError(response);
                RemoveBlocker(response.request, response.exception);
                break;
        }
    }

    private void OnAddFriendResponse(PreferencesResponse response, PreferencesResponse user)
    {
        switch (response.type)
        {
            case 200:
                RemoveBlocker(response.request);
                EventSystem.DispatchEvent("NET_FRIEND_ADDED", user);
                // The list is asked again with the requests, so the new friend shows at once and an
                // accepted request leaves the requests.
                GetFriendsList(String.Empty);
                break;
            default:
                RemoveBlocker(response.request, response.exception);
                break;
        }
    }

    private void OnFriendAddResponse(PreferencesResponse response, Callback callback)
    {
        OnFriendResponse(response, callback);
    }

    private void OnFriendAcceptResponse(PreferencesResponse response, Callback callback)
    {
        OnFriendResponse(response, callback);
    }

    /// <summary>
    /// A friend request sent or accepted answers with the new friends list; the callback runs once
    /// it is in.
    /// </summary>
    private void OnFriendResponse(PreferencesResponse response, Callback callback)
    {
        FriendsListResponse(response);
        if (response.type == 200 && callback != null)
        {
            callback.Invoke();
        }
    }

    private void OnCancelGame(CommonResponse response, Callback callback)
    {
        OnLeave(response);
        if (response.type == 200 && callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// A game that could not be opened: the connection counts as lost and the caller's callback
    /// runs.
    /// </summary>
    private void OnEnterGameFail(Request request, Callback callback)
    {
        SetIsEnteringGame(false);
        Fail(request);
        EventSystem.DispatchEvent("NET_GAME_OPEN_ERROR", "Network_Challenges_Failed");
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// A failed poll of the game frees the game slot and ends GameController's check of its current
    /// game (OnCheckCurrentGameFailed); a poll the player asked for also reports the failure.
    /// </summary>
    private void OnUpdateGameFail(Request request, bool showBlocker)
    {
        m_GameRequestBlocker = null;
        if (showBlocker)
        {
            Fail(request);
        }
        EventSystem.DispatchEvent(EventNames.OnCheckCurrentGameFailed, showBlocker);
    }

    private void OnReplayGameFail(Request request, Callback callback)
    {
        m_GameRequestBlocker = null;
        Fail(request);
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// Withdraws a blitz challenge known only by its id.
    /// </summary>
    public bool CancelGame(int challengeId)
    {
        GameReference reference = new GameReference();
        reference.Id = challengeId;
        return CancelGame(reference, null);
    }

    /// <summary>
    /// Asks for a blitz match again after the challenge was refused; the answer comes as a blitz
    /// index does (NET_BLITZ_MESSAGE).
    /// </summary>
    public bool RepeatBlitzRequest(GameReference challenge)
    {
        if (m_BlitzIndexRequest) return false;

        Request request = CreateRequest();
        m_BlitzIndexRequest = request;
        request.SetMethodPOST();
        request.AddParameter("challengeId", challenge.Id);
        request.SendRequest<BlitzIndexResponse>(BASE_URL + METHOD_BLITZ, OnBlitzIndex, Fail);
        return true;
    }

    /// <summary>
    /// Asks for the profile of the current game's opponent. The answer goes out as NET_USER_INFO,
    /// and to the callback when one is given.
    /// </summary>
    public void RequestOpponentPreferences(Callback<PreferencesResponse> onLoaded)
    {
        Request request = CreateRequest();
        request.SetMethodPOST();
        request.AddParameter("uid", Current.OpponentUID);
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_USER_INFO, (response) =>
        {
            OnUserInfo(response);
            if (response.type == 200 && onLoaded != null)
            {
                onLoaded(response);
            }
        }, Fail);
    }

    /// <summary>
    /// Back from a match: the game is marked seen and the lobby list asked again, so the game moves
    /// to the finished ones.
    /// </summary>
    public void ProcessGameResult()
    {
        if (currentID != 0)
        {
            unseenGames.Remove(currentGameReference);
            CleanupUnseen(currentID);
        }
        IM_Lobby();
    }

    /// <summary>
    /// The player's answer to the duel the pending poll last reported: accepted confirms it,
    /// declined withdraws it.
    /// </summary>
    public void UpdateStatusOfBattle(bool accepted)
    {
        if (m_PendingChallenge == null) return;

        if (accepted)
        {
            ConfirmBlitzChallenge(m_PendingChallenge);
        }
        else
        {
            CancelGame(m_PendingChallenge);
        }
        m_PendingChallenge = null;
    }

    /// <summary>
    /// Sends the achievement events a request carries to the trophy list; the server counts them
    /// and answers with the trophies, as GetTrophyList's answer.
    /// </summary>
    public void SendAchievementProgressOnCompleteTutorial(Request request)
    {
        request.SetMethodPOST();
        request.SendRequest<TrophiesResponse>(BASE_URL + METHOD_TROPHIES, OnTrophies, Fail);
    }

    /// <summary>
    /// Claims the crystals a watched video grants; the server answers with the preferences, whose
    /// currencies are saved as a preferences poll saves them.
    /// </summary>
    public void GetGemsAfterVideo()
    {
        Request request = CreateRequest();
        request.SetMethodPOST();
        request.SendRequest<PreferencesResponse>(BASE_URL + METHOD_VIDEO_REWARD, OnPreferences, Fail);
    }
}
