/*
 * Drives every scene change behind a loading screen. The public static Load methods set up the
 * LoadingScreen, put the target scene name into the shared static sceneToLoad and start
 * ShowingGameCoroutine on the single persistent instance. That coroutine closes the shades through
 * CheckShadows and waits until ShowLoadingScreen reports the screen is up. For online games it
 * then waits out the match handshake. It loads the scene, waits out the rest of a one-second
 * minimum, and calls HideLoading, which fades the screen and reopens the shades until HideComplete
 * clears isLoading. Download and cancel messages arriving through Messenger update loadState and
 * the challenge data used to dress the screen, while tween callbacks chain the show and hide steps
 * together.
 */
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    #region STATIC CONST (SCENES ID)

    /// <summary>
    /// Scene names reach Application.LoadLevelAsync through sceneToLoad; SCENE_MAIN is also
    /// compared with Application.loadedLevelName in IsMainMenuLoaded.
    /// </summary>
    public const string SCENE_MAIN = "Main";
    public const string SCENE_GAME = "Game";
    public const string SCENE_WHEEL = "WheelOfFortune";

    /// <summary>
    /// Compared with GameReference.type and missionId in PrepareOnlineGame to choose the side order
    /// and which enemy-flow flag to raise.
    /// </summary>
    private const int GAME_TYPE_COOP = 1;
    private const int MISSION_GATHER = 5;
    private const int MISSION_KILL = 6;

    #endregion

    #region public vars

    /// <summary>
    /// Root of the loading screen: ShowLoadingScreen activates it and HideComplete deactivates it.
    /// When it or loadingScreen is unassigned, the show and hide steps are skipped and loading ends
    /// at once.
    /// </summary>
    public GameObject loadingScreenObj;
    public LoadingScreen loadingScreen;
    /// <summary>
    /// Parent of the sliding shades. Every child carrying a TweenPosition is animated by
    /// CheckShadows and HideLoadingScreen, and such a child needs a ShadeTweeningValues component
    /// wherever positions are written.
    /// </summary>
    public GameObject loadingScreenBackgroundObj;

    public GameObject shadow;
    /// <summary>
    /// The left shade's tween completion is what advances the sequence; the right one is only
    /// disabled when it finishes.
    /// </summary>
    public TweenPosition shadowLeft;
    public TweenPosition shadowRight;

    #endregion

    #region Private vars

    /// <summary>
    /// Stays false until the first HideLoading. While it is false, CheckShadows and
    /// ShowLoadingScreen play their tweens with whatever from/to values they already carry instead
    /// of writing ShadeTweeningValues positions and a 0 to 1 fade.
    /// </summary>
    private bool shouldTween = false;

    /// <summary>
    /// Set when ShowingGameCoroutine starts the close sequence and cleared after it calls
    /// HideLoading, so each run closes and reopens the shades once.
    /// </summary>
    private bool alreadyInit = false;

    private static SceneLoader _instance = null;

    private string currentGameScene = null;

    /// <summary>
    /// Static challenge pack folder and name key, recorded by LoadChallenge and InitCWF(Challenge);
    /// LoadMainMenu shows them when leaving a tutorial or challenge.
    /// </summary>
    private static string challengeMap = null;
    private static string challengeName = null;

    /// <summary>
    /// Polled through IsLoadingFinish. ShowLoadingScreen sets it once the screen is visible, and
    /// CheckShadows clears it when a new close sequence starts.
    /// </summary>
    private bool isIttLoaded = false;

    /// <summary>
    /// Static so the static Load methods can set it before starting the coroutine.
    /// ShowingGameCoroutine reads it when the scene load begins, not when the coroutine starts, so
    /// InitCWF can still change it meanwhile.
    /// </summary>
    private static string sceneToLoad = null;

    /// <summary>
    /// Finish by default. LoadOnlineGame sets Blitz, the parameterless InitCWF sets Loading and the
    /// cancel message sets Canceled; ShowingGameCoroutine branches on the value.
    /// </summary>
    private LoadState loadState = LoadState.Finish;

    /// <summary>
    /// True from the start of ShowingGameCoroutine until HideComplete or one of the early exits in
    /// HideLoading and HideLoadingScreen. LoadOnlineGame refuses to start while it is set.
    /// </summary>
    private bool isLoading = false;

    #endregion

    #region Init callbacks

    /// <summary>
    /// Each handler registered here is removed in OnDisable with the same message and delegate
    /// type, so a disabled loader receives no download or cancel callbacks. The four InitCWF
    /// overloads are told apart by the message's payload type.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener<ChallengePack>(DataDownloadServices.MSG_CHALLENGE_DOWNLOAD_JSON_FINISHED, InitCWF);
        Messenger.AddListener<TutorialConfig>(DataDownloadServices.MSG_TUTORIALS_DOWNLOAD_JSON_FINISHED, InitCWF);
        Messenger.AddListener<Challenge>(DataDownloadServices.MSG_TUTORIALS_DOWNLOAD_ICON_FINISHED, InitCWF);
        Messenger.AddListener(DataDownloadServices.MSG_CHALLENGES_DOWNLOAD_ICON_FINISHED, InitCWF);
        Messenger.AddListener(PopupStack.MSG_LOADING_CANCELED, OnLoadingCanceled);
	}

    private void OnDisable()
    {
        Messenger.RemoveListener<ChallengePack>(DataDownloadServices.MSG_CHALLENGE_DOWNLOAD_JSON_FINISHED, InitCWF);
        Messenger.RemoveListener<TutorialConfig>(DataDownloadServices.MSG_TUTORIALS_DOWNLOAD_JSON_FINISHED, InitCWF);
        Messenger.RemoveListener<Challenge>(DataDownloadServices.MSG_TUTORIALS_DOWNLOAD_ICON_FINISHED, InitCWF);
        Messenger.RemoveListener(DataDownloadServices.MSG_CHALLENGES_DOWNLOAD_ICON_FINISHED, InitCWF);
        Messenger.RemoveListener(PopupStack.MSG_LOADING_CANCELED, OnLoadingCanceled);
    }

    #endregion

    #region Singleton

    /// <summary>
    /// Returns the cached loader, or else one found in the loaded scenes, or else a new one on a
    /// fresh GameObject kept across scene loads.
    /// </summary>
    public static SceneLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                // Normaly, we should not use FindObjectOfType, but by waiting for startup Awake to set instance to this
                _instance = FindObjectOfType(typeof(SceneLoader)) as SceneLoader;
                if (_instance == null)
                {
                    // Nope, we realy don't have an instance in scene!
                    // Let's create one
                    GameObject obj = new GameObject("SceneLoader");
                    DontDestroyOnLoad(obj);

                    _instance = obj.AddComponent<SceneLoader>();
                }
            }
            return _instance;
        }
    }

    #endregion

    public bool IsLoading
    {
        get { return this.isLoading; }
    }

    private void SetLoading(bool value)
    {
        this.isLoading = value;
    }

    #region private functions

    //On Awake, Instanciate one 
    private void Awake()
    {
        // The first loader to wake becomes the instance and survives scene loads. Any later one
        // destroys its own GameObject, so a scene can carry its own loader without leaving a
        // second one alive.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // All loading visuals start hidden; only CheckShadows and ShowLoadingScreen show them.
        if (loadingScreenObj != null)
        {
            loadingScreenObj.SetActive(false);
        }

        if (loadingScreenBackgroundObj != null)
        {
            loadingScreenBackgroundObj.SetActive(false);
        }

        if (shadow != null)
        {
            shadow.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for MSG_CHALLENGES_DOWNLOAD_ICON_FINISHED. Moving loadState to Loading ends the
    /// Blitz wait in ShowingGameCoroutine and lets the scene load run, and the scene name is
    /// refreshed from GameController at that moment.
    /// </summary>
    private void InitCWF()
    {
        sceneToLoad = GameController.GetCurrentSceneName();
        loadState = LoadState.Loading;

        if (BlitzMatchListener.Instance != null)
        {
            BlitzMatchListener.Instance.ResetCurrentMatchState();
        }
    }

    /// <summary>
    /// Canceled makes ShowingGameCoroutine skip both scene loads. It still runs the minimum delay
    /// and HideLoading, so the screen is removed and the current scene stays.
    /// </summary>
    private void OnLoadingCanceled()
    {
        loadState = LoadState.Canceled;
    }

    #endregion

    #region Loading game scene

    /// <summary>
    /// Runs before the target scene loads. It removes the current cameras, keeps a single
    /// AudioListener on the loading screen's camera and waits for ResourcesHelper.LoadLevelAsync to
    /// finish.
    /// </summary>
    IEnumerator LoadingGameSceneCoroutine()
    {
		Destroy(GameObject.FindWithTag(Tags.CAMERA_UI));
		Destroy(GameObject.FindWithTag(Tags.CAMERA_MAIN));

        AudioListener audioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
        Camera loadingScreenCam = loadingScreenObj != null ? NGUITools.FindCameraForLayer(loadingScreenObj.layer) : null;

        // The listener is moved only when one exists and the loading camera is found; a listener
        // already on the loading camera is kept.
        if (audioListener != null && loadingScreenCam != null && loadingScreenCam.gameObject != audioListener.gameObject)
        {
			Destroy(audioListener);
			audioListener = null;
			loadingScreenCam.gameObject.AddComponent<AudioListener>();
		}

		// Destroy takes effect at the end of a frame, so these two frames let the cameras and the
		// old listener be gone before loading starts.
		yield return null;
        yield return null;

        AsyncOperation sceneLoadOperation = ResourcesHelper.LoadLevelAsync();
        
        while (!sceneLoadOperation.isDone)
        {
            yield return null;
        }

        // Two more frames pass after the load completes before the caller starts its own scene
        // load.
        yield return null;
        yield return null;
	}

    #endregion

    #region Update loading screen

    /// <summary>
    /// Polled every frame by ShowingGameCoroutine. With the screen objects assigned, the answer is
    /// isIttLoaded, which ShowLoadingScreen and CheckShadows toggle.
    /// </summary>
    private bool IsLoadingFinish()
    {
        if (loadingScreenObj == null || loadingScreen == null)
        {
            return true;
        }

        return this.isIttLoaded;
    }

    /// <summary>
    /// Activates the screen and fades it in. The fade's one-shot onFinished calls CheckShadows,
    /// which clears isIttLoaded again when the background object is assigned.
    /// </summary>
    private void ShowLoadingScreen()
    {
        if (loadingScreenObj == null || loadingScreen == null)
        {
            return;
        }

        this.loadingScreenObj.SetActive(true);
        // The screen is up: ShowingGameCoroutine may go on loading behind it.
        this.isIttLoaded = true;

        TweenAlpha loadingFadeTween = loadingScreenObj.GetComponent<TweenAlpha>();

        if (loadingFadeTween != null)
        {
            // Only after the first HideLoading are the fade bounds forced to 0 to 1. HideLoading
            // leaves them at 1 to 0, so without this a later show would fade out instead of in.
            if (shouldTween)
            {
                loadingFadeTween.from = 0f;
                loadingFadeTween.to = 1f;
            }

            loadingFadeTween.ResetToBeginning();
            loadingFadeTween.enabled = true;
            // The last argument registers the delegate as one-shot, so repeated shows do not stack
            // CheckShadows calls on the same tween.
            EventDelegate.Add(loadingFadeTween.onFinished, delegate { CheckShadows(); }, true);
        }       
    }

    /// <summary>
    /// Closes the shades over the current scene. When the left shade finishes closing,
    /// HideShadowsCompleteLeft calls ShowLoadingScreen; if PopupStack's shaderGrid is already
    /// active, the shades count as closed and ShowLoadingScreen is called directly.
    /// </summary>
    private void CheckShadows()
    {
        if (loadingScreenBackgroundObj == null)
        {
            return;
        }

        if (shadow != null)
        {
            shadow.SetActive(true);
        }        

        // activate shade
        loadingScreenBackgroundObj.SetActive(true);
        SceneLoader.Instance.isIttLoaded = false;

        // While the grid is active, the shades are snapped to closeValue (only when shouldTween is
        // set) and no close tween runs.
        bool isClosed = PopupStack.Instance.shaderGrid.activeInHierarchy;
        
        for (int i = 0; i < loadingScreenBackgroundObj.transform.childCount; i++)
        {
            TweenPosition slidingScreensTween = loadingScreenBackgroundObj.transform.GetChild(i).GetComponent<TweenPosition>();
            if (slidingScreensTween != null)
            {
                if (shouldTween)
                {
                    ShadeTweeningValues values = slidingScreensTween.gameObject.GetComponent<ShadeTweeningValues>();

                    slidingScreensTween.ResetToBeginning();
                    // Example: with the grid inactive, a shade starts at openValue and tweens to
                    // closeValue; with it active, it is placed at closeValue and stays there.
                    slidingScreensTween.transform.localPosition = isClosed ? values.closeValue : values.openValue;
                    slidingScreensTween.from = values.openValue;
                    slidingScreensTween.to = values.closeValue;
                }

                // Child shade finish handlers only disable their own tween; they do not advance
                // the sequence.
                if (!isClosed)
                {
                    slidingScreensTween.ResetToBeginning();
                    slidingScreensTween.enabled = true;
                    EventDelegate.Add(slidingScreensTween.onFinished, delegate { this.HideShadowsComplete(slidingScreensTween); }, true);
                }                
            }
        }

        if (shadowRight != null)
        {
            if (shouldTween)
            {
                ShadeTweeningValues values = shadowRight.gameObject.GetComponent<ShadeTweeningValues>();

                shadowRight.ResetToBeginning();
                shadowRight.transform.localPosition = isClosed ? values.closeValue : values.openValue;
                shadowRight.from = values.openValue;
                shadowRight.to = values.closeValue;
            }

            if (!isClosed)
            {
                shadowRight.ResetToBeginning();
                shadowRight.enabled = true;
                EventDelegate.Add(shadowRight.onFinished, delegate { this.HideShadowsCompleteRight(); }, true);
            }            
        }

        // The left shade advances the sequence: its close finish, or the already-closed case,
        // brings up the loading screen.
        if (shadowLeft != null)
        {
            if (shouldTween)
            {
                ShadeTweeningValues values = shadowLeft.gameObject.GetComponent<ShadeTweeningValues>();

                shadowLeft.ResetToBeginning();
                shadowLeft.transform.localPosition = isClosed ? values.closeValue : values.openValue;
                shadowLeft.from = values.openValue;
                shadowLeft.to = values.closeValue;
            }

            if (!isClosed)
            {
                shadowLeft.ResetToBeginning();
                shadowLeft.enabled = true;
                EventDelegate.Add(shadowLeft.onFinished, delegate { this.HideShadowsCompleteLeft();  }, true);
            }
            else
            {
                this.ShowLoadingScreen();
            }
        }
    }

    #endregion

    #region Hide loading sequnce

    /// <summary>
    /// Called once per load from ShowingGameCoroutine. It fades the screen from 1 to 0, and
    /// HideLoadingScreen then reopens the shades.
    /// </summary>
    private void HideLoading()
    {
        // Without the screen there is nothing to hide; the load is over.
        if (loadingScreenObj == null || loadingScreen == null)
        {
            this.SetLoading(false);
            return;
        }

        // From here on, CheckShadows and ShowLoadingScreen write explicit tween bounds, because
        // this method overwrites the fade's from and to.
        this.shouldTween = true;

        TweenAlpha loadingFadeTween = loadingScreenObj.GetComponent<TweenAlpha>();

        if (loadingFadeTween != null)
        {
            loadingFadeTween.from = 1f;
            loadingFadeTween.to = 0f;
            // The panel alpha is set to the start value first, so the screen is fully opaque on
            // the frame the fade starts.
            loadingScreenObj.GetComponent<UIPanel>().alpha = loadingFadeTween.from;
            loadingFadeTween.ResetToBeginning();
            loadingFadeTween.enabled = true;
            EventDelegate.Add(loadingFadeTween.onFinished, delegate { this.HideLoadingScreen(); }, true);
        }
        else
        {
            this.HideLoadingScreen();
        }
    }

    /// <summary>
    /// This slides all shades from closed back to open. If any screen object is unassigned, it
    /// only ends the load, as HideComplete would.
    /// </summary>
    private void HideLoadingScreen()
    {
        if (loadingScreenObj == null || loadingScreen == null || loadingScreenBackgroundObj == null)
        {
            this.SetLoading(false);
            return;
        }

        // The second ResetToBeginning, after from and to are written, restarts each tween from the
        // newly assigned closeValue.
        for (var i = 0; i < loadingScreenBackgroundObj.transform.childCount; ++i)
        {
            var slidingScreensTween = loadingScreenBackgroundObj.transform.GetChild(i).GetComponent<TweenPosition>();
            if (slidingScreensTween != null)
            {
                ShadeTweeningValues values = slidingScreensTween.gameObject.GetComponent<ShadeTweeningValues>();

                slidingScreensTween.ResetToBeginning();
                slidingScreensTween.transform.localPosition = values.closeValue;
                slidingScreensTween.from = values.closeValue;
                slidingScreensTween.to = values.openValue;
                slidingScreensTween.ResetToBeginning();
                slidingScreensTween.enabled = true;
                EventDelegate.Add(slidingScreensTween.onFinished, delegate { this.OnShadeOpened(slidingScreensTween); }, true);
            }
        }

        if (shadowRight != null)
        {
            ShadeTweeningValues values = shadowRight.gameObject.GetComponent<ShadeTweeningValues>();

            shadowRight.ResetToBeginning();
            shadowRight.transform.localPosition = values.closeValue;
            shadowRight.from = values.closeValue;
            shadowRight.to = values.openValue;
            shadowRight.ResetToBeginning();
            shadowRight.enabled = true;
            EventDelegate.Add(shadowRight.onFinished, delegate { this.OnShadeOpenedRight(); }, true);
        }

        // Only the left shade's finish, through OnShadeOpenedLeft, calls HideComplete. With no
        // left shade, HideComplete runs at once while the child and right shades may still be
        // moving.
        if (shadowLeft != null)
        {
            ShadeTweeningValues values = shadowLeft.gameObject.GetComponent<ShadeTweeningValues>();

            shadowLeft.ResetToBeginning();
            shadowLeft.transform.localPosition = values.closeValue;
            shadowLeft.from = values.closeValue;
            shadowLeft.to = values.openValue;
            shadowLeft.ResetToBeginning();
            shadowLeft.enabled = true;
            EventDelegate.Add(shadowLeft.onFinished, delegate { this.OnShadeOpenedLeft(); }, true);
        }
        else
        {
            this.HideComplete();
        }
    }

    /// <summary>
    /// Opening-finish handlers for the right and child shades only stop the tween; the left one
    /// also ends the load.
    /// </summary>
    private void OnShadeOpenedRight()
    {
        shadowRight.enabled = false;
    }

    private void OnShadeOpenedLeft()
    {
        shadowLeft.enabled = false;
        this.HideComplete();
    }

    private void OnShadeOpened(TweenPosition pos)
    {
        pos.enabled = false;
    }

    /// <summary>
    /// Closing-finish handlers: the left one shows the loading screen before disabling its tween,
    /// and the others only disable theirs.
    /// </summary>
    private void HideShadowsCompleteRight()
    {
        shadowRight.enabled = false;
    }

    private void HideShadowsCompleteLeft()
    {
        ShowLoadingScreen();
        shadowLeft.enabled = false;
    }

    private void HideShadowsComplete(TweenPosition pos)
    {
        pos.enabled = false;
    }

    /// <summary>
    /// Ends the load. It clears isLoading, hides every loading visual and resets the screen's
    /// player texts, floater values and enemy-flow flags, so the next load starts blank.
    /// </summary>
    private void HideComplete()
    {
        this.SetLoading(false);
        loadingScreenObj.SetActive(false);
        loadingScreenBackgroundObj.SetActive(false);

        if (shadow != null)
        {
            shadow.SetActive(false);
        }           

        this.loadingScreen.ToggleEnemyFlow(false, false);
        this.loadingScreen.SetLoadingScreenAssignatedText(string.Empty, string.Empty);
        loadingScreen.UpdateFloaters(0, 0, 0, 0);
        loadingScreen.UpdateLoadingScreenAttributes();

        // && binds tighter than ||, so the upper HUD check is broadcast when the game is not a
        // goldpack, or when it is a goldpack that ended in the Loading state. A goldpack ending in
        // Finish, Blitz or Canceled skips it.
        if (GameController.IsGoldpack() && loadState == LoadState.Loading || !GameController.IsGoldpack())
        {
            Messenger.Broadcast(PopupStack.MSG_CHECK_UPPER_HUD);
        }
    }

    #endregion

    #region Load Game IENumerator

    /// <summary>
    /// Shared body of every load. The screen is held for at least morinDelay seconds: time spent in
    /// the Blitz wait and the scene load is deducted, and the remainder is waited out.
    /// </summary>
    IEnumerator ShowingGameCoroutine()
    {
        this.SetLoading(true);
        // Example: a scene load taking 0.3 s leaves 0.7 s to wait, while a load taking 1.5 s
        // drives the value negative and no wait follows. Frames inside LoadingGameSceneCoroutine
        // are not deducted.
        float morinDelay = 1f;

        // The close sequence starts only when alreadyInit is false and hiding happens only when it
        // is true, which pairs each CheckShadows with one HideLoading.
        if (!this.alreadyInit)
        {
            this.CheckShadows();
            this.alreadyInit = true;
        }

        // This waits until ShowLoadingScreen sets isIttLoaded once the shades have closed. If the
        // screen objects are unassigned, IsLoadingFinish returns true right away and the screen is
        // never shown.
        while (!this.IsLoadingFinish())
        {
            yield return null;
        }

        // Online loads stay here until InitCWF, the fail callback or a cancel moves loadState out
        // of Blitz.
        while (this.loadState == LoadState.Blitz)
        {
            morinDelay -= Time.deltaTime;
            yield return null;
        }

        // Canceled skips scene loading; Finish and Loading both load sceneToLoad after the camera
        // teardown.
        if (this.loadState == LoadState.Finish || this.loadState == LoadState.Loading)
        {
            yield return StartCoroutine(LoadingGameSceneCoroutine());

            AsyncOperation sceneLoadOperation = Application.LoadLevelAsync(SceneLoader.sceneToLoad);

            while (!sceneLoadOperation.isDone)
            {
                morinDelay -= Time.deltaTime;
                yield return null;
            }
        }

        if (morinDelay > 0)
        {
            yield return new WaitForSeconds(morinDelay);
        }


        // alreadyInit is still set unless another run of this coroutine has already hidden the
        // screen.
        if (this.alreadyInit)
        {
            this.HideLoading();
            this.alreadyInit = false;
        }
    }

    #endregion

    #region public functions

    /// <summary>
    /// Entry point for offline game scenes. It resets loadState to Finish so the coroutine loads
    /// straight away, and takes the scene name from GameController.
    /// </summary>
    public static void LoadGame()
    {
        Instance.loadState = LoadState.Finish;

        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.UpdateVendorBanners(false, null); 
            Instance.loadingScreen.ShowDisconnect(true);
            Instance.loadingScreen.ShowButtonQuit(false);
            Instance.loadingScreen.ShowLevelProgress(true);

            // In tutorial and challenge modes the menu sprite is named by currentGameScene, which
            // the InitCWF handlers and LoadChallenge fill in.
            if (GameController.gameMode == GameMode.Tutorial && Instance.loadingScreen != null)
            {
                Instance.loadingScreen.SetMenuSpriteWithName(Instance.currentGameScene);
            }

            if (GameController.gameMode == GameMode.Challenge && Instance.loadingScreen != null)
            {
                Instance.loadingScreen.SetMenuSpriteWithName(Instance.currentGameScene);
            }
        }

        sceneToLoad = GameController.GetCurrentSceneName();
        Instance.StartCoroutine(Instance.ShowingGameCoroutine());
    }

    /// <summary>
    /// Overload without an error handler.
    /// </summary>
    public static void LoadOnlineGame(GameReference game)
    {
        LoadOnlineGame(game, null);
    }

    /// <summary>
    /// Ignored while a load is running. failCallback is handed to EnterGame; both it and the
    /// immediate-failure branch run the caller's handler and then reset loadState to Finish, which
    /// releases any Blitz wait.
    /// </summary>
    public static void LoadOnlineGame(GameReference game, Callback errorHandler)
    {
        if (Instance.IsLoading) return;

        Callback failCallback = new Callback(() =>
        {
            if (errorHandler != null)
                errorHandler.Invoke();

            Instance.loadState = LoadState.Finish;
        });

        // Blitz is set before EnterGame, so ShowingGameCoroutine, once started, waits for the
        // match instead of loading sceneToLoad.
        Instance.loadState = LoadState.Blitz;

        if (NetworkController.Instance.EnterGame(game, failCallback))
        {
            Instance.PrepareOnlineGame(game);
            Instance.StartCoroutine(Instance.ShowingGameCoroutine());
        }
        else
        {
            if (errorHandler != null)
                errorHandler.Invoke();

            Instance.loadState = LoadState.Finish;
        }
    }

    /// <summary>
    /// Dresses the loading screen for an online match: it clears the mission texts, shows both
    /// players and plays the boarding call. It does nothing when no LoadingScreen is assigned.
    /// </summary>
    private void PrepareOnlineGame(GameReference gameReference)
    {
        if (loadingScreen == null)
            return;

        loadingScreen.SetMessage(Localization.Localize("loader_text_cwf_preparing" ));
        loadingScreen.ShowProgessBar(false);        
        loadingScreen.UpdateVendorBanners(true, gameReference);
        loadingScreen.ShowLevelProgress(false);
        loadingScreen.ShowDisconnect(false);
        loadingScreen.ShowButtonQuit(false);
        loadingScreen.SetMissionTitle(string.Empty);
        loadingScreen.SetMissionInstructions(string.Empty);

        var game = gameReference;

        // The two sides are mirrored. In co-op the local player is listed first, otherwise the
        // requester (the opponent: its name, avatar and team colour) is first. Enemy-flow flags
        // and mission params swap order to match.
        if (game.type == GAME_TYPE_COOP)
        {
            loadingScreen.SetLoadingScreenAssignatedText(
                PlayerPrefsExt.GetEncryptedString("userName"), 
                game.OpponentName
            );

            loadingScreen.UpdateFloaters(
                AvatarsConfig.Instance.GetCurrentAvatar().uid,
                PlayerPrefsExt.GetEncryptedInt("TEAM_1_COLORS"),
                game.OpponentAvatarUID,
                game.OpponentTeamColor
            );

            // Example: a co-op game with missionId MISSION_GATHER calls ToggleEnemyFlow(true,
            // false), while a non-co-op game with the same mission calls ToggleEnemyFlow(false,
            // true).
            loadingScreen.ToggleEnemyFlow(game.missionId == MISSION_GATHER, game.missionId == MISSION_KILL);

            loadingScreen.UpdateMissionStuff(game.requesterMissionParam, game.opponentMissionParam);

            loadingScreen.ShowLoadingScreenNpc(game);

            loadingScreen.ShowHeroGreetings(game);
        }
        else
        {
            loadingScreen.SetLoadingScreenAssignatedText(
                game.OpponentName, 
                PlayerPrefsExt.GetEncryptedString("userName")
            );

            loadingScreen.UpdateFloaters(
                game.OpponentAvatarUID, 
                game.OpponentTeamColor, 
                AvatarsConfig.Instance.GetCurrentAvatar().uid, 
                PlayerPrefsExt.GetEncryptedInt("TEAM_1_COLORS")
            );

            loadingScreen.ToggleEnemyFlow(game.missionId == MISSION_KILL, game.missionId == MISSION_GATHER);
            
            loadingScreen.UpdateMissionStuff(game.opponentMissionParam, game.requesterMissionParam);

            loadingScreen.ShowLoadingScreenNpc(game);
            
            loadingScreen.ShowHeroGreetings(game);
        }

        loadingScreen.PlayBoardingCall(gameReference);
    }

    /// <summary>
    /// Returns to the main menu scene. The screen's sprite and text depend on the mode being left,
    /// and NetworkController's current game is cleared before loading.
    /// </summary>
    public static void LoadMainMenu()
    {
        Instance.loadState = LoadState.Finish;

        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.ShowProgessBar(false);
            Instance.loadingScreen.UpdateVendorBanners(false, null);
            Instance.loadingScreen.ShowLevelProgress(true); 
            Instance.loadingScreen.ShowDisconnect(false);
            Instance.loadingScreen.ShowButtonQuit(true);
            Instance.loadingScreen.ShowAvatar(false);
            Instance.loadingScreen.SetMissionTitle(string.Empty);
            Instance.loadingScreen.SetMissionInstructions(string.Empty);
            Instance.loadingScreen.SetMessage(Localization.Localize("loader_text_loadingMenu"));

            if (GameController.gameMode == GameMode.Tutorial)
            {
                if (Instance.loadingScreen != null)
                {
                    Instance.loadingScreen.SetMenuSprite(challengeMap);
                    Instance.loadingScreen.SetMissionInstructions(Localization.Localize(challengeName));
                }
            }
            else if (GameController.gameMode == GameMode.Online)
            {
                if (Instance.loadingScreen != null)
                {
                    Instance.loadingScreen.SetMenuSprite(Constants.TRAINING_ICON);

                    // In Online mode the progress bar is shown only when TutorialLoaded reports
                    // the mission tutorial type or hasTutorial is set.
                    if (GameSettings.Instance.TutorialLoaded() == Constants.TUTORAL_TYPE_MISSION || GameSettings.Instance.hasTutorial)
                    {
                        Instance.loadingScreen.ShowProgessBar(true);
                    }
                }
            }
            else if (GameController.gameMode == GameMode.Challenge)
            {
                if (Instance.loadingScreen != null)
                {
                    Instance.loadingScreen.SetMenuSprite(challengeMap);
                    Instance.loadingScreen.SetMissionInstructions(Localization.Localize(challengeName));

                }
            }
        }

        // The target is SCENE_MAIN whatever the mode; only the screen's dressing differs.
        sceneToLoad = SCENE_MAIN;

        if (NetworkController.Instance != null)
        {
            NetworkController.Instance.currentGame = null;
        }

        Instance.StartCoroutine(Instance.ShowingGameCoroutine());
    }

    

    /// <summary>
    /// Loads the wheel scene with a plain screen: no progress bar, banners, disconnect or quit
    /// button.
    /// </summary>
    public static void LoadWheelOfFortune()
    {
        Instance.loadState = LoadState.Finish;

        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.ShowProgessBar(false);
            Instance.loadingScreen.UpdateVendorBanners(false, null);
            Instance.loadingScreen.ShowLevelProgress(true);
            Instance.loadingScreen.ShowDisconnect(false);
            Instance.loadingScreen.ShowButtonQuit(false);
        }

        sceneToLoad = SCENE_WHEEL;
        Instance.StartCoroutine(Instance.ShowingGameCoroutine());
    }

    /// <summary>
    /// The presence of a GameController instance is taken as the sign that a game scene is loaded.
    /// </summary>
    public static bool IsGameLoaded()
    {
        return (GameController.Instance != null); 
    }

    /// <summary>
    /// Compares the active level's name with SCENE_MAIN.
    /// </summary>
    public static bool IsMainMenuLoaded()
    {
        return (Application.loadedLevelName == SCENE_MAIN);
    }

    /// <summary>
    /// Handler for a downloaded challenge pack. It records the pack folder as currentGameScene, but
    /// only when a LoadingScreen is assigned.
    /// </summary>
    private void InitCWF(ChallengePack config)
    {
        if (Instance.loadingScreen != null)
        {
            this.currentGameScene = config.folder;
        }
    }

    /// <summary>
    /// Handler for a downloaded tutorial config. It sets the title and the preparing message, and
    /// records the tutorial's scene name for LoadGame's menu sprite.
    /// </summary>
    private void InitCWF(TutorialConfig tutorial)
    {
        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.SetMissionTitle(Localization.Localize(tutorial.LocalizationKey));
            loadingScreen.SetMessage(Localization.Localize("loader_text_cwf_preparing"));
            this.currentGameScene = tutorial.gameData2.sceneName;
        }
    }

    /// <summary>
    /// Handler for a tutorial icon download. It does the same screen setup as LoadChallenge,
    /// including recording the pack folder and name key for LoadMainMenu.
    /// </summary>
    private void InitCWF(Challenge challenge)
    {
        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.SetMissionTitle(Localization.Localize(challenge.name));
            loadingScreen.SetMessage(Localization.Localize("loader_text_cwf_preparing"));

            this.currentGameScene = challenge.gameData2.sceneName;

            ChallengePack pack = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);

            challengeMap = pack.folder;
            challengeName = pack.nameKey;

            // The tracking event is sent only while the flag is set, and the flag is cleared right
            // after, so one event follows each time the flag is raised.
            if (ChallengesForm.teacherShowedAfterBlocker)
            {
                KontagentEventTracker.Instance.Track(KontagentEventTracker.EventNames.GAME_PLAY_STARTED, new object[] { KontagentEventTracker.EventParams.GAME_PLAY_MESSAGE_TYPE, (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).challengePackUID-10000).ToString() });

                ChallengesForm.teacherShowedAfterBlocker = false;
            }

        }
    }

    /// <summary>
    /// Sets up the screen and the static pack data for the challenge. It sets gameMode to Challenge
    /// for challenge missions and to Tutorial otherwise, stores the map UID, then runs LoadGame.
    /// </summary>
    public static void LoadChallenge(Challenge challenge)
    {
        if (Instance.loadingScreen != null)
        {
            Instance.loadingScreen.SetMissionTitle(Localization.Localize(challenge.name));
            Instance.loadingScreen.SetMessage(Localization.Localize("loader_text_cwf_preparing"));

            
            Instance.currentGameScene = challenge.gameData2.sceneName;

            ChallengePack pack = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);

            challengeMap = pack.folder;
            challengeName = pack.nameKey;
        }

        GameController.gameMode = challenge.MissionType == TypeOfMission.Challenge ?  GameMode.Challenge : GameMode.Tutorial;
        GameController.MapUID = challenge.uid;

        LoadGame();
    }

    #endregion

    /// <summary>
    /// Finish means nothing is pending, Blitz means an online match is being awaited, Loading means
    /// a download finished and the load may go on, and Canceled means the scene load is skipped.
    /// </summary>
    enum LoadState
    {
        Finish,
        Blitz,
        Loading,
        Canceled
    }
}
