/*
 * Keeps one shared stack of open NGUI popups and drives the dimming backdrop behind them, which is
 * either a tinted sprite (shaderSimple) or a set of sliding panels (shaderGrid). Every way of
 * opening a popup ends in ShowPopup, which pushes the popup with a depth counter, lifts its panels
 * above the ones below and calls CameraClearFlag. Every way of closing one ends in CameraClearFlag
 * too, which re-layers the backdrop just beneath the new top and fades it in or out. Bubbling
 * popups hide the popup below them while they are on top. The single surviving instance also
 * handles the Escape key, the popup events raised through AppEventController and uncaught
 * exceptions, which raise a crash popup that blocks most other requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupStack : MonoBehaviour {
    public GameObject shaderSimple;
    public GameObject shaderGrid;
    public GameObject blocker;
    public GameObject blockerTimer;
    public GameObject message;
    public GameObject confirmSimple;
    public GameObject confirmTimer;
    public GameObject alert;
    /// <summary>
    /// Set while a quit confirmation raised from Escape is up, so that repeated presses don't stack
    /// more of them; its cancel and quit callbacks clear it again.
    /// </summary>
    bool canQuit;
    public bool isGameExit;

    private static PopupStack instance = null;
    /// <summary>
    /// Static, so every instance shares it and it outlives scene loads. Bottom to top is the order
    /// of showing, and popups destroyed elsewhere stay in it until popupsOpen or a rebuild drops
    /// them.
    /// </summary>
    private static Stack<GameObject> popups = new Stack<GameObject>();

    public const string MSG_CHECK_UPPER_HUD = "MSG_CHECK_UPPER_HUD";
    // A game the server would not open (NetworkController.OnCurrentGameResponse).
    public const string MSG_LOADING_CANCELED = "game_open_error";

    /// <summary>
    /// Falls back to searching the scene when Awake has not run yet or the cached object was
    /// destroyed, since a destroyed Unity object compares equal to null.
    /// </summary>
    static public PopupStack Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(PopupStack)) as PopupStack;
            }
            return instance;
        }
    }
    /// <summary>
    /// The first instance becomes the singleton and survives scene loads. Any later copy destroys
    /// its whole GameObject, and its OnEnable and OnDisable return early because it is not the
    /// instance.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
            gameObject.name = GetType().ToString();
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// As a side effect, pops destroyed entries off the top, so a popup destroyed elsewhere is
    /// forgotten here; it returns true only when a live popup is on top. Loops written as
    /// while(popupsOpen) therefore also drop destroyed entries as they reach the top.
    /// </summary>
    static public bool popupsOpen {
        get {
            while (popups.Count > 0) {
                if (popups.Peek() == null) {
                    popups.Pop();
                } else {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Peeks without that cleanup, so the result may be a destroyed object that compares equal to
    /// null.
    /// </summary>
    static public GameObject CurrentPopup {
        get {
            if (popups.Count > 0) {
                return popups.Peek();
            }
            return null;
        }
    }

    /// <summary>
    /// Returns Unknown when the stack is empty, when the top is destroyed or when the top has no
    /// PopupIdentifier.
    /// </summary>
    static public PopupIdentifier.PopupType CurrentPopupType {
        get {
            GameObject current = CurrentPopup;
            if (current == null) {
                return PopupIdentifier.PopupType.Unknown;
            }
            PopupIdentifier identifier = current.GetComponent<PopupIdentifier>();
            if (identifier == null) {
                return PopupIdentifier.PopupType.Unknown;
            }
            return identifier.popupType;
        }
    }

    /// <summary>
    /// Skips CameraClearFlag when no camera renders this layer, but hides both backdrops either
    /// way. The log callback routes exceptions to LogHandler and its crash popup.
    /// </summary>
    void OnEnable() {
        if (instance != this) return;
        
        Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
        if(cam != null) {
            CameraClearFlag(false);
        }
        

        AppEventController.RegisterEvent(EventTypes.CLOSE_POPUP, ClosePopUp);
        AppEventController.RegisterEvent<string, int>(EventTypes.SHOW_MESSAGE, ShowMessage);
        AppEventController.RegisterEvent<Callback>(EventTypes.SHADOW_CLICK, CallOnMouseDown);

        if (shaderSimple) {
            shaderSimple.SetActive(false);
        }
        if (shaderGrid) {
            shaderGrid.SetActive(false);
        }
        Application.RegisterLogCallback(LogHandler);
    }
    /// <summary>
    /// Drops every reference from the shared stack without destroying the popups, and detaches both
    /// log callbacks.
    /// </summary>
    void OnDisable() {
        if (instance != this) return;
        AppEventController.UnregisterEvent(EventTypes.CLOSE_POPUP, ClosePopUp);
        AppEventController.UnregisterEvent<string, int>(EventTypes.SHOW_MESSAGE, ShowMessage);
        AppEventController.UnregisterEvent<Callback>(EventTypes.SHADOW_CLICK, CallOnMouseDown);

        popups.Clear();
        if (shaderSimple) {
            shaderSimple.SetActive(false);
        }
        if (shaderGrid) {
            shaderGrid.SetActive(false);
        }

        Application.RegisterLogCallback(null);
        Application.RegisterLogCallbackThreaded(null);

    }

    void CameraClearFlag() {
        CameraClearFlag(false);
    }

    /// <summary>
    /// Fades the backdrop through SetNGUICameraBackground, then puts both backdrop panels at 2000 +
    /// count*10 - 1. With two popups that is 2019: above the lower popup's panels (2010 plus their
    /// own depth) and under the top popup's panels (2020 plus theirs).
    /// </summary>
    void CameraClearFlag(bool setBackground) {
        SetNGUICameraBackground(popupsOpen);
        
        int depth = 2000;
        int popDepthStep = 10;
        UIPanel.Find(shaderSimple.transform, true).depth = depth + (popups.Count * popDepthStep) - 1;
        UIPanel.Find(shaderGrid.transform, true).depth = depth + (popups.Count * popDepthStep) - 1;
        
        if(popups.Count > 0) {
            GameObject currentPopup = popups.Peek();
            
            // The offset is added to each panel's current depth, so every call with true adds it
            // again; a popup without panels gets one new panel at just the offset.
            if(setBackground)
            {
                var panels = currentPopup.GetComponentsInChildren<UIPanel>(true);

                int depthStep = currentPopup.GetComponent<Popup>().depthCounter;
                if(panels.Length == 0) {
                    UIPanel p = currentPopup.AddComponent<UIPanel>();
                    p.depth = depth + (depthStep * popDepthStep);
                } else {
                    foreach(var panel in panels) {
                        panel.depth = depth + (depthStep * popDepthStep) + panel.depth;
                    }
                }
            }
            
            if(!currentPopup.activeInHierarchy) {
                currentPopup.SetActive(true);
            }
            // A popup that uses the grid backdrop stays hidden while any grid panel is still
            // sliding; IM_ShowPopup, scheduled by SetNGUICameraBackground, shows it once the slide
            // ends.
            if (!currentPopup.GetComponent<Popup>().useSimpleShader && CheckGridTweenerEnabled()) {
                currentPopup.SetActive(false);
            }
            // Clicks on the plain backdrop reach its UIButtonMessage only when the top popup is
            // freeToClose.
            shaderSimple.GetComponent<UIButtonMessage>().enabled = currentPopup.GetComponent<Popup>().freeToClose;                
        }
    }

    /// <summary>
    /// With isChanging true (popups open), fades in the backdrop the top popup asks for; with
    /// false, fades out whichever backdrop is up. A plain backdrop whose TweenColor has finished
    /// counts as already in place, as does an active grid, and the method then returns early.
    /// </summary>
    void SetNGUICameraBackground(bool isChanging) {
        if(isChanging) {
            // Drops a settled plain backdrop when the new top wants the grid, so that the grid
            // branch below runs.
            if(shaderSimple.activeInHierarchy && !shaderSimple.GetComponent<TweenColor>().enabled && !CurrentPopup.GetComponent<Popup>().useSimpleShader ) {
                shaderSimple.SetActive(false);
            }
            //dont allow single shader change if grid already changing or both changing already
            if(shaderSimple.activeInHierarchy && !shaderSimple.GetComponent<TweenColor>().enabled ||
               shaderGrid.activeInHierarchy && CurrentPopup != null) {
                return;
            }
            TweenColor.Begin(shaderSimple, .3f, new Color(0, 0, 0, .5f));

            // Removes a hide still pending from an earlier fade-out; otherwise the end of that
            // fade would switch off the backdrop under the new popup.
            if(shaderSimple.GetComponent<TweenColor>() != null) {
                EventDelegate.Remove(shaderSimple.GetComponent<TweenColor>().onFinished, IM_DeactivateSimpleShader);
            }
            if(CurrentPopup != null && CurrentPopup.GetComponent<Popup>().useSimpleShader) {
                shaderSimple.SetActive(isChanging);
                if(shaderGrid.activeInHierarchy) {
                    // Slides the grid panels to their openValue and switches the grid off just
                    // after the slowest panel finishes.
                    float dur = StartShaderGridTweens(false);
                    // Invoke finds its method by name, so renaming IM_DeactivateGridShader or
                    // IM_ShowPopup silently breaks these calls.
                    Invoke("IM_DeactivateGridShader", dur + 0.01f);
                }
            } else if(CurrentPopup != null) { 
                shaderGrid.SetActive(isChanging);

                //to prevent desaturating of the background behind the grid

                IM_DeactivateSimpleShader();
                // Cancels a pending grid hide so it cannot switch off the grid this popup now
                // uses. The popup itself is shown by IM_ShowPopup after the slide, because
                // CameraClearFlag hides it in the meantime.
                CancelInvoke("IM_DeactivateGridShader");
                float dur = StartShaderGridTweens(true);
                Invoke("IM_ShowPopup", dur + 0.01f);
            }         
        } else {
            //disactivating of full screen shader

            if(shaderSimple.activeInHierarchy) {
                TweenColor.Begin(shaderSimple, .3f, new Color(0, 0, 0, 0));
                if(shaderSimple.GetComponent<TweenColor>() != null)
                {
                    // One-shot listener: the plain backdrop is switched off when its fade to
                    // transparent ends, and the listener is removed again if a popup opens before
                    // then.
                    EventDelegate.Add(shaderSimple.GetComponent<TweenColor>().onFinished, IM_DeactivateSimpleShader, true);     
                }
            }
            // The IsInvoking check keeps a second close from restarting a slide that is already
            // under way.
            if(shaderGrid.activeInHierarchy && !IsInvoking("IM_DeactivateGridShader")) {
                float dur = StartShaderGridTweens(false);
                Invoke("IM_DeactivateGridShader", dur + 0.01f);
            }
        }
    }

    void IM_DeactivateGridShader() {
        if(shaderGrid.activeInHierarchy) {
            shaderGrid.SetActive(false);
        }
    }
    /// <summary>
    /// Shows whatever is on top when the grid slide ends, which may not be the popup that started
    /// the slide.
    /// </summary>
    void IM_ShowPopup() {
        if(popups.Count > 0) {
            popups.Peek().gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns true when any direct child of the grid, or failing that the first TweenPosition
    /// found under it, has a running TweenPosition.
    /// </summary>
    bool CheckGridTweenerEnabled() {
        bool disablePopup = false;
        for(int i = 0; i < shaderGrid.transform.childCount; i++) {
            TweenPosition pos = shaderGrid.transform.GetChild(i).gameObject.GetComponent<TweenPosition>();
            if(pos == null) {
                pos = shaderGrid.transform.GetChild(i).gameObject.GetComponentInChildren<TweenPosition>();
            }
            if(pos != null && pos.enabled) {
                disablePopup = true;
            }
        }
        return disablePopup;
    }

    /// <summary>
    /// Starts every grid tween toward its ShadeTweeningValues target (openValue when opening is
    /// false, closeValue when true) and returns the longest duration. Tweens of 0.25 and 0.4 s
    /// return 0.4, so callers fire at 0.41 s; a grid with no tweens returns 0. Every tweened object
    /// must carry ShadeTweeningValues.
    /// </summary>
    float StartShaderGridTweens(bool opening) {
        float duration = 0.0f;
        for(int i = 0; i < shaderGrid.transform.childCount; i++) {
            TweenPosition[] tweens = shaderGrid.transform.GetChild(i).gameObject.GetComponents<TweenPosition>();
            if(tweens == null || tweens.Length == 0) {
                tweens = shaderGrid.transform.GetChild(i).gameObject.GetComponentsInChildren<TweenPosition>();
            }
            if(tweens != null && tweens.Length > 0) {
                foreach(var tw in tweens) {
                    var values = tw.gameObject.GetComponent<ShadeTweeningValues>();
                    var goal = !opening ? values.openValue : values.closeValue;
                    TweenPosition.Begin(tw.gameObject, tw.duration, goal);
                    duration = Mathf.Max(tw.duration, duration);
                }
            }
        }
        return duration;
    }

    void IM_DeactivateSimpleShader() {
        shaderSimple.SetActive(false);
    }

    /// <summary>
    /// Destroys the top popup. If that popup isBubbling, the popups under it are destroyed too,
    /// down to one with stopBubble, which is shown again and kept; with none, the stack empties.
    /// For example, with A(stopBubble), B and C(isBubbling) from bottom to top, closing destroys C
    /// and B and shows A.
    /// </summary>
    public void ClosePopUp() {
        if(popupsOpen) {
            GameObject obj = popups.Pop();
            if(obj.GetComponent<Popup>().isBubbling) {
                Destroy(obj);
                while(popups.Count > 0) {
                    obj = popups.Peek();
                    if(obj.GetComponent<Popup>().stopBubble) {
                        obj.SetActive(true);                        
                        break;
                    }
                    popups.Pop();
                    Destroy(obj);
                }
            } else {
                Destroy(obj);
            }
            CameraClearFlag(false);
        }
    }
    /// <summary>
    /// Passes a close request to the top popup's own SM_ClosePopup handler by Unity message name.
    /// </summary>
    void SM_ClosePopup() {
        if(popupsOpen) {
            popups.Peek().SendMessage("SM_ClosePopup");
        }
    }
    #region public
    public void AddPopUp(GameObject popup) {
        AddPopUp(popup, PopupIdentifier.PopupType.Unknown);
    }
    /// <summary>
    /// Popups with a SlidingPopupForStack, or that use the grid backdrop, are shown in place;
    /// popups on the plain backdrop also zoom in from local position zero. Each popup needs a Popup
    /// component unless it has a SlidingPopupForStack.
    /// </summary>
    public void AddPopUp(GameObject popup, PopupIdentifier.PopupType popUpType) {
        if (popup.GetComponent<SlidingPopupForStack>() != null || !popup.GetComponent<Popup>().useSimpleShader) {
            ShowPopup(popup, popUpType);
        } else {
            AddPopUp(popup, Vector3.zero, popUpType);
        }
    }

    /// <summary>
    /// Shows the form of that name (a prefab under Prefabs/Popups) on top of the stack.
    /// </summary>
    public void ShowForm(string formName) {
        // Popup is added when the prefab lacks it, because AddPopUp reads its settings.
        GameObject form = (GameObject)Instantiate(ResourcesHelper.Load("Prefabs/Popups/" + formName, typeof(GameObject)) as GameObject);
        NGUITools.AddMissingComponent<Popup>(form);
        AddPopUp(form);
    }

    /// <summary>
    /// Pushes without the zoom tween. The type passed is Unknown, but a popup that already has a
    /// PopupIdentifier keeps its own type.
    /// </summary>
    public void ReturnPopUp(GameObject popup) {
        ShowPopup(popup);
    }

    void AddPopUp(GameObject popup, Vector3 start) {
        AddPopUp(popup, start, PopupIdentifier.PopupType.Unknown);
    }

    /// <summary>
    /// Pushes first, then sets the popup to scale 0.001 at start (keeping its z) and tweens its
    /// scale to 1 and its position back to its original localPosition over 0.15 s; origScale holds
    /// that original position.
    /// </summary>
    void AddPopUp(GameObject popup, Vector3 start, PopupIdentifier.PopupType popUpType) {        
        ShowPopup(popup, popUpType);
        popup.transform.localScale = (Vector3.one * 0.001f);
        Vector3 origScale = popup.transform.localPosition;
        popup.transform.localPosition = new Vector3(start.x, start.y, origScale.z);
        TweenScale.Begin(popup.gameObject, 0.15f, new Vector3(1f, 1f, 1f));

        TweenPosition.Begin(popup.gameObject, 0.15f, origScale);

    }

    void ShowPopup(GameObject popup) {
        ShowPopup(popup, PopupIdentifier.PopupType.Unknown);
    }
    /// <summary>
    /// An existing PopupIdentifier keeps its type; popUpType applies only when one is added here.
    /// The previous top is read before the push and is hidden only when the new popup isBubbling.
    /// </summary>
    void ShowPopup(GameObject popup, PopupIdentifier.PopupType popUpType) {

        var compTag = popup.GetComponent<PopupIdentifier>();
        if(compTag == null) {
            compTag = popup.AddComponent<PopupIdentifier>();
            compTag.popupType = popUpType;
        }

        GameObject prevPopup = null;
        if(popupsOpen) {
            prevPopup = popups.Peek();
        }

        AttachPopupToDepth(popup);
        CameraClearFlag(true);

        if(popup.GetComponent<Popup>().isBubbling && prevPopup != null) {
            prevPopup.SetActive(false);
        }
    }

    /// <summary>
    /// depthCounter is one more than the current top's, so pushes onto an empty stack get 1, 2, 3.
    /// This only pushes, without updating the backdrop or panel depths; callers run CameraClearFlag
    /// afterwards.
    /// </summary>
    public void AttachPopupToDepth(GameObject obj) {
        int depthOffset = 0;
        if(popups.Count > 0) {
            depthOffset = popups.Peek().GetComponent<Popup>().depthCounter;
        }
        obj.GetComponent<Popup>().depthCounter = depthOffset + 1;
        popups.Push(obj);
    }

    /// <summary>
    /// The start position is used only when isTween is true; otherwise the usual AddPopUp rules
    /// choose how the popup appears.
    /// </summary>
    public void AddPopUp(GameObject popUp, bool isTween, Vector3 startPosition) {
        if (isTween) {
            AddPopUp(popUp, startPosition);
            return;
        }
        AddPopUp(popUp);
    }
    /// <summary>
    /// The callbacks are set before the push, so they are in place before the popup is shown.
    /// </summary>
    public void AddPopUp(GameObject popup, Callback onCancel, Callback onChoice1, Callback onChoice2) {
        Popup temp = popup.GetComponent<Popup>();

        temp.onCancel = onCancel;
        temp.onChoice1 = onChoice1;
        temp.onChoice2 = onChoice2;
        AddPopUp(popup);
    }

    /// <summary>
    /// Does nothing while a crash popup is on top or when the request carries no blocker text. The
    /// RequestBlocker link lets CancelBlocker find this blocker again; it is shown without the zoom
    /// tween.
    /// </summary>
    public void ShowBlockerMessage(Request request) {
        if(CurrentPopupType == PopupIdentifier.PopupType.Crash) return;
        if(string.IsNullOrEmpty(request.blockerMessage)) return;
        string txt = request.blockerMessage;
        GameObject m = (GameObject)Instantiate(blocker);
        NGUITools.AddMissingComponent<RequestBlocker>(m).request = request;
        m.GetComponentInChildren<UILabel>().text = Localization.Localize(txt);
        Instance.ShowPopup(m);
    }
    /// <summary>
    /// Empties the stack and rebuilds it without the blockers for this request; destroyed entries
    /// are dropped as well, since popupsOpen discards them as they reach the top. For example, with
    /// A, B and C from bottom to top and B removed, popping pushes C and then A, so newStack
    /// enumerates A, C; the constructor pushes in that order and C is on top again. The new top is
    /// re-shown in case a bubbling popup had hidden it.
    /// </summary>
    public void CancelBlocker(Request request) {
        Stack<GameObject> newStack = new Stack<GameObject>();
        while(popupsOpen) {
            GameObject popup = popups.Pop(); 
            RequestBlocker rb = popup.GetComponent<RequestBlocker>();
            if(rb != null && rb.request == request) {
                Destroy(popup);                
            } else {
                newStack.Push(popup);
            }
        }
        //create new stack with no reverse order
        popups  = new Stack<GameObject>(newStack);
        //if previous stack popup disabled
        if(popupsOpen && !popups.Peek().activeSelf) {
            popups.Peek().SetActive(true);
        }
        CameraClearFlag(false);
    }

    /// <summary>
    /// Uses the same rebuild as CancelBlocker, removing the popups whose PopupIdentifier has this
    /// type; popups without a PopupIdentifier are always kept.
    /// </summary>
    public void ClosePopUp(PopupIdentifier.PopupType popUpType) {
        Stack<GameObject> newStack = new Stack<GameObject>();
        while(popupsOpen) {
            GameObject popup = popups.Pop(); 
            PopupIdentifier popTag = popup.GetComponent<PopupIdentifier>();
            if(popTag != null && popTag.popupType == popUpType) {
                Destroy(popup);
            } else {
                newStack.Push(popup);
            }
        }
        //create new stack with no reverse order
        popups = new Stack<GameObject>(newStack);
        //if previous stack popup disabled
        if(popupsOpen && !popups.Peek().activeSelf) {
            popups.Peek().SetActive(true);
        }
        CameraClearFlag(false);
    }

    /// <summary>
    /// The loading popup ShowConnectionPopup put up, until it is taken down.
    /// </summary>
    public GameObject connectionPopup;

    /// <summary>
    /// Keeps the instance in connectionPopup so it can later be removed by reference with
    /// RemovePopup.
    /// </summary>
    public void ShowConnectionPopup(string txt)
    {
        GameObject m = (GameObject)Instantiate(blocker);
        m.GetComponentInChildren<UILabel>().text = Localization.Localize(txt);
        connectionPopup = m;
        Instance.ShowPopup(m);
    }
    /// <summary>
    /// Uses the same rebuild, removing this exact object. If the object is not on the stack, only
    /// destroyed entries are dropped and the backdrop is refreshed.
    /// </summary>
    public void RemovePopup(GameObject obj) {
        Stack<GameObject> newStack = new Stack<GameObject>();
        while(popupsOpen) {
            GameObject popup = popups.Pop();
            if(popup != null && popup == obj) {
                Destroy(popup);
            } else {
                newStack.Push(popup);
            }
        }
        //create new stack with no reverse order
        popups = new Stack<GameObject>(newStack);
        //if previous stack popup disabled
        if(popupsOpen && !popups.Peek().activeSelf) {
            popups.Peek().SetActive(true);
        }
        CameraClearFlag(false);
    }

    /// <summary>The popup text a server's answer carries, shown as a message when there is one.</summary>
    public void ShowPopup(string txt) {
        if (!string.IsNullOrEmpty(txt)) ShowMessage(txt);
    }

    public void ShowMessage(string txt) {
        ShowMessage(txt, 0);
    }

    /// <summary>
    /// A phase of 0 leaves the phase label as the prefab has it. Any other value fills a child
    /// named txtPhase, if there is one, with "Phase " and the number.
    /// </summary>
    public void ShowMessage(string txt, int phase) {
        GameObject m = (GameObject)Instantiate(message);
        m.GetComponentInChildren<UILabel>().text = Localization.Localize(txt);
        if(phase != 0) {
            Transform phaseLabel = m.transform.Find("txtPhase");
            if(phaseLabel != null) {
                phaseLabel.GetComponent<UILabel>().text = "Phase " + phase;
            }
        }
        Instance.AddPopUp(m);
    }

    public void ShowMessage(string txt, Callback onCancel) {
        GameObject m = (GameObject)Instantiate(message);
        m.GetComponentInChildren<UILabel>().text = Localization.Localize(txt);
        m.GetComponent<Popup>().onCancel = onCancel;
        Instance.AddPopUp(m);
    }

    /// <summary>
    /// With activateTween false, the fade just started for this message is stopped and the plain
    /// backdrop is made fully transparent; SetNGUICameraBackground then treats it as settled and
    /// leaves it that way.
    /// </summary>
    public void ShowMessage(string txt, Callback onCancel, bool activateTween)
    {
        ShowMessage(txt, onCancel);

        if (!activateTween) {

            shaderSimple.GetComponent<TweenColor>().enabled = false;
            shaderSimple.GetComponent<UISprite>().color = new Color(0, 0, 0, 0);
        }
    }

    /// <summary>
    /// The shorter overloads pass null for the title and button texts and true for localize.
    /// </summary>
    public void ShowConfirmPopup(string text, Callback onCancel, Callback onChoice1) {
        ShowConfirmPopup(null, text, null, null, onCancel, onChoice1);
    }
    public void ShowConfirmPopup(string title, string text, Callback onCancel, Callback onChoice1) {
        ShowConfirmPopup(title, text, null, null, onCancel, onChoice1);
    }
    public void ShowConfirmPopup(string text, string txtCancel, string txtYes, Callback onCancel, Callback onChoice1) {
        ShowConfirmPopup(null, text, txtCancel, txtYes, onCancel, onChoice1);
    }
    public void ShowConfirmPopup(string title, string text, string txtCancel, string txtYes, Callback onCancel, Callback onChoice1) {
        ShowConfirmPopup(title, text, txtCancel, txtYes, onCancel, onChoice1, true);
    }
    /// <summary>
    /// The texts are handed over raw; ConfirmPopup decides from LocalizeTexts whether to localize
    /// them.
    /// </summary>
    public void ShowConfirmPopup(string title, string text, string txtCancel, string txtYes, Callback onCancel, Callback onChoice1, bool localize) {

        GameObject gObj = (GameObject)Instantiate(confirmSimple);
        ConfirmPopup popup = gObj.GetComponent<ConfirmPopup>();
        popup.LocalizeTexts = localize;
        popup.onCancel = onCancel;
        popup.onChoice1 = onChoice1;
        popup.title = title;
        popup.text = text;
        popup.txtCancel = txtCancel;
        popup.txtYes = txtYes;
        Instance.AddPopUp(gObj);
    }

    /// <summary>
    /// Only the positive callback is set; onCancel keeps whatever the alert prefab holds.
    /// </summary>
    public void ShowAlertPopup(string title, string text, Callback onChoice1, string txtYes) {
        GameObject gObj = (GameObject)Instantiate(alert);
        ConfirmPopup popup = gObj.GetComponent<ConfirmPopup>();
        popup.onChoice1 = onChoice1;
        popup.title = title;
        popup.text = text;
        popup.txtYes = txtYes;
        Instance.AddPopUp(gObj);
    }



    public void ShowTimerConfirmPopup(string text, Callback onCancel, Callback onChoice1, float lifetime) {
        ShowTimerConfirmPopup(null, text, null, null, onCancel, onChoice1, lifetime);
    }
    public void ShowTimerConfirmPopup(string title, string text, Callback onCancel, Callback onChoice1, float lifetime) {
        ShowTimerConfirmPopup(title, text, null, null, onCancel, onChoice1, lifetime);
    }
    public void ShowTimerConfirmPopup(string text, string txtCancel, string txtYes, Callback onCancel, Callback onChoice1, float lifetime) {
        ShowTimerConfirmPopup(null, text, txtCancel, txtYes, onCancel, onChoice1, lifetime);
    }
    /// <summary>
    /// stopBubble makes a bubbling close stop at this popup and show it again instead of destroying
    /// it.
    /// </summary>
    public void ShowTimerConfirmPopup(string title, string text, string txtCancel, string txtYes, Callback onCancel, Callback onChoice1, float lifetime) {
        GameObject gObj = (GameObject)Instantiate(confirmTimer);
        ConfirmPopup popup = gObj.GetComponent<ConfirmPopup>();
        popup.onCancel = onCancel;
        popup.onChoice1 = onChoice1;
        popup.title = title;
        popup.text = text;
        popup.txtCancel = txtCancel;
        popup.txtYes = txtYes;
        popup.Lifetime = lifetime;
        popup.stopBubble = true;
        Instance.AddPopUp(gObj);
    }
    /// <summary>
    /// Closes every popup on the stack, the bottom one last.
    /// </summary>
    public void Clear() {
        // Destroys the popups top first, then refreshes once so the backdrop fades out.
        while(popupsOpen) {
            Destroy(popups.Pop());
        }
        CameraClearFlag(false);
    }

    /// <summary>
    /// Puts the popup at the bottom of the stack, hidden until the popups above it close. With
    /// no popup open it is shown at once.
    /// </summary>
    public void AddPopupToBegin(GameObject popup) {
        // The popup gets a PopupIdentifier so that closing by type can find it, but it gets no
        // depthCounter or panel offset, and the backdrop is not refreshed. ToArray lists the top
        // first, so pushing from the last index back restores the order: with B on top of A it
        // gives [B, A], which is pushed as A and then B above the new popup.
        if(!popupsOpen) {
            AddPopUp(popup);
            return;
        }
        if(popup.GetComponent<PopupIdentifier>() == null) {
            popup.AddComponent<PopupIdentifier>();
        }
        popup.SetActive(false);
        GameObject[] above = popups.ToArray();
        popups.Clear();
        popups.Push(popup);
        for(int i = above.Length - 1; i >= 0; i--) {
            popups.Push(above[i]);
        }
    }

    /// <summary>
    /// The tween arguments are used only when the stack is empty; otherwise the popup just goes to
    /// the bottom.
    /// </summary>
    public void AddPopupToBegin(GameObject popup, bool isTween, Vector3 startPosition) {
        if(!popupsOpen) {
            AddPopUp(popup, isTween, startPosition);
            return;
        }
        AddPopupToBegin(popup);
    }

    /// <summary>
    /// Lifts a popup already on the stack to the top and shows it; the one it covers is hidden.
    /// </summary>
    public void MoveToFront(GameObject popup) {
        // Does nothing for null, for a popup not on the stack or for the current top. The others
        // keep their order through the same ToArray rebuild as AddPopupToBegin, the popup now
        // below is hidden, and the moved popup gets a depthCounter one above it (4 over a top at
        // 3) before its panels are offset again.
        if(popup == null || !popups.Contains(popup) || popups.Peek() == popup) {
            return;
        }
        GameObject[] rest = Array.FindAll(popups.ToArray(), p => p != popup);
        popups.Clear();
        for(int i = rest.Length - 1; i >= 0; i--) {
            popups.Push(rest[i]);
        }
        if(popupsOpen) {
            popups.Peek().SetActive(false);
        }
        AttachPopupToDepth(popup);
        CameraClearFlag(true);
    }

    /// <summary>
    /// Answers the top popup as if its positive button were pressed.
    /// </summary>
    public void OnQueuedPositiveClick() {
        // SendMessage requires a receiver by default, so a top popup with no SM_Choice1 handler
        // logs an error.
        if(popupsOpen) {
            popups.Peek().SendMessage("SM_Choice1");
        }
    }
    #endregion
    #region internal work
    /// <summary>
    /// Does nothing while a crash popup is on top. The given callback runs before any onCancel
    /// already set, and repeated events chain further: with h already set, f and then g give g, f,
    /// h.
    /// </summary>
    private void CallOnMouseDown(Callback onCancelCallback) {
        if (CurrentPopupType == PopupIdentifier.PopupType.Crash) {
            return;
        }
        if (popupsOpen) {
            var popup = popups.Peek().GetComponent<Popup>();
            if (popup.onCancel != null) {
                Callback previousCancelCallback = popup.onCancel;
                popup.onCancel = () => {
                    onCancelCallback();
                    previousCancelCallback();
                };
            } else {
                popup.onCancel = () => onCancelCallback();
            }
        } else {
            DebugUtils.Log("No popup exists.");
        }
    }
    /// <summary>
    /// In a game, Escape acts only when no popup is open: an online Blitz game in play asks for
    /// confirmation, and anything else raises BACK_BTN_CLICK. Outside a game, the splash view asks
    /// whether to quit unless the top popup is not freeToClose; in every other case, including
    /// while a quit prompt is already up, MAIN_BACK_BTN_CLICK is raised.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (GameController.Instance != null) {
                if(!popupsOpen) {
                    //if online -> show quit popup (if game not ended)!
                    //if offline -> exit to menu
                    if (GameController.gameMode == GameMode.Online && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.CurrentGameState == GameState.Playing) {
                        if (!canQuit) {
                            // The confirm prefab is swapped for HUD's confirmRevers only for this
                            // call, which instantiates it at once, and is then restored. Cancel
                            // clears canQuit; the positive choice runs ExitGame.
                            GameObject tmpObj = Instance.confirmSimple;
                            Instance.confirmSimple = HUD.Instance.confirmRevers;
                            Instance.ShowConfirmPopup("TXT_QUIT_GAME?", "TXT_QUIT_GAME", "TXT_NO_STAY", PopupSetQuitButton, ExitGame);
                            Instance.confirmSimple = tmpObj;
                            canQuit = true;
                        }
                    } else {
                        AppEventController.InvokeEvent(EventTypes.BACK_BTN_CLICK);
                    }
                }
            } else if(!canQuit && GlobalController.Instance.viewPath.Count > 0 && GlobalController.Instance.viewPath.Peek().type == ViewType.Splash) {
                if (popupsOpen) {
                    var popObj = popups.Peek().GetComponent<Popup>();
                    if(!popObj.freeToClose) {
                        return;
                    }
                }
                // Cancel clears canQuit; the positive choice closes the app through CloseGame.
                Instance.ShowConfirmPopup("TXT_QUIT_GAME", PopupSetQuitButton, PopupCloseGames);
                canQuit = true;
            } else {
                AppEventController.InvokeEvent(EventTypes.MAIN_BACK_BTN_CLICK);
            }
        }
    }

    void PopupSetQuitButton() {
        canQuit = false;
    }

    void PopupCloseGames() {
        StartCoroutine(CloseGame());
    }

    /// <summary>
    /// Closes the top popup, then waits 0.3 s, the length of the backdrop fade, before quitting.
    /// </summary>
    IEnumerator CloseGame() {
        canQuit = false;
        PopupStack.Instance.ClosePopUp();
        yield return new WaitForSeconds(0.3f);
        Application.Quit();
    }

    /// <summary>
    /// Raises the crash popup, whose two buttons both quit the app. Once tagged Crash (when the
    /// prefab has no PopupIdentifier of its own), it blocks further crash popups, blocker messages
    /// and shadow-click callbacks while it is on top.
    /// </summary>
    void QuitGame() {
        if (CurrentPopupType == PopupIdentifier.PopupType.Crash) {
            return;
        }
        GameObject gObj = (GameObject)Instantiate(confirmSimple);
        ConfirmPopup popup = gObj.GetComponent<ConfirmPopup>();
        popup.onCancel = PopupCloseGames;
        popup.onChoice1 = PopupCloseGames;
        popup.title = null;
        popup.text = "TXT_UNITY_EXCEPTION";
        popup.txtCancel = null;
        popup.txtYes = null;
        Instance.AddPopUp(gObj, PopupIdentifier.PopupType.Crash);
    }

    /// <summary>
    /// Each exception shows the crash popup and is reported through NetworkController and
    /// FlurryController; other log types are ignored. When a crash popup is already on top no
    /// second one is added, but the report still goes out.
    /// </summary>
    void LogHandler(string condition, string stackTrace, LogType type) {
        if (type == LogType.Exception) {
            QuitGame();
        }

        if (type == LogType.Exception) {
            NetworkController.ReportError(condition, stackTrace, type.ToString());
            FlurryController.LogError(condition, stackTrace, type);
        }
    }

    /// <summary>
    /// Runs when the in-game quit is confirmed.
    /// </summary>
    void ExitGame() {
        GameController.Instance.Quit();
        canQuit = false;
    }
    #endregion
}
