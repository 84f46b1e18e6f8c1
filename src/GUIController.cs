/*
 * Drives the main-menu screens: it decides which view is visible, fades views in and out, and
 * turns network and game events into screen changes and popups. Navigation is kept as a stack of
 * View entries, viewPath, which FindStartScreen takes from GlobalController so the path outlives a
 * scene reload. ChangeToView pushes and shows a view, while GetViewBack and SM_OnBack pop back to
 * an earlier one. Static fields such as forceReturnPoint, rematch, acceptedBlitz and
 * onlineGameMode carry intent across a reload of the menu scene. Awake sets the singleton and the
 * first-launch flag, then Start begins authentication and calls FindStartScreen to pick the view
 * to reopen. Most entry points call ShowLoginForm first and continue only when it returns false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public partial class GUIController : MonoBehaviour
{
    /// <summary>
    /// SM_UpdateScreenStuff tests only for buttonsHome; any other value, including a value outside
    /// this enum, shows the general top buttons.
    /// </summary>
    public enum TopButtonsSet
    {
        buttonsGenral = 1,
        buttonsHome   = 2
    }
    
    /// <summary>
    /// ShowLoginForm passes this value to NetworkController.Authenticate whenever the client is not
    /// connected.
    /// </summary>
    private const string FacebookAppId          = "YOUR_FACEBOOK_APP_ID";
    /// <summary>
    /// Start passes this to Authenticate once and then clears it. Because the field is static, the
    /// cleared value survives reloads of the menu scene, so a later Start on the same run does not
    /// pass the original value again.
    /// </summary>
    private static string facebookCode          = FacebookAppId;
    /// <summary>
    /// Awake recomputes this from the stored first-launch key. OnAwake clears it after saving the
    /// key, so the first-launch popup is created at most once per stored key.
    /// </summary>
    private static bool firstLaunch             = true;
    
    /// <summary>
    /// ShowSubChallengesForm holds this true from the moment its section popup is added until just
    /// before that popup is closed. OnDailyQuestsActive defers its popup while the flag is set.
    /// </summary>
    public bool IsSubChallengesloading
    {
        get 
        {
            return isSubChallengesloading;
        }
        set 
        {
            isSubChallengesloading = value;
        }
    }

    // gui screens
    public GameObject viewSplash;
    /// <summary>
    /// Each view field is returned by GetUI for its ViewType, and the show, hide and back code uses
    /// the result without a null check. Every view that can be reached needs a value assigned in
    /// the inspector.
    /// </summary>
    public GameObject viewLogin;
    public GameObject viewSelectTeam;
    public GameObject viewName;
    public GameObject viewLobby;
    public GameObject viewSetup;
    public GameObject viewChallenge;	
    public GameObject viewSignup;
    public GameObject viewExtraCards;
    public GameObject viewProfile;
    public GameObject viewHotSeat;
    public GameObject viewSubChallenges;
    public GameObject viewShop;
    public GameObject viewMerge;
    public GameObject viewMergeWithFacebook;
    public GameObject viewCredits;
    public GameObject viewPowerCards;
    public GameObject viewBoosterPackPurchased;
    public GameObject viewCraftCards;
    public GameObject viewCardsUsage;
    public GameObject viewLeaderboards;
    public GameObject viewRanks;
    public GameObject viewBlitz;
    public GameObject extraCardInfoPopup;
    public GameObject viewMissionsPacks;

    /// <summary>
    /// Behaves as the opposite of the splash screen: HideUI fades it in when Splash is hidden, and
    /// ShowUI fades it out when Splash is shown.
    /// </summary>
    public GameObject background;
    
    /// <summary>
    /// Screen identifier.
    /// </summary>
    public static ScreenIdentifier screen;
    public static ScreenIdentifier subScreen;

    public static ScreenIdentifier Screen
    {
        get
        {
            return screen;
        }
        
        set
        {
            screen = value;
        }
    }

    /// <summary>
    /// The view fade duration.
    /// </summary>
    // fade duration in seconds
    public float viewFadeDuration = 0.2f;

    /// <summary>
    /// The tabs in shop container.
    /// </summary>
    public GameObject TabsInShopContainer;

    /// <summary>
    /// The tabs in profile container.
    /// </summary>
    public GameObject TabsInProfileContainer;

    /// <summary>
    /// Both flags are static and are reset to false in every Awake. isBlitzPopupShowed makes
    /// OnUserHasActiveBlitz show its popup at most once between two Awake calls.
    /// </summary>
    private static bool isIntersitialChartBoostShowed;
    private static bool isBlitzPopupShowed;

    /// <summary>
    /// The show intersitial chart boost.
    /// </summary>
    public static bool showedIntersitialChartBoost
    {
        get
        {
            return isIntersitialChartBoostShowed;
        }
        set
        {
            isIntersitialChartBoostShowed = value;
        }
    }

    public static bool IsBlitzPopupShowed
    {
        get
        {
            return isBlitzPopupShowed;
        }
        set
        {
            isBlitzPopupShowed = value;
        }
    }
    
    // path of views navigated by user
    /// <summary>
    /// The view path.
    /// </summary>
	//keep in project
    public Stack<View> viewPath = new Stack<View>();

    /// <summary>
    /// Gets the view before back.
    /// </summary>
    public View ViewBeforeBack 
    {
        // GetViewBack records here the view that was on top just before it navigated back. The
        // value is null until the first back navigation.
        get 
        {
            return viewBeforeBack;
        }
    }
    
    private View viewBeforeBack = null;          // View before Back

    /// <summary>
    /// GetViewBack is the only caller, so this changes only when the user moves back.
    /// </summary>
    private void SetViewBeforeBack(View view)
    {
        viewBeforeBack = view;
    }
    
    /// <summary>
    /// The activeView.
    /// </summary>
	//keep in project
    public GameObject activeView;
    
    // play online button
    /// <summary>
    /// The button play online.
    /// </summary>
    public GameObject btnPlayOnline;

    // screen name label
    /// <summary>
    /// The screen name label.
    /// </summary>
    public UILabel screenNameLabel;

    // Accepted challenge game reference
    private GameReference gameReference = null;

    /// <summary>
    /// Gets or sets the accepted challenge.
    /// </summary>
    public GameReference AcceptedChallenge 
    {
        // Returns the stored reference as it is, possibly null. The accepted property reads the
        // same field but never returns null.
        get 
        {
            return gameReference;
        }
        
        set 
        {
            gameReference = value;
        }
    }

    // challenge preferences
    /// <summary>
    /// The challengedUser.
    /// </summary>
    //keep in project
    public PreferencesResponse challengedUser;

    // game reference for smart matches (accepted challenge or rematch for example)
    /// <summary>
    /// Gets or sets the accepted.
    /// </summary>
    public GameReference accepted
    {
        // When no game is stored, each read builds a new empty GameReference, so
        // JoinGameFindOrCreate never receives null. Writes to the returned object are lost in that
        // case, because the object is not stored.
        get
        {
            if (gameReference != null)
            {
                return gameReference;
            }
            else
            {
                return new GameReference();
            }
        }
        
        // Setting null clears the shared field that AcceptedChallenge also reads. SM_ShowLobby,
        // OnMatchJoined and BlitzRequestDeclined do this so no old challenge leaks into the next
        // match.
        set
        {
            gameReference = value;
        }
    }
    
    /// <summary>
    /// The game reference.
    /// </summary>
    //keep in project
    public GameObject gameReferencePrefab;                  //prefab for accept/decline panel
    
    // game mode for smart matches (online or local)
    /// <summary>
    /// The onlineGameMode.
    /// </summary>
    public static OnlineGameMode onlineGameMode;
    
    /// <summary>
    /// The game queued prefab.
    /// </summary>
    //keep in project
	public GameObject gameQueuedPrefab;

    /// <summary>
    /// Static, so it survives the menu scene reload that acceptedBlitzMatch can start.
    /// FindStartScreen checks it after the reload, and BlitzRequestAccepted resets it.
    /// </summary>
    private static bool acceptedBlitz;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="GUIController"/> accepted blitz match.
    /// </summary>
    /// <value><c>true</c> if accepted blitz match; otherwise, <c>false</c>.</value>
    public static bool acceptedBlitzMatch
    {
        get
        {
            return acceptedBlitz;
        }
        
        // Setting true inside a running game, where GameController.Instance exists, sets the
        // return point to Setup and reloads the main menu. FindStartScreen then sees acceptedBlitz
        // and accepts the match. Already in the menu, the setter dispatches
        // EventBlitzMatchAccepted, which OnEnable routes to AcceptActiveBlitz. Setting false only
        // stores the value.
        set
        {
            acceptedBlitz = value;
            if (value)
            {
                if (GameController.Instance != null)
                {
                    forceReturnPoint = ViewType.Setup;
                    SceneLoader.LoadMainMenu ();
                }
                else
                {
                    EventManager.Instance.DispatchEvent(Constants.EventBlitzMatchAccepted);
                }
            }
        }
    }

    /// <summary>
    /// OnMatchJoined is the only place that assigns these. Its null checks keep a second popup from
    /// being created while one exists. Unity's == null is also true once the popup object is
    /// destroyed, so a later challenge creates a new popup.
    /// </summary>
    private static GameObject blitzChallengePopup;
    private static GameObject blitzRandomPopup;

    public static GameObject BlitzChallengePopup
    {
        get
        {
            return blitzChallengePopup;
        }
    }

    public static GameObject BlitzRandomPopup
    {
        get
        {
            return blitzRandomPopup;
        }
    }
    
    // button panels
    /// <summary>
    /// The top buttons general.
    /// </summary>
    public GameObject topButtonsGeneral;

    /// <summary>
    /// The top buttons home.
    /// </summary>
    public GameObject topButtonsHome;
    
    /// <summary>
    /// The button like general.
    /// </summary>
    public GameObject buttonLikeGeneral;

    /// <summary>
    /// The button like web.
    /// </summary>
    public GameObject buttonLikeWeb;

    /// <summary>
    /// The top name panel.
    /// </summary>
    public GameObject topNamePanel;
    
    // popup for first launch
    /// <summary>
    /// The first launch popup.
    /// </summary>
	//keep in project
    public GameObject firstLaunchPopup;
    /// <summary>
    /// FirstLaunchScreenPrepare deactivates these objects while the first-launch popup is up, and
    /// ShowGuiObjects reactivates them. Null entries are skipped both times.
    /// </summary>
    public GameObject[] ExludeGuiObjectsForFirsLaunch;

    /// <summary>
    /// The new version available popup.
    /// </summary>
    public GameObject newVersionAvailablePopup;               //popup for new version. If server ask player to update an app
    /// <summary>
    /// OnNewVersionAvailable creates this popup only while it is null, or destroyed under Unity's
    /// null check, so repeated server prompts do not stack copies.
    /// </summary>
    private GameObject newVersionPopup;
    
    //keep in project
    /// <summary>
    /// The button lobby.
    /// </summary>
    public GameObject buttonLobby;
    public GameObject buttonBack;                           //To get click on this button use PopupStack.IsClickCorrect function
    /// <summary>
    /// Set when HideUI starts fading the splash out. It is cleared when a fade finishes in
    /// HideObjectOnTweensFinish, or when ShowUI shows the splash again.
    /// </summary>
    bool splashHiding = false;

	/// <summary>
	/// The daily quests popup.
	/// </summary>
    public GameObject dailyQuestsPopup;
    
    /// <summary>
    /// The daily quests compleated popup.
    /// </summary>
    public GameObject dailyQuestsCompleatedPopup;

    #region CacheCode
    /// <summary>
    /// CreateTutorialCompletedBuyCardsPopup reuses this instance while it is active in the
    /// hierarchy, and creates a new one otherwise.
    /// </summary>
    private GameObject dailyQuestsCompleatedPopupContainer = null;
    #endregion

    #region CacheCode
    private bool isSubChallengesloading = false;
    #endregion

	//keep in project
    public bool boostIsSetup = false;
    /// <summary>
    /// Static, so Rematch can set it from the game scene before reloading the menu. FindStartScreen
    /// moves it into challengedUser when its id is non-zero and then clears it.
    /// </summary>
    private static PreferencesResponse rematch = null;
    /// <summary>
    /// Passed unchanged to every JoinGameFindOrCreate call in this class.
    /// </summary>
    public bool addToFriends = true;                        // add opponent to friends after match?

    /// <summary>
    /// The force return point.
    /// </summary>
    public static ViewType forceReturnPoint = ViewType.None;

	//keep in project
    private bool showTeamSelectForm = false;
    /// <summary>
    /// Zero means no team has been chosen yet: OnCardsPurchased shows a select-a-team message and
    /// does not join a game. SetCurrentTeamId is the only setter.
    /// </summary>
    private int teamId;
    /// <summary>
    /// gameType and deckType are set through their setters and passed to
    /// ShopController.GetCardsFromServer and to JoinGameFindOrCreate.
    /// </summary>
    private int gameType;
    private int deckType;

    /// <summary>
    /// Gets the Instance of the <see cref="GUIController"/> class.
    /// </summary>
    public static GUIController Instance
    {
        // Holds whichever controller ran Awake most recently.
        get
        {
            return instance;
        }
    }
    
    // instance
    //keep in project
    static GUIController instance;
    
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnDestroy()
    {
        // Unbinds the achievements-loaded callback held by the avatars config and drops the two
        // prefab references when this controller is destroyed.
        AvatarsConfig.Instance.UnbindOnAchievementsLoaded();
        gameQueuedPrefab = null;
		firstLaunchPopup = null;
	}
    
    /// <summary>
    /// SM_s the on back.
    /// </summary>
    void CheckButtonBackIsPushed()
    {
        // Casts a UI ray at the back button's own screen position. Only when the first collider
        // hit has the button's name does the user go back, so a popup covering the button absorbs
        // the back event.
        RaycastHit hit;
        if (UICamera.Raycast (UICamera.mainCamera.WorldToScreenPoint (buttonBack.transform.position), out hit) &&
			hit.collider.gameObject.name == buttonBack.name)
        {
            SM_OnBack ();
        }
    }

    /// <summary>
    /// SKs the m_ on back.
    /// </summary>
	//keep in project
    public void SM_OnBack()
    {

        // On an empty path nothing is navigated; only the pending team-select request is cancelled
        // at the end.
        if (viewPath.Count > 0)
        {
            // Going back from the splash screen cannot move further. Instead the path is reset to
            // a single Splash entry, and the visible objects are left as they are.
            if (viewPath.Peek().type == ViewType.Splash)
            {
                ReInputSplash();
            }
            else
            {
                // From SubChallenges the path is rebuilt as Splash, MissionPacks, SubChallenges,
                // so that GetViewBack below always lands on MissionPacks, however the user reached
                // the sub-challenges.
                if(viewPath.Peek().type == ViewType.SubChallenges)
                {
                    ReInputSplash();
                    viewPath.Push(new View(ViewType.MissionPacks, true));
                    viewPath.Push(new View(ViewType.SubChallenges, true));
                }
                GetViewBack();
                // After the move back, reaching ExtraCards lowers the hot-seat user counter by
                // one.
                if (viewPath.Peek().type == ViewType.ExtraCards)
                {
                    HotSeatController.Instance.currentHotSeatUserCounter--;
                }
            }
            // Sends any profile changes that piled up while the user was on the view just left.
            UpdateUserProfile();
        }
        // Cancels a pending SM_ShowSetupForm request, so a late shop response does not move the
        // user to Setup or SelectTeam after they went back.
        showTeamSelectForm = false;
    }
    
    /// <summary>
    /// SKs the m_ update screen stuff.
    /// </summary>
    /// <param name='screenStuff'>
    /// ScreenStuff instance with values
    /// </param>
	//keep in project
    public void SM_UpdateScreenStuff(ScreenStuff screenStuff)
    {
        // The screen name is a localization key. The label shows its localized text.
        screenNameLabel.text = Localization.Localize(screenStuff.name);
        
        if (screenStuff.buttonsSet == TopButtonsSet.buttonsHome)
        {
            topButtonsGeneral.SetActive(false);
            topButtonsHome.SetActive(true);

            // With the current CheckLikeButtons, both like buttons end up hidden whichever value
            // FacebookController.IsAvailable has.
            CheckLikeButtons(FacebookController.IsAvailable);
        }
        else
        {
            topButtonsGeneral.SetActive(true);
            topButtonsHome.SetActive(false);
        }
        topNamePanel.SetActive(screenStuff.screenNamePanelActive);
    }
    
    /// <summary>
    /// M the on FB canvas.
    /// </summary>
    /// <param name='available'>
    /// Available.
    /// </param>
    public void CheckLikeButtons(bool available)
    {
        // Both like buttons are hidden whatever value is passed, so OnFBCanvas and
        // SM_UpdateScreenStuff have the same effect for true and for false.
        buttonLikeGeneral.SetActive(false);
        buttonLikeWeb.SetActive(false);
    }
    
    /// <summary>
    /// M the on FB canvas.
    /// </summary>
    /// <param name='fbCanvas'>
    /// Fb canvas.
    /// </param>
    public void OnFBCanvas(bool fbCanvas)
    {
        CheckLikeButtons(fbCanvas);
    }

    private void UpdateUserProfile()
    {
        // Both checks must pass: there is no upload before authentication, and none when nothing
        // changed. OnMatchJoined sets IsProfileDirty after it changes the avatar.
        if (NetworkController.IsAuthenticated && NetworkController.IsProfileDirty)
        {
            NetworkController.Instance.UpdateProfile();
        }
    }
    
    /// <summary>
    /// M the on awake.
    /// </summary>
    void Awake()
    {
        // Set before anything else, so OnAwake and any event handler that runs during this scene
        // can reach the controller through Instance.
        instance = this;

        // determine first launch
        firstLaunch = PlayerPrefsExt.GetInt(Constants.KeyFirstLaunch) == 0;
        
        // OnAwake does the first-launch work. It returns at once when the client is not yet
        // connected, and runs again on EventTutorialCompleted.
        OnAwake();

        // Both once-per-session popup flags are reset every time the menu scene wakes.
        showedIntersitialChartBoost = false;
        IsBlitzPopupShowed = false;
    }
    
    /// <summary>
    /// SKs the start.
    /// </summary>
	//keep in project
    void Start()
    {
        // Only a disconnected client starts authentication here. On Facebook or Kongregate web
        // builds outside the editor, the login is handed to the hosting page through
        // Application.ExternalCall. Otherwise the client authenticates directly.
        if (!NetworkController.IsConnected)
        {
            if (Platform.IsFacebookEnabled() && !Application.isEditor)
            {
                Application.ExternalCall(Constants.FBLogin, false);
            }
            else if (Platform.IsKongregate() && !Application.isEditor)
            {
                Application.ExternalCall(Constants.KongLogin, false);
            }
            else
            {
                NetworkController.Instance.Authenticate(facebookCode);
                // Cleared right after the first direct authentication. Being static, it stays
                // empty for the rest of the run.
                facebookCode = string.Empty;
            }
        }

        // Both static values are zeroed on every Start, so they do not carry over from an earlier
        // load of the menu scene.
        ProfileForm.lastUpdateDailyQuest = 0;
        RanksForm.lastUpdateRanks = 0;
        // Runs last, after authentication has been started, to pick the view to open: the splash
        // on an empty path, otherwise the view to return to.
        FindStartScreen();
    }
    
    /// <summary>
    /// SKs the on awake.
    /// </summary>
    void OnAwake()
    {
        // Without a connection, NetworkController.IsComplete cannot be checked, so the
        // first-launch flow waits. The EventTutorialCompleted listener calls OnAwake again later.
        if (!NetworkController.IsConnected)
        {
            return;
        }

        if (firstLaunch)
        {
            // Stores 1 under the first-launch key and saves it before the popup is built, so the
            // next Awake reads firstLaunch as false.
            PlayerPrefsExt.SetInt(Constants.KeyFirstLaunch, 1);
            PlayerPrefsExt.Save();
            firstLaunch = false;

            // instantiate first launch popup if needed
            if (!NetworkController.IsComplete)
            {
                // Built only when the player's profile is not complete. The popup gets a reference
                // back to this controller.
                GameObject popup = (GameObject)Instantiate(firstLaunchPopup);
                popup.GetComponent<FirstLaunchPopup>().guiController = this;

                // Hides the excluded GUI objects behind the popup. ShowGuiObjects puts them back.
                FirstLaunchScreenPrepare ();

                PopupStack.Instance.AddPopUp(popup);

                // Records a first-load engagement event through the event tracker.
                KontagentEventTracker.Instance.Track(Constants.EventTypeEngag, new object[]{ Constants.EventDescrFirstLoaded });
            }
        }
    }

    private void FirstLaunchScreenPrepare()
    {
        // The inspector array may contain empty slots; they are skipped instead of throwing.
        foreach (GameObject excludeObject in ExludeGuiObjectsForFirsLaunch)
        {
            if(excludeObject != null)
            {
                excludeObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// SKs the show gui objects for splash.
    /// </summary>
    //keep in project
    public void ShowGuiObjects()
    {
        // Mirror of FirstLaunchScreenPrepare: reactivates every non-null excluded object.
        foreach (GameObject excludeObject in ExludeGuiObjectsForFirsLaunch)
        {
            if (excludeObject != null)
            {
                excludeObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// SKs the on new version available.
    /// </summary>
	//keep in project
    void OnNewVersionAvailable()
    {
        // The popup is created and pushed only when none exists yet.
        if (newVersionPopup == null)
        {
            newVersionPopup = (GameObject)Instantiate(newVersionAvailablePopup);
            PopupStack.Instance.AddPopUp(newVersionPopup);
        }
    }
    
    /// <summary>
    /// Rematch the specified reference.
    /// </summary>
    /// <param name='reference'>
    /// Reference.
    /// </param>
    public static void Rematch(PreferencesResponse reference)
    {
        // Static, so a running game can ask for a rematch. The opponent and the current online
        // mode are stored, Setup is set as the return point, and the menu scene is reloaded.
        // FindStartScreen then reopens Setup with challengedUser set to the stored opponent.
        rematch = reference;
        onlineGameMode = GameController.onlineGameMode;
        forceReturnPoint = ViewType.Setup;
        SceneLoader.LoadMainMenu();
    }
    
    /// <summary>
    /// SKs the find start screen.
    /// </summary>
    //keep in project
    public void FindStartScreen()
    {
        // Stack<View> is a reference type, so after this line the controller and GlobalController
        // share one path, and pushes and pops here persist across scene loads.
        viewPath = GlobalController.Instance.viewPath;
        // An empty path means the menu has never been shown in this run, so the splash screen
        // opens.
        if (viewPath.Count == 0)
        {
            ShowSplash();
        }
        else 
        {
            // Lobby is the default return view. A finished online blitz game returns to the Blitz
            // view instead.
            ViewType startView = ViewType.Lobby;
            if (GameController.gameMode == GameMode.Online && GameController.onlineGameMode == OnlineGameMode.Blitz)
            {
                startView = ViewType.Blitz;
            }
            
			// A forced return point overrides the default. When that view is not already in the
			// path it is pushed, so the pop loop below stops on it. The point is then reset, so it
			// applies to one reload only.
			if (forceReturnPoint != ViewType.None)
            {
                startView = forceReturnPoint;
                bool viewFounded = false;
                foreach (View view in viewPath)
                {
                    if (view.type == forceReturnPoint)
                    {
                        viewFounded = true;
                    }
                }

                if (!viewFounded)
                {
                    viewPath.Push(new View(forceReturnPoint, true));
                }
                forceReturnPoint = ViewType.None;
            }
            else if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
            {
                startView = ViewType.SubChallenges;
                if(GameController.gameMode == GameMode.Tutorial)
                {
                    ChallengesForm.tutorialComplitedPopupShowed = false;
                }
            }
			
			// ChallengesForm is reinitialized before the path is unwound, so the view has fresh
			// data when it becomes visible.
			if (startView == ViewType.SubChallenges)
            {
                GetUI(ViewType.SubChallenges).GetComponent<ChallengesForm>().ReInitializeChallengeForm();
            }
            
            // Hot-seat games always return to the splash screen, even when a forced return point
            // was applied above; a view pushed there may still be popped by the loop.
            if(GameController.gameMode == GameMode.HotSeat)
            {
                startView = ViewType.Splash;
            }
            
            // A rematch opponent with a non-zero id becomes challengedUser and is consumed.
            if (rematch != null && rematch.id != 0)
            {
                challengedUser = rematch;
                rematch = null;
            }

            // Runs before the pop loop. When acceptedBlitzMatch set the return point to Setup,
            // startView is Setup here, so a Setup view pushed by this call is left on top by the
            // loop.
            if (acceptedBlitz)
            {
                AcceptActiveBlitz();
            }

            // pop to nearest parent view (lobby, for example)
            while (viewPath.Count != 0 && viewPath.Peek().type != startView)
            {
                GetUI(viewPath.Pop().type).SetActive(false);
            }

            // When the start view was not in the path, everything was popped and the path is
            // reseeded with one Splash entry. This branch only pushes; it does not activate the
            // splash object.
            if (viewPath.Count == 0)
            {
                viewPath.Push(new View(ViewType.Splash, true));
            }
            else
            {
                // The surviving top view is activated directly; ShowObject is not used, so there
                // is no fade-in.
                GetUI(viewPath.Peek().type).SetActive(true);
            }

            // Arriving at Blitz asks the network controller for the blitz data.
            if (startView == ViewType.Blitz)
            {
                NetworkController.Instance.GetBlitzIndex();
            }
            
            // SubChallenges or Lobby may be missing from the path, leaving Splash on top. In that
            // case the view is opened explicitly through ChangeToView, without being added to the
            // path.
            if (startView == ViewType.SubChallenges && viewPath.Peek().type != startView)
			{
				ChangeToView(startView, false);
			}
            
            if (startView == ViewType.Lobby && viewPath.Peek().type != startView)
            {
                ChangeToView(startView, false);
            }

            UpdateUserProfile();
            // Tutorial and challenge modes are consumed here, so the next FindStartScreen does not
            // send the user to the sub-challenges list again.
            if (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)
            {
                GameController.gameMode = GameMode.None;
            }
        }
    }
    
    // respond to events
    //keep in project
    void OnEnable()
    {
        // Every listener added here has a matching removal in OnDisable with the same event,
        // generic type and handler. Keep both lists in step, or a disabled controller keeps
        // receiving events. GO_TO_SHOP is registered under two signatures, one without an argument
        // and one with a BaseProductConfig.
        EventManager.Instance.AddEventListener<bool>(Constants.EventSplashAuthenticated, EnablePlayOnlineButton);
        EventManager.Instance.AddEventListener<string>(Constants.EventShowMessage, ShowMessage);
        EventManager.Instance.AddEventListener<GameReference[]>(Constants.EventListOfGames, OnGamesList);
        EventManager.Instance.AddEventListener<PreferencesResponse[]>(Constants.EventListOfFriends, OnFriendsList);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventPlayerQueued, OnMatchJoined);
        EventManager.Instance.AddEventListener<WheelResponse>(Constants.EventWheelDataLoaded, OnWheelDataLoaded);
        EventManager.Instance.AddEventListener<List<Card>>(Constants.EventCardsPurchased, OnCardsPurchased);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventMatchJoined, ShowChallengeAcceptedFormOrDeclineForm);
        EventManager.Instance.AddEventListener(Constants.EventBackOnSplashScreen, ShowSplash);
        EventManager.Instance.AddEventListener<BoosterPackConfig>(Constants.EventBoosterPackPurchased, ShowBoosterPurchasedScreen);
        EventManager.Instance.AddEventListener(Constants.EventPlayerAcceptsDuel, PlayerAcceptesDuel);
        EventManager.Instance.AddEventListener(Constants.EventPlayerDeclinesDuel, PlayerDeclinesDuel);
        EventManager.Instance.AddEventListener(Constants.EventSetupSceneActivated, SM_ShowSetupForm);
        EventManager.Instance.AddEventListener<ScreenStuff>(Constants.EventScreenStuffUpdated, SM_UpdateScreenStuff);
        EventManager.Instance.AddEventListener(Constants.EventTutorialCompleted, OnAwake);
        EventManager.Instance.AddEventListener(Constants.EventShowNewVersionAvailablePopup, OnNewVersionAvailable);
        EventManager.Instance.AddEventListener<bool>(Constants.EventFBCanvasInitialized, OnFBCanvas);
        EventManager.Instance.AddEventListener<int>(Constants.EventFriendsInvited, ShowFriendInvitedPopup);
        EventManager.Instance.AddEventListener<string>(Constants.EventExtraCardInfoRequested, ShowExtraCardInfoPopup);
        EventManager.Instance.AddEventListener<PreferencesResponse>(Constants.EventPlayerProfileInfoRequested, OnShowPlayerProfile);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventActiveBlitzCreated, ActiveBlitzCreated);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventTriggerGoToBlitzForm, ShowBlitz);
        EventManager.Instance.AddEventListener(Constants.EventBlitzMatchAccepted, AcceptActiveBlitz);
        EventManager.Instance.AddEventListener<int>(Constants.EventActiveBlitzCancel, OnActiveBlitzCancel);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventBlitzResponseResult, OnBlitzResponseResult);
        EventManager.Instance.AddEventListener(Constants.EventActiveBlitzBackPushed, BlitzPushed);
        EventManager.Instance.AddEventListener<PreferencesResponse>(Constants.EventJoinGameFindOrCreate, SK_OnJoinGameFindOrCreate);
        EventManager.Instance.AddEventListener(Constants.EventJoinGameFindOrCreateFailed, JoinGameFindOrCreateFailed);
        EventManager.Instance.AddEventListener(Constants.EventShowShopBooster, SM_ShowShopBooster);
        EventManager.Instance.AddEventListener<GameReference>(Constants.EventUserHasActiveBlitz, OnUserHasActiveBlitz);
        EventManager.Instance.AddEventListener(Constants.EventBackButtonPushed, CheckButtonBackIsPushed);
        EventManager.Instance.AddEventListener(EventTypes.MAIN_BACK_BTN_CLICK, DoBack);
        EventManager.Instance.AddEventListener<DailyQuestsResponse>(Constants.EventOnDailyQuestsActive, OnDailyQuestsActive);
        EventManager.Instance.AddEventListener(Constants.EventCreateTutorialCompletedBuyCardsPopup, CreateTutorialCompletedBuyCardsPopup);
        EventManager.Instance.AddEventListener(Constants.EventOnShopResponse, OnPingShopResponse);
        EventManager.Instance.AddEventListener(Consts.GO_TO_SHOP, ShowShopIfNotOpened);
        EventManager.Instance.AddEventListener<BaseProductConfig>(Consts.GO_TO_SHOP, GoToShop);
    }

	// respond to events
	//keep in project
	void DoBack()
	{
		// The main back button is ignored while any sliding popup is open.
		if (!SlidingPopup.IsAnyPopupOpened)
		{
			SM_OnBack();
		}
	}
	
	/// <summary>
	/// SKs the on disable.
	/// </summary>
	// stop listening to events
	//keep in project
	void OnDisable()
	{
        // Removes exactly the set added in OnEnable. The order here differs from OnEnable, which
        // does not matter.
        EventManager.Instance.RemoveEventListener<bool>(Constants.EventSplashAuthenticated, EnablePlayOnlineButton);
        EventManager.Instance.RemoveEventListener<string>(Constants.EventShowMessage, ShowMessage);
        EventManager.Instance.RemoveEventListener<GameReference[]>(Constants.EventListOfGames, OnGamesList);
        EventManager.Instance.RemoveEventListener<PreferencesResponse[]>(Constants.EventListOfFriends, OnFriendsList);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventPlayerQueued, OnMatchJoined);
        EventManager.Instance.RemoveEventListener<WheelResponse>(Constants.EventWheelDataLoaded, OnWheelDataLoaded);
        EventManager.Instance.RemoveEventListener<List<Card>>(Constants.EventCardsPurchased, OnCardsPurchased);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventMatchJoined, ShowChallengeAcceptedFormOrDeclineForm);
        EventManager.Instance.RemoveEventListener(Constants.EventBackOnSplashScreen, ShowSplash);
        EventManager.Instance.RemoveEventListener(Constants.EventPlayerAcceptsDuel, PlayerAcceptesDuel);
        EventManager.Instance.RemoveEventListener(Constants.EventPlayerDeclinesDuel, PlayerDeclinesDuel);
        EventManager.Instance.RemoveEventListener(Constants.EventSetupSceneActivated, SM_ShowSetupForm);
        EventManager.Instance.RemoveEventListener<ScreenStuff>(Constants.EventScreenStuffUpdated, SM_UpdateScreenStuff);
        EventManager.Instance.RemoveEventListener(Constants.EventTutorialCompleted, OnAwake);
        EventManager.Instance.RemoveEventListener(Constants.EventShowNewVersionAvailablePopup, OnNewVersionAvailable);
        EventManager.Instance.RemoveEventListener<bool>(Constants.EventFBCanvasInitialized, OnFBCanvas);
        EventManager.Instance.RemoveEventListener<int>(Constants.EventFriendsInvited, ShowFriendInvitedPopup);
        EventManager.Instance.RemoveEventListener<string>(Constants.EventExtraCardInfoRequested, ShowExtraCardInfoPopup);
		EventManager.Instance.RemoveEventListener<BoosterPackConfig>(Constants.EventBoosterPackPurchased, ShowBoosterPurchasedScreen);
        EventManager.Instance.RemoveEventListener<PreferencesResponse>(Constants.EventPlayerProfileInfoRequested, OnShowPlayerProfile);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventActiveBlitzCreated, ActiveBlitzCreated);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventTriggerGoToBlitzForm, ShowBlitz);
		EventManager.Instance.RemoveEventListener(Constants.EventBlitzMatchAccepted, AcceptActiveBlitz);
        EventManager.Instance.RemoveEventListener<int>(Constants.EventActiveBlitzCancel, OnActiveBlitzCancel);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventBlitzResponseResult, OnBlitzResponseResult);
		EventManager.Instance.RemoveEventListener(Constants.EventActiveBlitzBackPushed, BlitzPushed);
        EventManager.Instance.RemoveEventListener<PreferencesResponse>(Constants.EventJoinGameFindOrCreate, SK_OnJoinGameFindOrCreate);
		EventManager.Instance.RemoveEventListener(Constants.EventJoinGameFindOrCreateFailed, JoinGameFindOrCreateFailed);
        EventManager.Instance.RemoveEventListener(Constants.EventShowShopBooster, SM_ShowShopBooster);
        EventManager.Instance.RemoveEventListener<GameReference>(Constants.EventUserHasActiveBlitz, OnUserHasActiveBlitz);
        EventManager.Instance.RemoveEventListener(Constants.EventBackButtonPushed, CheckButtonBackIsPushed);
        EventManager.Instance.RemoveEventListener(EventTypes.MAIN_BACK_BTN_CLICK, DoBack);
        EventManager.Instance.RemoveEventListener<DailyQuestsResponse>(Constants.EventOnDailyQuestsActive, OnDailyQuestsActive);
        EventManager.Instance.RemoveEventListener(Constants.EventCreateTutorialCompletedBuyCardsPopup, CreateTutorialCompletedBuyCardsPopup);
        EventManager.Instance.RemoveEventListener(Constants.EventOnShopResponse, OnPingShopResponse);
        EventManager.Instance.RemoveEventListener(Consts.GO_TO_SHOP, ShowShopIfNotOpened);
        EventManager.Instance.RemoveEventListener<BaseProductConfig>(Consts.GO_TO_SHOP, GoToShop);
	}
    
    /// <summary>
    /// SKs the on authenticated.
    /// </summary>
    void OnAuthenticated()
    {
        // Reaches the lobby only when ShowLoginForm reports that nothing is missing. Otherwise
        // ShowLoginForm has already started the missing login step.
        if (!ShowLoginForm())
        {
            SM_ShowLobby();
        }
    }
    
    /// <summary>
    /// Enables or disables the play online button.
    /// </summary>
    /// <param name='enable'>
    /// Enable.
    /// </param>
    void EnablePlayOnlineButton(bool enable)
    {
        // The GameObject test is false when the button is unassigned or destroyed. Only the
        // UIButton component is toggled; the button stays visible either way.
        if (btnPlayOnline)
        {
            btnPlayOnline.GetComponent<UIButton>().enabled = enable;
        }
    }
	
	/// <summary>
	/// SKs the set setup popup list change.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	/// //keep in project
	public void OnSetupPopupListChange(string value)
	{
	}
	
	// show popup messages
	/// <summary>
	/// SKs the show message.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	//keep in project
	void ShowMessage(string text)
	{
		// record message in log
		DebugUtils.Log(text);

        //show popup
		PopupStack.Instance.ShowMessage(text);
	}

	/// <summary>
	/// Maps each ViewType to its inspector view. Any type not listed returns null, and most callers
	/// use the result directly.
	/// </summary>
	private GameObject GetUI(ViewType viewName)
	{
		switch(viewName)
		{
			case ViewType.Challenge:
				return viewChallenge;
			case ViewType.Lobby:
				return viewLobby;
			case ViewType.Login:
				return viewLogin;
			case ViewType.SelectTeam:
				return viewSelectTeam;
			case ViewType.Nickname:
				return this.viewName;
			case ViewType.Setup:
				return viewSetup;
			case ViewType.Shop:
				return viewShop;
			case ViewType.Signup:
				return viewSignup;
			case ViewType.Splash:
				return viewSplash;
			case ViewType.ExtraCards:
				return viewExtraCards;
			case ViewType.Profile:
				return viewProfile;
			case ViewType.HotSeat:
				return viewHotSeat;
			case ViewType.SubChallenges:
				return viewSubChallenges;
			case ViewType.Merge:
				return viewMerge;
			case ViewType.MergeWithFacebook:
                return viewMergeWithFacebook;
            case ViewType.Credits:
                return viewCredits;
            case ViewType.PowerCards:
                return viewPowerCards;
            case ViewType.CraftCards:
                return viewCraftCards;
            case ViewType.CardsUsage:
                return viewCardsUsage;
            case ViewType.BoosterPurchased:
                return viewBoosterPackPurchased;
            case ViewType.Leaderboards:
                return viewLeaderboards;
            case ViewType.Ranks:
                return viewRanks;
            case ViewType.Blitz:
			    return viewBlitz;
			case ViewType.MissionPacks:
				return viewMissionsPacks;
			default:
				return null;
		}
	}

	//Uses to set fade value in UIPanels if we should hide objects in scene
	void HideObjectOnTweensFinish(UITweener finishedTween)
	{
		// The cast assumes the finished tween is a TweenAlpha, as HideObject always passes. When
		// the fade went to 0, every child panel, including inactive ones, is forced to alpha 0 and
		// its TweenAlpha is disabled, so a panel that finished early or late is not left partly
		// visible.
		if ((finishedTween as TweenAlpha).to == 0f)
		{
			UIPanel[] panels = finishedTween.gameObject.GetComponentsInChildren<UIPanel>(true);

			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].alpha = 0f;
				TweenAlpha twAlpha = panels[i].GetComponent<TweenAlpha>();
				if(twAlpha != null)
				{
					twAlpha.enabled = false;
				}
			}
		}

		// The root is deactivated after every fade-out, whatever alpha it faded to.
		finishedTween.gameObject.SetActive(false);
		
		if (splashHiding)
		{
			splashHiding = false;	
		}
	}

	/// <summary>
	/// Fades the view out, unlike the immediate SetActive(false) used when unwinding the path.
	/// Hiding the splash also fades the background in.
	/// </summary>
	private void HideUI(ViewType viewType)
	{  
		GameObject viewObject = GetUI (viewType);

		HideObject(viewObject);

		// take care of anomalies
		if (viewType == ViewType.Splash)
		{
			splashHiding = true;
			ShowObject(background);
		}
	} 

	/// <summary>
	/// A view that is already inactive returns at once: no fade starts and no completion callback
	/// runs.
	/// </summary>
	public void HideObject(GameObject go)
	{
		UIPanel[] panels;
		
		if(!go.activeInHierarchy)
		{
			return;
		}
		
		// Every child panel, including inactive ones, starts a fade to alpha 0 over
		// viewFadeDuration, 0.2 seconds by default, with ease-out.
		panels = go.GetComponentsInChildren<UIPanel>(true);
		
		for (int i = 0; i < panels.Length; i++)
		{
			TweenAlpha.Begin(panels[i].gameObject, viewFadeDuration, 0f);
			TweenAlpha twAlpha = panels[i].GetComponent<TweenAlpha>();
			if(twAlpha != null)
			{
				twAlpha.method = UITweener.Method.EaseOut;
			}
		}
		
		// The root must carry a TweenAlpha, because it is used without a null check. It is
		// normally running because the loop also faded the root's own panel. The callback is added
		// as one-shot, so it runs once and does not fire again on a later fade.
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		
		if (tween.enabled)
		{
			EventDelegate.Add(tween.onFinished, delegate(){HideObjectOnTweensFinish (tween);}, true);
		}
		else
		{
			// With no running root tween, the hide completes at once.
			HideObjectOnTweensFinish(tween);
		}
	}

	//Uses to set fade value in UIPanels if we should hide objects in scene
	void ShowObjectOnTweenFinish(UITweener finishedTween)
	{
		// The alpha is snapped to exactly 1 after the tween. The object is reactivated and the
		// root's UIPanel, which must exist, is refreshed so the panel is redrawn.
		GameObject go = finishedTween.gameObject;
		(finishedTween as TweenAlpha).alpha = 1f;
		go.SetActive(true);
		go.GetComponent<UIPanel>().Refresh();
	}
	
	/// <summary>
	/// Showing the splash fades the background out and cancels a splash hide in progress.
	/// </summary>
	private void ShowUI(ViewType viewType)
	{
		GameObject viewObject = GetUI (viewType);

		ShowObject(viewObject);

		// take care of anomalies
		if (viewType == ViewType.Splash)
		{
			splashHiding = false;
			HideObject(background);
		}
	} 

	/// <summary>
	/// Unlike HideObject there is no activeInHierarchy check, so showing an already visible view
	/// replays the fade. The object is activated first; Unity does not update tweens on inactive
	/// objects.
	/// </summary>
	public void ShowObject(GameObject go)
	{
		go.SetActive(true);
		UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
		
		for (int i = 0; i < panels.Length; i++)
		{
			// Each child panel restarts from 0.01 alpha and eases in to 1 over viewFadeDuration.
			panels[i].alpha = .01f;
			TweenAlpha.Begin(panels[i].gameObject, viewFadeDuration, 1f);
			TweenAlpha twAlpha = panels[i].GetComponent<TweenAlpha>();
			if(twAlpha != null)
			{
				twAlpha.method = UITweener.Method.EaseIn;
			}
		}

		// Same one-shot completion handling as HideObject, this time ending in
		// ShowObjectOnTweenFinish.
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween.enabled)
		{
			EventDelegate.Add(tween.onFinished, delegate(){ShowObjectOnTweenFinish (tween);}, true);
		}
		else
		{
			ShowObjectOnTweenFinish(tween);
		}
	} 

	/// <summary>
	/// The single entry point for forward navigation: it adjusts the path, fades out the old top
	/// view, pushes and shows the new one, and returns the new view's GameObject. addToPath is
	/// stored in the pushed View.
	/// </summary>
	private GameObject ChangeToView(ViewType newView, bool addToPath)
	{
		// With an empty path there is nothing to hide; the new view is only pushed and shown. The
		// first ShowSplash takes this route.
		if (viewPath.Count > 0)
		{
			// do nothing if already on specified view
			ViewType oldView = viewPath.Peek().type;
			// Asking for the current view changes nothing: no push and no fade.
			if (oldView == newView)
			{
				return GetUI(oldView);
			}
			
			// remove intermediate views from path if if new view is in the view path
			if (IsViewInViewPath (newView))
			{ 
				// A target already in the path is unwound down to and including its old entry, so
				// it is pushed again at the top and never appears twice. Example, top first: Shop,
				// Profile, Lobby, Splash, going to Lobby: the path becomes Lobby, Splash.
				while (viewPath.Peek().type != newView)
				{
					viewPath.Pop();
				}
				viewPath.Pop();
			}
                     
			// remove Setup from path when player goes to Lobby or Blitz from Setup screen
			while ( (newView == ViewType.Blitz || newView == ViewType.Lobby) && (viewPath.Peek().type == ViewType.Setup || viewPath.Peek().type == ViewType.ExtraCards))
			{
				viewPath.Pop();
			}
			
			// Only the view that was on top before the unwinding is faded out. Entries popped
			// above are not touched.
			HideUI(oldView);
		}
		
		// take care of anomalies
		if (newView == ViewType.Splash)
		{
			// The splash screen is always the only entry in the path.
			viewPath.Clear();
		}
		
		// add to view path?
		View view = new View(newView, addToPath);
		viewPath.Push(view);
		// Peek returns the view just pushed, so the new view is what gets shown and returned.
		ShowUI(viewPath.Peek().type);
		return GetUI(viewPath.Peek().type);
	}

	/// <summary>
	/// Scans the path from top to bottom. An empty path gives false.
	/// </summary>
	private bool IsViewInViewPath(ViewType viewType)
	{
		foreach (View view in viewPath)
		{
			if (view.type == viewType)
			{
				return true;
			}
		}

		return false;
	}

	public View GetCurrentView()
	{
		// Stack.Peek throws InvalidOperationException on an empty stack, so callers need at least
		// one view in the path.
		return viewPath.Peek();
	}
	
	private GameObject GetViewBack()
	{
		// The current top is recorded as ViewBeforeBack before anything moves.
		View oldView = viewPath.Peek();
		
		SetViewBeforeBack(oldView);
		
		// save old paths
		Stack<View> oldPaths = new Stack<View>();
		
		// Entries whose order is lower than the current view's, or whose type matches it, are
		// moved aside. The first entry that is neither becomes the back target. Convert.ToInt32
		// compares order as a number whatever its convertible type. Example with orders top first
		// A 1, B 0, C 1, leaving A: A matches its own type, B has 0 below 1, and the loop stops at
		// C.
		while (Convert.ToInt32(viewPath.Peek().order) < Convert.ToInt32(oldView.order) || viewPath.Peek().type == oldView.type)
		{
			oldPaths.Push(viewPath.Pop());
		}

		// When the target is Blitz, the path is restored unchanged and SM_ShowBlitz asks for blitz
		// data instead of switching views.
		if(viewPath.Peek().type == ViewType.Blitz)
		{
			while(oldPaths.Count != 0)
			{
				viewPath.Push(oldPaths.Pop());
			}
			SM_ShowBlitz();
		}
		else
		{
			// Otherwise the path is restored, the old top fades out, and the skipped entries are
			// deactivated and popped without a fade. The target then fades in. In the A, B, C
			// example, A fades out, B is switched off and C appears.
			while(oldPaths.Count != 0)
			{
				viewPath.Push(oldPaths.Pop());
			}
			HideUI(viewPath.Pop().type);

			while (Convert.ToInt32(viewPath.Peek().order) < Convert.ToInt32(oldView.order) || viewPath.Peek().type == oldView.type)
			{
				GetUI(viewPath.Pop().type).SetActive(false);
			}
			ShowUI(viewPath.Peek().type);
		}
		
		return GetUI(viewPath.Peek().type);
	}
	
	/// <summary>
	/// SKs the show splash.
	/// </summary>
	// show the start splash screen
	//keep in project
	public void ShowSplash()
	{
		// Shows the splash as the only path entry, then uploads any dirty profile.
		ChangeToView(ViewType.Splash, true);
		UpdateUserProfile();
	}
    
    /// <summary>
    /// Shows the boost purchased.
    /// </summary>
	//keep in project
    public void ShowBoosterPurchasedScreen(BoosterPackConfig booster)
    {
		// Opens the booster view without changing how it is recorded in the path, then hands it
		// the purchased pack to display.
		ChangeToView(ViewType.BoosterPurchased, false);
        viewBoosterPackPurchased.GetComponent<BoosterPurchased>().SetPack(booster);
    }
	
	/// <summary>
	/// SKs the re input splash.
	/// </summary>
	//keep in project
	public void ReInputSplash()
	{
		// Resets the path to a single Splash entry without changing which objects are visible.
		// SM_OnBack relies on this to rebuild the path.
		viewPath.Clear();
		viewPath.Push(new View(ViewType.Splash, true));
	}
	
	/// <summary>
	/// Shows the login form
	/// </summary>
	public void SM_ShowLoginForm()
	{
		// Login and signup share the LoginForm component. Its Mode must be set before the view
		// appears.
		viewLogin.GetComponent<LoginForm>().Mode = LoginForm.Methods.Login;
		ChangeToView(ViewType.Login, false);
	}

    // keep in project
    public void SM_ShowSelectTeamForm()
    {
        ChangeToView(ViewType.SelectTeam, false);
	}

	public void ShowMergeWithFacebookForm()
	{
		ChangeToView(ViewType.MergeWithFacebook, true);
	}
    
	public void ShowMergeForm()
	{
		ChangeToView(ViewType.Merge, true);
	}

    public void SM_ShowCreditsForm()
    {
        ChangeToView(ViewType.Credits, true);
    }

    public void ShowExtraCardsForm()
    {
        // Asks the shop controller to show all games before the extra cards view opens.
        ShopController.Instance.ShowAllGames();
        ChangeToView(ViewType.ExtraCards, true);
    }
    
    /// <summary>
    /// SKs the m_ show power cards form.
    /// </summary>
	//keep in project
    public void SM_ShowPowerCardsForm()
    {
        // Opens only after ShowLoginForm reports a complete login. A revenue event tagged with the
        // platform name is recorded each time.
        if (!ShowLoginForm())
    	{
            ShopController.Instance.ShowAllGames();
    		ChangeToView(ViewType.PowerCards, true);
    
    		KontagentEventTracker.Instance.Track(Constants.EventTypeRevenue, new object[]{ Platform.GetName() });

    		UpdateUserProfile();
    	}
    }
    
    public void SM_ShowCraftCardsForm()
    {
        ChangeToView(ViewType.CraftCards, true);
    }
    
    public void SM_ShowCardsUsageForm()
    {
        ChangeToView(ViewType.CardsUsage, true);
    }
    
    /// <summary>
    /// SKs the on back from lose battle.
    /// </summary>
    void OnBackFromViewExceptSplash()
    {
        // Processes the result of the finished game, then returns to the splash screen unless it
        // is already on top.
        NetworkController.Instance.ProcessGameResult();
        if(viewPath.Peek().type != ViewType.Splash)
        {
            ShowSplash();
        }
    }

    /// <summary>
    /// SKs the on player acceptes duel.
    /// </summary>
    /// //keep in project
    void PlayerAcceptesDuel()
    {
        // Broadcasts the duel status change, reports acceptance to the server, then resets the
        // menu to the splash screen.
        EventManager.Instance.DispatchEvent(Constants.EventDuelStatusUpdated);
        NetworkController.Instance.UpdateStatusOfBattle(true);
		ShowSplash();
    }

    /// <summary>
    /// SKs the on player declines duel.
    /// </summary>
    /// //keep in project
    void PlayerDeclinesDuel()
    {
        // Same as PlayerAcceptesDuel, but reports a decline and goes back one step instead of
        // resetting to the splash screen.
        EventManager.Instance.DispatchEvent(Constants.EventDuelStatusUpdated);
        NetworkController.Instance.UpdateStatusOfBattle(false);
        SM_OnBack();
    }

    /// <summary>
    /// Shows register form 
    /// </summary>
    public void SM_ShowSignUpForm()
    {
		// Uses the signup mode of LoginForm on its own view.
		viewSignup.GetComponent<LoginForm>().Mode = LoginForm.Methods.Signup;
        ChangeToView(ViewType.Signup, false);
    }

	/// <summary>
	/// SKs the show name form.
	/// </summary>
    public void ShowNameForm()
    {
        ChangeToView(ViewType.Nickname, true);
    }

    /// <summary>
    /// SM_s the show lobby.
    /// </summary>
    // Show the lobby scene
    //keep in project
    public void SM_ShowLobby()
    {
        // Entering the lobby clears any stored accepted game, so the next match does not start as
        // an old challenge.
        if (!ShowLoginForm())
        {   
            accepted = null;
            ChangeToView(ViewType.Lobby, true);
            UpdateUserProfile();
        }
    }
    
    /// <summary>
    /// SM_s the show leaderboards.
    /// </summary>
    //keep in project
    public void SM_ShowLeaderboards()
    {
        if (!ShowLoginForm())
        {
            ChangeToView(ViewType.Leaderboards, true);
        }
    }
    
    /// <summary>
    /// SM_s the show ranks.
    /// </summary>
    //keep in project
    public void SM_ShowRanks()
    {
        if (!ShowLoginForm())
        {
            ChangeToView(ViewType.Ranks, true);
        }
    }

    /// <summary>
    /// Needs a complete login. No view change happens here; ShowBlitz, the
    /// EventTriggerGoToBlitzForm listener, is what switches to the Blitz view.
    /// </summary>
    public void SM_ShowBlitz()
    {
        if (!ShowLoginForm())
        {
            NetworkController.Instance.GetBlitzIndex();
        }
    }

    private void SM_ShowBlitzForm()
    {
        if (!ShowLoginForm())
        {
            // Forces online mode before requesting the blitz data.
            GameController.gameMode = GameMode.Online;
            SM_ShowBlitz();
        }
    }

    private void ShowBlitz(GameReference reference)
    {
        // Switches to the Blitz view and lets BlitzForm draw the snapshot carried by the
        // reference.
        ChangeToView(ViewType.Blitz, true);
        viewBlitz.GetComponent<BlitzForm>().FrameSnapshotNew(reference);
    }

    void ActiveBlitzCreated(GameReference reference)
    {
        // A state 2 match is offered through a confirmation popup with no timer and a Lifetime of
        // 0; accept and decline go to BlitzRequestAccepted and BlitzRequestDeclined. When only the
        // splash entry is in the path, the splash is faded in first.
        if (reference.state == 2)
        {
            if ( viewPath.Count == 1 && viewPath.Peek().type == ViewType.Splash)
            {
                ShowUI(viewPath.Peek().type);
            }
            accepted = reference;
            challengedUser = reference.OpponentPreferences;
            viewBlitz.GetComponent<BlitzForm>().FrameSnapshotBlitz(reference);
            GameObject blitzConfirmationPopup = (GameObject)Instantiate(ResourcesHelper.Load (GameSettings.blitzConfirmationPopupName, typeof(GameObject)) as GameObject);
            blitzConfirmationPopup.GetComponentInChildren<BlitzConfirmationPopup>().ShowFor(reference);
            blitzConfirmationPopup.GetComponentInChildren<BlitzConfirmationPopup>().HideTimer();
            ConfirmPopup confirmingPopup = blitzConfirmationPopup.GetComponent<ConfirmPopup>();
            confirmingPopup.onCancel = () => BlitzRequestDeclined(reference);
            confirmingPopup.onChoice1 = () => BlitzRequestAccepted(reference);
            confirmingPopup.Lifetime = 0;
            confirmingPopup.stopBubble = true;
            PopupStack.Instance.AddPopUp(blitzConfirmationPopup);
        }
        else if(reference.OpponentUID != 0 && reference.state != 1 && !SceneLoader.Instance.IsLoading)
        {
            // A match with a known opponent that is not in state 1 goes straight into the game,
            // unless a scene is already loading.
            SceneLoader.LoadOnlineGame(reference);
        }
        else if(!SceneLoader.Instance.IsLoading)
        {
            // Otherwise the Blitz view shows the match. A random-match popup that is still up gets
            // a positive click.
            ChangeToView(ViewType.Blitz, true);
            viewBlitz.GetComponent<BlitzForm>().FrameSnapshotBlitz(reference);
            if(BlitzRandomPopup != null)
            {
                PopupStack.Instance.OnQueuedPositiveClick();
            }
        }
        else if(SceneLoader.Instance.IsLoading)
        {
            // While a scene is loading, only the splash screen is shown.
            ShowSplash();
        }
    }

    void AcceptActiveBlitz()
    {
        // The listener's current match state may be null. BlitzRequestAccepted then falls back to
        // the splash screen.
        BlitzRequestAccepted(BlitzMatchListener.Instance.GetCurrentMatchState());
    }

    /// <summary>
    /// Joins the timed match the player accepted (the listener's, or the challenge a popup showed):
    /// setup in blitz mode, then the game.
    /// </summary>
    void BlitzRequestAccepted(GameReference reference)
    {
        if(reference == null)
        {
            ShowSplash();
            return;
        }
        // A challenge popup on top of the stack is closed through its positive action before the
        // game is entered.
        if(PopupStack.CurrentPopupType == PopupIdentifier.PopupType.ChallengeHasBeenMade)
        {
            PopupStack.Instance.OnQueuedPositiveClick();
        }
        NetworkController.Instance.EnterGame(reference);
        accepted = reference;
        challengedUser = reference.OpponentPreferences;
        if (challengedUser != null)
        {
            // The opponent's id is zeroed on the stored preferences.
            challengedUser.id = 0;
        }
        SM_ShowSetupForm(OnlineGameMode.Blitz);
        // Cleared after acceptance, so a later FindStartScreen does not accept the same match
        // again. The listener's state is reset too.
        acceptedBlitz = false;
        BlitzMatchListener.Instance.ResetCurrentMatchState();
    }


	/// <summary>
	/// SKs the m_ show profile.
	/// </summary>
	//keep in project
	public void SM_ShowProfile()
	{
        // Requests daily quests and switches only when the profile is not already on top.
        // Otherwise EventAlreadyOnProfile lets the open profile react.
        if (!ShowLoginForm())
        {   
            if (viewPath.Peek().type != ViewType.Profile)
            {
                NetworkController.Instance.GetDailyQuests();
                ShopController.Instance.ShowAllGames();
                ChangeToView(ViewType.Profile, true);
                UpdateUserProfile();
            }
            else       // user is already on Profile scene
            {
                EventManager.Instance.DispatchEvent(Constants.EventAlreadyOnProfile);
            }
        }
	}
    
    /// <summary>
    /// OnGamesList gets list of games
    /// </summary>
    /// <param name="games">
    /// GameReference[]
    /// </param>
    public void OnGamesList(GameReference[] games)
    {
    }
    
    /// <summary>
    /// OnFriendsList gets list of friends
    /// </summary>
    /// <param name="friends">
    /// Freinds[]
    /// </param>
    public void OnFriendsList(PreferencesResponse[] friends)
    {
        // The friend list is not stored here; the handler only broadcasts that it changed.
        EventManager.Instance.DispatchEvent(Constants.EventFriendsListUpdated);
    }
	    
    /// <summary>
    /// M_s the show setup form.
    /// </summary>
	//keep in project
    public void SM_ShowSetupForm()
    {
        // Resets the online mode. With no team owned, nothing changes yet: the flag lets
        // OnPingShopResponse choose between Setup and SelectTeam when the next shop response
        // arrives.
        onlineGameMode = OnlineGameMode.None;
        if (isAnyTeamBought())
        {
            ShopController.Instance.ShowAllGames ();
            ChangeToView(ViewType.Setup, true);
        }
        else
        {
            ShopController.Instance.ShowAllGames ();
            showTeamSelectForm = true;
        }
    }

    /// <summary>
    /// Same flow as the parameterless overload, but keeps the given mode. EventSetupFormShown is
    /// dispatched only when Setup actually opened.
    /// </summary>
    public void SM_ShowSetupForm(OnlineGameMode mode)
    {
        onlineGameMode = mode;
        if (isAnyTeamBought())
        {
            ShopController.Instance.ShowAllGames ();
            ChangeToView(ViewType.Setup, true);
            EventManager.Instance.DispatchEvent(Constants.EventSetupFormShown);
        }
        else
        {
            ShopController.Instance.ShowAllGames ();
            showTeamSelectForm = true;
        }
    }

    /// <summary>
    /// SKs the on ping shop responce.
    /// </summary>
    /// //keep in project
    public void OnPingShopResponse()
    {
        // Answers a pending request from SM_ShowSetupForm by checking ownership again. The flag is
        // cleared in every case, so one shop response consumes at most one request.
        if (showTeamSelectForm)
        {
            if (isAnyTeamBought())
            {
                ChangeToView(ViewType.Setup, true);
            }
            else
            {
                ChangeToView(ViewType.SelectTeam, false);
            }
        }
        showTeamSelectForm = false;
    }
    // validate that user has at least 1 team
    /// <summary>
    /// Determines whether this instance is any team bought.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is any team bought; otherwise, <c>false</c>.
    /// </returns>
    //keep in project
    public bool isAnyTeamBought()
    {
        // Returns true at the first team whose shop product exists with a quantity above zero.
        // With no teams configured, or none owned, it returns false.
        int size = TeamsConfig.Instance.GetCount();
        Product product;
        for (int i=0; i<size; i++)
        {
            TeamConfig teamConfig = TeamsConfig.Instance.Teams [i];
            product = ShopController.Instance.GetProduct (teamConfig.sku);
            bool isTeamBought = product != null && product.quantity > 0;
            if (isTeamBought)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// SKs the on team selects.
    /// </summary>
    //keep in project
    public void GetCards()
    {
        // Requests cards for the current online mode, deck type and game type.
        ShopController.Instance.GetCardsFromServer(onlineGameMode, this.deckType, this.gameType);
    }
    
    /// <summary>
    /// SKs the on cards purchased.
    /// </summary>
    //keep in project
    void OnCardsPurchased(List<Card> purchasedCards)
    {
        // With no team chosen the join is refused, and boostIsSetup keeps its value.
        if (teamId == 0)
        {
            PopupStack.Instance.ShowMessage("Popup_SelectATeam");
            return;
        }
        
        // accepted never returns null, and challengedUser may be null for a random match. A failed
        // join is only logged.
        if (NetworkController.Instance.JoinGameFindOrCreate (teamId, purchasedCards, this.accepted, this.challengedUser, onlineGameMode, addToFriends, gameType, deckType)) 
        {
        } else {
            DebugUtils.LogError ("NetworkController.Instance.JoinGameFindOrCreate() failed!");
        }
		// Cleared after every join attempt that reached this line.
		boostIsSetup = false;// don't create boost on next cards will request
    }
    
    /// <summary>
    /// SKs the on team selected.
    /// </summary>
    /// <param name='selectedTeam'>
    /// Selected team.
    /// </param>
    /// //keep in project
    public void SetCurrentTeamId (int selectedTeam)
    {
        teamId = selectedTeam;
    }
    
    public void SetCurrentGameType (int currentGameType)
    {
        gameType = currentGameType;
    }
    
    public void SetCurrentDeckType (int deckType)
    {
        this.deckType = deckType;
    }
    
    public int GetCurrentTeamId ()
    {
        return teamId;
    }
    
    /// <summary>
    /// SKs the joined game.
    /// </summary>
    /// //keep in project
    void OnMatchJoined(GameReference reference)
    {
        // Each joined or queued match clears the stored challenge data first.
        accepted = null;
        challengedUser = null;
        // A player with no team and the default avatar takes the default avatar of the team in the
        // reference. The change is saved, the profile is marked dirty for the next upload, and
        // listeners are told the avatar changed.
        if(!isAnyTeamBought() && AvatarsConfig.Instance.GetCurrentAvatar().uid==AvatarsConfig.Instance.GetDefaultAvatarUID())
        {
            PlayerPrefsExt.SetInt(Constants.KeySelectedAvatarID, TeamsConfig.Instance.getTeamById(reference.team).defaultAvatarID);//setting avatar of team-apponent as default
            PlayerPrefsExt.Save (); 
            NetworkController.IsProfileDirty = true;
            EventManager.Instance.DispatchEvent(Constants.EventAvatarChanged);
        }

        // Non-challenge matches with a positive Id, and challenges in state 3 or higher, go to
        // ShowChallengeAcceptedFormOrDeclineForm. There, states 3 to 6 load the game and 7 and 8
        // show messages. Example: a challenge in state 4 loads the game, one in state 1 falls to
        // the branches below.
        if ((reference.Id > 0 && !reference.IsChallenge) || (reference.state >= 3 && reference.IsChallenge))
        {
            ShowChallengeAcceptedFormOrDeclineForm(reference);
        }
        else if(reference.IsChallenge)
        {
            // When the server sends no timers, the default from GameSettings is used as the popup
            // lifetime.
            int closePopupSeconds = (reference.Timers == null) ? GameSettings.MatchIsQueuedConfirmationHideTimeoutDefault : reference.Timers.QueueTimer;
            // A known opponent gets a challenge popup with accept and decline actions, and only
            // while none is already up.
            if (reference.OpponentUID != 0)
            {
                if (blitzChallengePopup == null)
                {
                    GameObject challengePopup = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.blitzChallengeHasBeenMadePopupName, typeof(GameObject)) as GameObject);
                    blitzChallengePopup = challengePopup;
                    challengePopup.GetComponentInChildren<BlitzChallengeHasBeenMadePopup>().ShowFor(reference);
                    ConfirmPopup confirmingPopup = challengePopup.GetComponent<ConfirmPopup>();
                    confirmingPopup.onCancel = () => BlitzRequestDeclined(reference);
                    confirmingPopup.onChoice1 = () => BlitzRequestAccepted(reference);
                    confirmingPopup.Lifetime = closePopupSeconds;
                    confirmingPopup.stopBubble = true;
                    PopupStack.Instance.AddPopUp(challengePopup);
                }
            }
            else if (blitzRandomPopup == null)
            {
                // A random match gets its own popup without accept or decline actions. If one is
                // already up, it is refreshed with the new reference and its lifetime restarts.
                GameObject randomPopup = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.blitzRandomHasBeenMadePopupName, typeof(GameObject)) as GameObject);
                randomPopup.GetComponentInChildren<BlitzRandomHasBeenMadePopup>().OnAppear(reference);
                blitzRandomPopup = randomPopup;
                ConfirmPopup confirmingPopup = randomPopup.GetComponent<ConfirmPopup>();
                confirmingPopup.Lifetime = closePopupSeconds;
                confirmingPopup.stopBubble = true;
                PopupStack.Instance.AddPopUp(randomPopup);
            }
            else
            {
                blitzRandomPopup.GetComponentInChildren<BlitzRandomHasBeenMadePopup>().OnAppear(reference);
                ConfirmPopup confirmingPopup = blitzRandomPopup.GetComponent<ConfirmPopup>();
                confirmingPopup.Lifetime = closePopupSeconds;
                confirmingPopup.stopBubble = true;
            }
        } else {
            // Non-challenge matches without an Id show the queued popup. Its positive action runs
            // OnGameQueued.
            GameObject gameQueueConfirmationPopup = (GameObject)Instantiate (gameQueuedPrefab);
            gameQueueConfirmationPopup.GetComponent<GameQueuedPopup>().Init(reference);
            Callback callback = new Callback(OnGameQueued);
            PopupStack.Instance.AddPopUp(gameQueueConfirmationPopup, callback, null, null);
        }
        // Every path through this handler ends by asking the shop controller to show all games.
        ShopController.Instance.ShowAllGames ();
    }

    void OnActiveBlitzCancel(int res)
    {

    }

    void OnBlitzResponseResult(GameReference reference)
    {
        // The server's answer goes straight to loading the online game.
        SceneLoader.LoadOnlineGame(reference);
    }
    
	/// <summary>
    /// M the on game queued.
    /// </summary>
	/// //keep in project
    public void OnGameQueued ()
    {
        // Closes the queued popup through its positive action, then returns to the lobby.
        PopupStack.Instance.OnQueuedPositiveClick();
        SM_ShowLobby();
    }
    
    /// <summary>
    /// SKs the m_ show challenge form.
    /// </summary>
    /// //keep in project
    public void SM_ShowChallengeForm()
    {
        // Opens the challenge view only after ShowLoginForm reports a complete login.
        if (!ShowLoginForm())
        {
            ChangeToView(ViewType.Challenge, false);
        }
    }

	public void SM_ShowHotSeatForm()
	{
		ChangeToView(ViewType.HotSeat, false);
	}    
    
    public void SM_ShowSubChallengesForm()
    {
        // Runs as a coroutine on this MonoBehaviour, so Unity stops it if this object is
        // deactivated or destroyed.
        StartCoroutine(ShowSubChallengesForm());
    }
	
	private IEnumerator ShowSubChallengesForm()
	{
		// Needs ChallengesForm.currentChallengePack to be set first; its name key and image link
		// build the section popup.
		GameObject sectionContainer = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.sectionContainer, typeof(GameObject)) as GameObject);
		sectionContainer.transform.Find(GameSettings.ChallengeTitleLabelName).GetComponentInChildren<UILabel>().text = Localization.Localize(ChallengesForm.currentChallengePack.nameKey);
		
		UITexture challengeColorIcon = sectionContainer.transform.Find(GameSettings.ChallengeTitleIcon).GetComponentInChildren<UITexture>();
		ResourcesHelper.UpdateTexture(challengeColorIcon, ChallengesForm.currentChallengePack.imageLink);

        // Polls once per frame for as long as mainTexture stays null. The popup is not added until
        // the icon texture exists.
        while (challengeColorIcon.mainTexture == null)
        {
            yield return null;
        }
        challengeColorIcon.MakePixelPerfect();

        // Timeline after the icon loads: at 0 s the popup is added and the loading flag is set; at
        // 1.0 s the view switches; at 2.5 s the popup closes and the flag clears; at 3.3 s
        // EventSubChallengesIsLoaded is dispatched.
        PopupStack.Instance.AddPopUp(sectionContainer);
        IsSubChallengesloading = true;
        yield return new WaitForSeconds(1.0f);
		ChangeToView(ViewType.SubChallenges, false);
		yield return new WaitForSeconds(1.5f);
		sectionContainer.SendMessage(GameSettings.PopupCloseMessageForController);
		IsSubChallengesloading = false;
        yield return new WaitForSeconds(0.8f);
        
        EventManager.Instance.DispatchEvent(Constants.EventSubChallengesIsLoaded);
    }

    #region
    public void SM_ShowOrderChallenges()
    {
        // Each of these selects a challenge pack by a fixed UID and then runs the same
        // sub-challenges flow.
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10001);
        SM_ShowSubChallengesForm();
    }

    public void SM_ShowChaosChallenges()
    {
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10002);
        SM_ShowSubChallengesForm();
    }

    public void SM_ShowPiratesChallenges()
    {
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10003);
        SM_ShowSubChallengesForm();
    }

    public void ShowTeamChallenges(int teamIndex)
    {
        // The UID is 10000 plus the team index. Example: team 1 gives 10001, the same pack
        // SM_ShowOrderChallenges selects.
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10000 + teamIndex);
        SM_ShowSubChallengesForm();
    }
    #endregion
    
    public void SM_ShowMissionsPack()
    {
        // Opens the mission packs without changing how they are recorded in the path.
        ChangeToView(ViewType.MissionPacks, false);
    }

    /// <summary>
    /// OnGameCreated after player has been queued for a requested game
    /// </summary>
    /// <param name="reference">
    /// Game Reference
    /// </param>
    void ShowChallengeAcceptedFormOrDeclineForm(GameReference gameReference)
    {
        // other user request play with you - show accept/decline panel
        if (gameReference.state == 2)
        {
            // An incoming challenge in state 2 is stored as the accepted game and opponent, so
            // that its accept action, EvenCardWarning, opens Setup for that opponent.
            accepted = gameReference;
            challengedUser = gameReference.OpponentPreferences;

            GameObject acceptDeclimeFormContainer = (GameObject)Instantiate(ResourcesHelper.Load (GameSettings.acceptOrDeclinePopup, typeof(GameObject)) as GameObject);
            acceptDeclimeFormContainer.GetComponent<AcceptOrDeclinePrefabController>().SetCallbacks (new Callback (EvenCardWarning), gameReference);
            acceptDeclimeFormContainer.GetComponent<AcceptOrDeclinePrefabController>().NickName.text = gameReference.Name;
            UITexture challengeAvatar  = acceptDeclimeFormContainer.GetComponentInChildren<UITexture>(); 
            challengeAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(gameReference.OpponentAvatarUID).IconTexture;

            // A texture without a material gets one built from its shader, so the team colour can
            // be set on it.
            if(challengeAvatar.material == null)
            {
                Material avatarMaterial = new Material(challengeAvatar.shader);
                avatarMaterial.mainTexture = challengeAvatar.mainTexture;
                challengeAvatar.material = avatarMaterial;
            }

            // White from the team colour lookup is treated as no colour: the challenge falls back
            // to TEAM_1's main colour here, and the waiting popup below falls back to TEAM_2's.
            Color color = TeamColorsConfig.Instance.GetTeamColorByUID(gameReference.OpponentTeamColor);
            if (color != Color.white)
            {
                challengeAvatar.material.SetColor(Constants.BlitzAvatarColor, color);
            }
            else
            {
                challengeAvatar.material.SetColor(Constants.BlitzAvatarColor, (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
            }

            PopupStack.Instance.AddPopUp(acceptDeclimeFormContainer, false, Vector3.zero);
        }
        else if(gameReference.state == 1)//waiting for another player
        {
            // A state 1 challenge gets the confirmation popup, whose controller is given only the
            // reference and no accept callback.
            GameObject challengeIsMade = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.challengeConfirmationPopup, typeof(GameObject)) as GameObject);
            challengeIsMade.GetComponent<AcceptOrDeclinePrefabController>().SetCallbacks (gameReference);
            challengeIsMade.GetComponent<AcceptOrDeclinePrefabController>().NickName.text = gameReference.Name;
            UITexture challengeAvatar = challengeIsMade.GetComponentInChildren<UITexture>();
            challengeAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(gameReference.OpponentAvatarUID).IconTexture;

            if(challengeAvatar.material == null)
            {
                Material avatarMaterial = new Material(challengeAvatar.shader);
                avatarMaterial.mainTexture = challengeAvatar.mainTexture;
                challengeAvatar.material = avatarMaterial;
            }

            Color color = TeamColorsConfig.Instance.GetTeamColorByUID(gameReference.OpponentTeamColor);
            if (color != Color.white)
            {
                challengeAvatar.material.SetColor(Constants.BlitzAvatarColor, color);
            }
            else
            {
                challengeAvatar.material.SetColor(Constants.BlitzAvatarColor, (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
            }

            PopupStack.Instance.AddPopUp(challengeIsMade, false, Vector3.zero);
        }
        else if (gameReference.state > 1 && gameReference.state < 7)
        {
            // States 1 and 2 were handled above, so this covers states 3 to 6.
            SceneLoader.LoadOnlineGame(gameReference);
        }
        else if (gameReference.state == 7)  // declined
        {
            PopupStack.Instance.ShowMessage("PopupText_PlayerDeclined");
        }
        else if (gameReference.state == 8)  // accepted but expired
        {
            PopupStack.Instance.ShowMessage("PopupText_ExpiredNoGames");
        }
        else  // no longer exists
        {
            // Reached for state 0, negative states and states above 8.
            PopupStack.Instance.ShowMessage("PopupText_NotAccepted");
        }
    }

    void WheelOfFortuneDataLoaded()
    {
        // Only requests the wheel data. The scene opens in OnWheelDataLoaded once the data
        // arrives.
        NetworkController.Instance.GetWheelData();
    }

    void OnWheelDataLoaded(WheelResponse response)
    {
        DebugUtils.Log("OnWheelDataLoaded");
        // The response is stored in a static field before the wheel scene loads, so the new scene
        // can read it.
        WheelOfFortune.initializeData = response;
        SceneLoader.LoadWheelOfFortune();
    }
	
	/// <summary>
	/// Shows the shop items.
	/// </summary>
	//keep in project
	void SM_ShowShop()
	{
        // The flag does not change what ShowShop does.
        bool tryGetCurrentTab = false;
		ShowShop(tryGetCurrentTab);
	}
	
	/// <summary>
	/// Shows the shop items.
	/// </summary>
	/// <paramname="tryGetCurrentTab">If set to <c>true</c> try get current tab.</param>
	/// //keep in project
    void ShowShop(bool tryGetCurrentTab)
    {
		// Opens the shop only after ShowLoginForm reports a complete login, then asks the shop
		// controller to show all games.
		if (!ShowLoginForm())
        {
            ChangeToView(ViewType.Shop, true);
            // initialize shop
            ShopController.Instance.ShowAllGames ();
        }
	}

    void ShowShopIfNotOpened()
    {
        // Avoids reopening the shop, and replaying its fade, when it is already on top.
        if (viewPath.Peek().type != ViewType.Shop)
        {
            ShowShop(false);
        }
    }

    /// <summary>
    /// A screen sends the player to the shop for a product it lacks (the team colours, the
    /// avatars): the shop opens over the menus.
    /// </summary>
    void GoToShop(BaseProductConfig product)
    {
        ShowShopIfNotOpened();
    }
	
	public void SM_ShowShopCards()
	{
		// ShowShop may not switch, when login is still needed, so the tab is selected only if the
		// shop really is on top afterwards.
		if (viewPath.Peek().type != ViewType.Shop)
		{
            ShowShop(true);
		}
		
		if (viewPath.Peek().type == ViewType.Shop)
		{
            EventManager.Instance.DispatchEvent(Constants.EventShopCardsTabSelected);
			// The tab is found under TabsInShopContainer by its configured name and made the
			// current, checked tab.
			UITab.current = TabsInShopContainer.transform.FindChild(GameSettings.ShopHalfTab).gameObject.GetComponent<UITab>();
			UITab.current.isChecked = true;
		}
	}

    void SM_ShowShopBooster()
    {
        // Same pattern as SM_ShowShopCards, selecting the booster tab.
        if (viewPath.Peek().type != ViewType.Shop)
        {
            ShowShop(true);
        }

        if (viewPath.Peek().type == ViewType.Shop)
        {
            EventManager.Instance.DispatchEvent(Constants.EventShopBoosterTabSelected);
            UITab.current = TabsInShopContainer.transform.FindChild(GameSettings.ShopBoosterTab).gameObject.GetComponent<UITab>();
            UITab.current.isChecked = true;
        }
    }

    void SM_ShowShopPowerCardss()
    {
        // Same pattern again, selecting the full tab.
        if (viewPath.Peek().type != ViewType.Shop)
        {
            ShowShop(true);
        }
        
        if (viewPath.Peek().type == ViewType.Shop)
        {
            EventManager.Instance.DispatchEvent(Constants.EventShopPowerCardsTabSelected);
            UITab.current = TabsInShopContainer.transform.FindChild(GameSettings.ShopFullTab).gameObject.GetComponent<UITab>();
            UITab.current.isChecked = true;
        }
    }
    
    /// <summary>
    /// M_s the military patches.
    /// </summary>
	//keep in project
    void SM_MilitaryPatches()
    {
        // Sets up the hot-seat game. A landscape layout then uses the hot-seat form, and otherwise
        // the usual Setup form.
        HotSeatController.Instance.GoToHotSeatSetup();
        if(GameController.CheckLandscape())
        {
            SM_ShowHotSeatForm();
        }
        else
        {
            SM_ShowSetupForm();
		}
	}
    
    /// <summary>
    /// SK_s the open help page.
    /// </summary>
    /// //keep in project
    public void SM_OpenNewsPage()
    {
        GameSettings.Instance.OpenNewsPage();
    }
    
/// <summary>
/// SK_s the open help page.
/// </summary>
/// //keep in project
    public void SM_OpenHelpPage()
    {
        GameSettings.Instance.goHelpPage();
    }

    public void ShowExtraCardInfoPopup (string cardParamName)
    {
        // A new description popup is made for each request and filled from the card parameter
        // name.
        GameObject newExtraCardDescriptionPopup = (GameObject)Instantiate (extraCardInfoPopup);
        newExtraCardDescriptionPopup.GetComponentInChildren<NewExtraCardDescriptionPopup>().CreateFromResponse(cardParamName);
        PopupStack.Instance.AddPopUp(newExtraCardDescriptionPopup, false, Vector3.zero);
    }
    
    /// <summary>
    /// SKs the m_ on invite.
    /// </summary>
    //keep in project
    public void SM_OnInvite()
    {
        string userNickname = NicknamesController.GetPlayerNickname();
        // Example: for a player with a nickname, the localized invite code text is followed by a
        // space and InviteTextExtension formatted with that nickname. Without a nickname only the
        // code text is sent.
        string invitation = Localization.Localize ("HgCode");

        if (!string.IsNullOrEmpty (userNickname))
        {
            invitation += " " + string.Format (Localization.Localize("InviteTextExtension"), userNickname);
        }

        // The invitation goes out as a Facebook app request; with no recipient given, the player
        // picks the friends in the dialog. Without a Facebook session there is nobody to send it to.
        if (FacebookAndroid.isSessionValid ())
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(FacebookAndroid.DIALOG_PARAM_TITLE, Localization.Localize("Invite"));
            parameters.Add(FacebookAndroid.DIALOG_PARAM_TYPE, FacebookAndroid.DIALOG_TYPE_APPREQUESTS);
            parameters.Add(FacebookAndroid.DIALOG_PARAM_MESSAGE, invitation);
            FacebookAndroid.showDialog(FacebookAndroid.DIALOG_TYPE_APPREQUESTS, parameters);
        }
    }
	
	private void ShowFriendInvitedPopup(int addedFriendsCount)
	{
		GameObject invitationPopup = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.popupTemplate, typeof(GameObject)) as GameObject);
		// The count picks singular text only for exactly 1. Zero and every other count use the
		// plural text. Example: 3 formats the plural text with 3.
		invitationPopup.transform.Find(GameSettings.PopupTitleLabel).gameObject.GetComponent<UILabel>().text = 
			Localization.Localize("PopupText_FriendInvited") + " " + string.Format(addedFriendsCount == 1 ? Localization.Localize("PopupText_FriendSingular_Invited") : Localization.Localize("PopupText_FriendPlural_Invited"), addedFriendsCount);
		PopupStack.Instance.AddPopUp(invitationPopup, false, Vector3.zero);
	}
    
    /// <summary>
    /// SKs the m_ on player profile from the response
    /// </summary>
    /// <param name='reference'>
    /// Preferences response 
    /// </param>
    public void OnShowPlayerProfile(PreferencesResponse reference)
    {
		// The popup is pushed before it is filled with the player's information.
		GameObject playerProfilePopup = (GameObject)Instantiate(ResourcesHelper.Load(GameSettings.playerProfilePopup, typeof(GameObject)) as GameObject);
        PopupStack.Instance.AddPopUp(playerProfilePopup);
        playerProfilePopup.GetComponentInChildren<PlayerProfileInfo>().SetInfo(reference);
    }
    
    /// <summary>
    /// SKs the m_ on button new blitz.
    /// </summary>
    public void SM_ButtonNewBlitz ()
    {
        // Clears any stored challenge, so a new blitz starts as a fresh match in blitz mode.
        accepted = null;
        challengedUser = null;
        SM_ShowSetupForm(OnlineGameMode.Blitz);
    }

    private void BlitzPushed ()
    {
        // Going back from the active blitz asks for the blitz data again through SM_ShowBlitz.
        SM_ShowBlitz();
    }

    /// <summary>
    /// SKs the m_ on upload blitz wins credits.
    /// </summary>
    /// <param name='reference'>
    /// Reference.
    /// </param>
    private void SK_OnJoinGameFindOrCreate(PreferencesResponse reference)
    {
        // Joins with the given opponent and an empty card list, passing false as the final
        // argument.
        challengedUser = reference;
        NetworkController.Instance.JoinGameFindOrCreate(teamId, new List<Card>(), this.accepted, this.challengedUser, onlineGameMode, addToFriends, gameType, deckType, false);
    }
    
    /// <summary>
    /// SKs the blitz push back.
    /// </summary>
    private void JoinGameFindOrCreateFailed()
    {
        // The failure handler repeats the join with the same state, passing true as the final
        // argument.
        NetworkController.Instance.JoinGameFindOrCreate (teamId, new List<Card>(), this.accepted, this.challengedUser, onlineGameMode, addToFriends, gameType, deckType, true);
    }
    
    /// <summary>
    /// Shows the login form if user is not authenticated
    /// </summary>
    /// <returns>
    /// The login form.
    /// </returns>
    public bool ShowLoginForm()
    {
        // Returns false only when the client is connected, authenticated and has a complete
        // profile. Every other case starts the missing step, such as authentication, the name
        // form, or a platform login message or the login form, and returns true so the caller
        // stops.
        if (!NetworkController.IsConnected)
        {
            NetworkController.Instance.Authenticate(FacebookAppId);
        } 
        else if (NetworkController.IsAuthenticated)
        {
            if (NetworkController.IsComplete)
            {
                return false;
            }
            else
            {
                ShowNameForm();
            }
        }
        else if (NetworkController.IsConnected)
        {
            if (FacebookController.IsAvailable)
            {
                PopupStack.Instance.ShowMessage("PopupText_LoginFacebook");
            } 
            else if (KongregateController.IsAvailable)
            {
                PopupStack.Instance.ShowMessage("PopupText_LoginKongregate");
            } 
            else
            {
                SM_ShowLoginForm();
            }
        }
        else
        {
            throw new UnityException("LoginForm_Error");
        }
        return true;
    }

    public void OnUserHasActiveBlitz(GameReference gameReference)
    {
        // Shown at most once between two Awake calls. Only the first choice is bound, and it opens
        // the blitz view on that match.
        if(IsBlitzPopupShowed)
        {
            return;
        }
        GameObject blitzConfirmationPopup = (GameObject)Instantiate(ResourcesHelper.Load (GameSettings.userActiveBlitzPopupName, typeof(GameObject)) as GameObject);
        blitzConfirmationPopup.GetComponentInChildren<BlitzConfirmationPopup>().ShowFor(gameReference);
        ConfirmPopup confirmingPopup = blitzConfirmationPopup.GetComponent<ConfirmPopup>();
        confirmingPopup.onChoice1 = () => GotoBlitzFromHomeScreen (gameReference);
        PopupStack.Instance.AddPopUp(blitzConfirmationPopup);
        IsBlitzPopupShowed = true;
    }

    void OnDailyQuestsActive(DailyQuestsResponse dailyQuestsResponse)
    {
        // && binds tighter than ||, so this returns when the current view is not Splash, or the
        // response type is not 200, or the quests were already shown and the tutorial key reads
        // below 1. The tutorial key defaults to 1.
        if(GetCurrentView().type != ViewType.Splash || dailyQuestsResponse.type != 200 || PlayerPrefsExt.GetInt(Constants.KeyDailyQuestsIsShowed) > 0 && PlayerPrefsExt.GetInt(Constants.KeyTutorialComplited, 1) < 1)
        {
            return;
        }
        // While the sub-challenges popup is loading, the response is kept and replayed once
        // EventSubChallengesIsLoaded fires.
        if(IsSubChallengesloading)
        {
            EventManager.Instance.AddEventListener(Constants.EventSubChallengesIsLoaded, OnShowDailyQuestsPopup);
            dailyQuestsResponse2 = dailyQuestsResponse;
            return;
        }
        // Only quests whose progress is below their target count. When every quest is finished, no
        // popup appears.
        int activeQuestsCount = 0;
        foreach (DailyQuest dailyQuest in dailyQuestsResponse.quests)
        {
            if (dailyQuest.progress < dailyQuest.target)
            {
                activeQuestsCount++;             
            }
        }
        if (activeQuestsCount == 0)
        {
            return;
        }
        else
        {
            GameObject newDailyQuestsPopup = (GameObject)Instantiate(dailyQuestsPopup);
            newDailyQuestsPopup.GetComponentInChildren<DailyQuestsPopup>().Show(dailyQuestsResponse);
            PopupStack.Instance.AddPopUp(newDailyQuestsPopup);
        }
    }

    /// <summary>
    /// Holds at most one deferred response. A second response during the same loading replaces the
    /// first.
    /// </summary>
    private DailyQuestsResponse dailyQuestsResponse2 = null;

    void OnShowDailyQuestsPopup()
    {
        // Removes itself first, so the listener fires once. The replay goes through the same
        // checks, so it still shows nothing unless Splash is the current view by then.
        EventManager.Instance.RemoveEventListener(Constants.EventSubChallengesIsLoaded, OnShowDailyQuestsPopup);
        if (dailyQuestsResponse2 != null)
        {
            OnDailyQuestsActive(dailyQuestsResponse2);
        }
        dailyQuestsResponse2 = null;
    }

    public void ShowScreen(string tab)
    {
        // Maps a tab name to its screen. Matching is exact and case-sensitive, and an unknown name
        // does nothing.
        switch (tab)
        {
            case "Challenges" :
            SM_ShowChallengeForm();
            break;
            
            case "Competition" :
            SM_ShowSetupForm();
            break;
            
            case "Shop" :
            SM_ShowShop();
            break;
            
            case "ReLogin" :
            ShowSplash();
            break;
            
            case "BackToMainMenu" :
            SM_ShowLobby();
            break;
            
            case "Profile" :
            SM_ShowProfile();
            break;
            
            case "Order" :
            SM_ShowSubChallengesForm();
            break;
            
            case "Credits" :
            SM_ShowCreditsForm();
            break;

            case "PowerCards" :
            SM_ShowPowerCardsForm();
            break;

            case "CraftCards" :
            SM_ShowCraftCardsForm();
            break;

            case "CardsUsage" :
            SM_ShowCardsUsageForm();
            break;

            case "Leaderboards" :
            SM_ShowLeaderboards();
            break;

            case "Blitz" :
            SM_ShowBlitz();
            break;
        }
    }

    void CreateTutorialCompletedBuyCardsPopup()
    {
        // Despite the method name, this shows the completed daily quests popup. It does nothing
        // when there are no completed quests or a scene is loading.
        if (CompleatedDailyQuestsContainer.Instance.CompletedQuests.Count == 0 || SceneLoader.Instance.IsLoading)
        {
            return;
        }

        // An active popup is refilled with the completed quests. Otherwise a new one is created as
        // a child of this controller.
        if(dailyQuestsCompleatedPopupContainer != null && dailyQuestsCompleatedPopupContainer.activeInHierarchy)
        {
            dailyQuestsCompleatedPopupContainer.GetComponent<DailyQuestsCompletedPopup>().Show(CompleatedDailyQuestsContainer.Instance.CompletedQuests);
        }
        else
        {
            dailyQuestsCompleatedPopupContainer = (GameObject)MonoBehaviour.Instantiate(dailyQuestsCompleatedPopup);
            dailyQuestsCompleatedPopupContainer.transform.parent = gameObject.transform;
            dailyQuestsCompleatedPopupContainer.GetComponent<DailyQuestsCompletedPopup>().Show(CompleatedDailyQuestsContainer.Instance.CompletedQuests);
        }
    }

    public void SM_PlayerNotificationHide()
    {
        EventManager.Instance.DispatchEvent(Constants.EventPlayerNotificationHide);
    }

    bool ReturnFromLosingPopup = false;
    /// <summary>
    /// The flag keeps a second quit confirmation from opening while one is up. Both answers clear
    /// it.
    /// </summary>
    void OnPopupCloseConfirmed()
    {
        if(!ReturnFromLosingPopup)
        {
            ReturnFromLosingPopup = true;
            PopupStack.Instance.ShowConfirmPopup("Do you really want to quit?", new Callback(CancelPopupCloseConfirmed), new Callback (ReallyDidExit));
        }
    }

    void EvenCardWarning()
    {
        // The stored opponent's id is zeroed before Setup opens.
        if (challengedUser != null)
        {
            challengedUser.id = 0;
        }

        SM_ShowSetupForm();
    }

    private void CancelPopupCloseConfirmed()
    {
        ReturnFromLosingPopup = false;
    }

    private void ReallyDidExit()
    {
        ReturnFromLosingPopup = false;
        PopupStack.Instance.isGameExit = true;
        // The exit flag is set on PopupStack first. Application.Quit has no effect in the Unity
        // editor.
        Application.Quit();
    }

    /// <summary>
    /// Deck types passed to SetCurrentDeckType: SetupForm gives 0 (normal) or 1 (quick); a team's
    /// deck opened from its free-team offer is shown as the challenge deck.
    /// </summary>
    public static class DeckType
    {
        public const int InChallenge = 2;
    }

    /// <summary>
    /// The player turned the timed match down: the server is told and nothing is kept of it.
    /// </summary>
    void BlitzRequestDeclined(GameReference reference)
    {
        // The top popup is closed before the rejection is sent. The stored challenge data is then
        // cleared.
        PopupStack.Instance.ClosePopUp();
        NetworkController.Instance.RejectGame(reference);
        accepted = null;
        challengedUser = null;
    }

    /// <summary>
    /// From the "you have a timed match going" popup: opens the blitz screen on that match.
    /// </summary>
    void GotoBlitzFromHomeScreen(GameReference reference)
    {
        // Only gameMode is set here. FindStartScreen picks the Blitz view only when
        // GameController.onlineGameMode is also Blitz.
        GameController.gameMode = GameMode.Online;
        ChangeToView(ViewType.Blitz, true);
        viewBlitz.GetComponent<BlitzForm>().FrameSnapshotBlitz(reference);
    }
}
