#if !(UNITY_DASHBOARD_WIDGET || UNITY_STANDALONE_WIN || UNITY_STANDALONE_LINUX || UNITY_STANDALONE_OSX || UNITY_WII || UNITY_IPHONE || UNITY_ANDROID || UNITY_PS3 || UNITY_XBOX360 || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable SteamManager on platforms not listed here
#define DISABLESTEAMWORKS
#endif

using System;
using System.Text;
using UnityEngine;

#if !DISABLESTEAMWORKS

using Steamworks;

//
// The SteamManager provides a base implementation of Steamworks.NET on which you can build upon.
// It handles the basics of starting up and shutting down the SteamAPI for use.
//
internal sealed class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    private bool initialized = false;

    protected Steamworks.Callback<GetAuthSessionTicketResponse_t> authSessionTicketResponse;
    SteamAPIWarningMessageHook_t warningMessageHook;
    byte[] ticketBuffer = null;
    uint ticketSize;
    HAuthTicket ticketHandle;
    private Steamworks.Callback<MicroTxnAuthorizationResponse_t> microTxnAuthorizationResponse;
    protected Steamworks.Callback<UserAchievementStored_t> userAchievementStored;
    protected Steamworks.Callback<UserStatsReceived_t> userStatsReceived;

	bool statsRequested = false;
    bool statsReceived = false;

    private static Predicate<TrophyDetails> earnedTrophyFilter;

	public static SteamManager Instance()
	{
		if (instance == null)
		{
			return new GameObject("SteamManager").AddComponent<SteamManager>();
		}
		else
		{
			return instance;
		}
	}

    public static bool USE_STEAMWORKS { get { return Instance().initialized; } }

    static void ReceivedDebugOutput(int nSeverity, StringBuilder pchDebugText)
    {
		Debug.LogWarning(pchDebugText);
    }

    public bool IsStatsReceived { get { return statsReceived; } }

    void Awake()
    {
        // Only one instance of SteamManager at a time!
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // We want our SteamManager Instance to persist across scenes.
        DontDestroyOnLoad(this.gameObject);

        if (!SteamAPI.IsSteamRunning())
        {
            return;
        }

        if (!Packsize.Test())
        {
            Debug.LogError("Steamworks packsize test failed.", this);
        }
        if (!DllCheck.Test())
        {
            Debug.LogError("Steamworks DLL check failed.", this);
        }
        try
        {
            // If Steam is not running or the game wasn't started through Steam, will launch the game and exit the process immediately.
            if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
            {
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this as if the steamapi.dll cannot be found, steam may be customized/blocked.
            Debug.LogError("Steamworks library could not be loaded: " + e, this);
            Application.Quit();
            return;
        }

        // Initializing Steamworks
        this.initialized = SteamAPI.Init();

        if (!this.initialized)
        {
			Debug.LogError("SteamAPI initialization failed.", this);
            return;
        }
    }

    void OnEnable()
    {
		if (instance == null)
		{
			instance = this;
		}

        if (!this.initialized)
        {
            return;
        }

        // Set the API warning message hook. Anything above Level 0 will call this function with pchDebugText being a human readable C string. NOTE: You can only set the hook in the debug version of the SteamAPI library
        if (warningMessageHook == null)
        {
            this.warningMessageHook = new SteamAPIWarningMessageHook_t(ReceivedDebugOutput);
            SteamClient.SetWarningMessageHook(this.warningMessageHook);
        }

        this.authSessionTicketResponse = Steamworks.Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
        this.microTxnAuthorizationResponse = Steamworks.Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
        this.userAchievementStored = Steamworks.Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
        this.userStatsReceived = Steamworks.Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        EventBus.AddListener<TrophiesResponse>(MatchHandler.onTrophyEarned, SaveTrophyInformation);
    }

    public void OnDisable()
    {
        EventBus.RemoveListener<TrophiesResponse>(MatchHandler.onTrophyEarned, SaveTrophyInformation);
    }

    private void SaveTrophyInformation(TrophiesResponse aTResponse)
    {   
        TrophyDetails[] trophyDetailsArray = aTResponse.trophiesDetails;

        if (earnedTrophyFilter == null)
        {
            earnedTrophyFilter = delegate (TrophyDetails aTrophy)
            {
                return aTrophy.IsOpened;
            };
        }

        SaveTrophies(Array.FindAll(trophyDetailsArray, earnedTrophyFilter));
    }

    //此方法将在对象被摧毁前的最后一个帧中更新之后被执行。
    void OnDestroy()
    {
        if (instance != this) 
        {
            return;
        }

        instance = null;

        SteamShutdown();
    }

    public void SteamShutdown() 
    {
        if (!this.initialized)
        {
            return;
        }

        SteamAPI.Shutdown();
    }

    void Update()
    {
        if (!this.initialized)
        {
            return;
        }

		if (!statsRequested) 
		{
			statsRequested = SteamUserStats.RequestCurrentStats();
		}

		SteamAPI.RunCallbacks();
    }

    public void RequestAuthorizationTicket()
    {
        if (!SteamAPI.IsSteamRunning())
        {
            return;
        }

		Debug.LogWarning("Requesting auth session ticket, initialized: " + this.initialized);

        this.ticketBuffer = new byte[1024];
        this.ticketHandle = SteamUser.GetAuthSessionTicket(this.ticketBuffer, 1024, out this.ticketSize);
    }

    public void SaveTrophies(TrophyDetails[] aTrophies)
    {
        if (statsReceived)
        {
            foreach (TrophyDetails trophyDetails in aTrophies)
            {
                SteamUserStats.SetAchievement(trophyDetails.trophyCode);
            }
            SteamUserStats.StoreStats();
        }
    }

    void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t aResponse)
    {
        if (aResponse.m_eResult == EResult.k_EResultOK && !NetworkController.IsAuthenticated)
        {
            NetworkController.Instance.PlatformLogin(SteamUser.GetSteamID().ToString(), GetSteamName(), BitConverter.ToString(ticketBuffer).Replace("-", string.Empty));
        }
    }

    public void SendAuthSocialLog()
    {
        NetworkController.Instance.PlatformLogin(SteamUser.GetSteamID().ToString(), GetSteamName(), AuthTicket);
    }

    void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t aResponse)
    {
        if (aResponse.m_bAuthorized == 1)
        {
            ShopController.Instance.UpdateCartOnServerAndroidStore(aResponse.m_unAppID, aResponse.m_ulOrderID.ToString());
        }
    }

    void OnUserAchievementStored(UserAchievementStored_t aResponse)
    {
    }

    void OnUserStatsReceived(UserStatsReceived_t aResponse)
    {
        if (!SteamManager.USE_STEAMWORKS)
        {
            return;
        }

        if (aResponse.m_nGameID == (uint)AppId_t.Invalid && aResponse.m_eResult == EResult.k_EResultOK)
        {
            statsReceived = true;
        }
    }

    public string GetSteamName()
    {
        return (SteamFriends.GetPersonaName());
    }

    public string AuthTicket { get { return ticketBuffer == null ? string.Empty : BitConverter.ToString(ticketBuffer).Replace("-", string.Empty); } }
}
#endif
