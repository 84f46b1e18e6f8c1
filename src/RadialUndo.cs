/*
 * Draws a ring of segment sprites around an undo button and keeps the segment colours, the counter
 * label, the replay icon and the button's clickability in step with how many undos remain. Awake
 * builds the ring once under a new child of buttonUndo. OnEnable and OnDisable pair up the
 * controller callbacks, which lead to redraws, spins and pulse animations. Update turns the ring
 * while a coroutine has set a spin going. SetRadialProgress reads the count from GameController,
 * while setUndo takes it from the event argument; both then apply the same display rules.
 */
using UnityEngine;
using System.Collections;

public class RadialUndo : MonoBehaviour
{
    public UIAtlas radialAtlas;

    public string radialSprite;

    /// <summary>
    /// Resting z-angle of the ring. Awake applies it, and Update snaps back to it after each full
    /// spin.
    /// </summary>
    public float segmentsRotation = 0;

    /// <summary>
    /// Number of segments, and also the count treated as "no undo used yet": when the remaining
    /// count equals it, the button is dimmed and disabled.
    /// </summary>
    public int segmentsCount = 5;

    public float radius = 20;

    public int radialDepth = 2;

    public Color usedSegmentColor = Color.white;

    public Color unusedSegmentColor = Color.white;

    /// <summary>
    /// Seconds for one full spin. The spin speed is 360 divided by this value, so 0.5 gives 720
    /// degrees per second.
    /// </summary>
    public float timeForOneRotate = 0.5f;

    private GameObject contentObject;

    /// <summary>
    /// One sprite per segment. Index i shows unusedSegmentColor while i is below the remaining undo
    /// count.
    /// </summary>
    private UISprite[] spritesInstantities;

    public GameObject backgroundButton;

    public GameObject buttonUndo;

    public GameObject replaySprite;

    public UILabel label;

    /// <summary>
    /// True while Update is turning the ring. Coroutines set it, and Update clears it after 360
    /// degrees.
    /// </summary>
    private bool rotIsEnd = false;

    /// <summary>
    /// Degrees turned so far in the current spin. Only its magnitude is compared, so spins in
    /// either direction stop after one turn.
    /// </summary>
    private float rotationZ;

    /// <summary>
    /// Angular velocity in degrees per second, applied each frame. A positive z spins forward
    /// (animUndo) and a negative z spins backward (the reset animations).
    /// </summary>
    private Vector3 rotations = Vector3.zero;

    /// <summary>
    /// Overwritten by every Awake, so the most recently awakened component wins.
    /// </summary>
    private static RadialUndo instance = null;

    public static RadialUndo Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        contentObject = new GameObject("contentObject");
        contentObject.transform.parent = buttonUndo.transform;
        contentObject.transform.localPosition = Vector3.zero;
        contentObject.transform.localScale = Vector3.one;
        contentObject.layer = 16;
        // Sized once here. Changing segmentsCount after Awake leaves the array and the ring at the
        // old size.
        spritesInstantities = new UISprite[segmentsCount];
        for (int i = 0; i < segmentsCount; i++)
        {
            // Integer division spaces the segments. With 5 segments the step is 72, giving 0, 72,
            // 144, 216 and 288. With 7 segments the step is 51, so a 54-degree gap is left after
            // the last one.
            int angle = i * (360 / segmentsCount);
            UISprite targetSprite = NGUITools.AddSprite(contentObject, radialAtlas, radialSprite);
            targetSprite.pivot = UIWidget.Pivot.Top;
            targetSprite.MakePixelPerfect();
            targetSprite.depth = radialDepth;
            targetSprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angle + 177);
            // Places the segment on a circle of the given radius. Angle 0 gives (0, radius) and 90
            // gives (-radius, 0), so rising indices run counter-clockwise from the top.
            targetSprite.cachedTransform.localPosition = new Vector3(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f) * radius;
            targetSprite.color = unusedSegmentColor;
            spritesInstantities[i] = targetSprite;
        }
        // The whole ring is rotated as a unit, so the individual segment angles stay relative to
        // this offset.
        contentObject.transform.localEulerAngles = new Vector3(0, 0, segmentsRotation);
    }

    void Start()
    {
        replaySprite.SetActive(false);
        label.gameObject.SetActive(true);
        this.SetRadialProgress();
    }

    void OnEnable()
    {
        // Every registration here has a matching unregistration in OnDisable. Adding one without
        // the other leaves a callback bound to a disabled component.
        ARBBController.RegisterCallback<GameAction>(GameAction.NoMoveAvaibleForAI, noMoveAvaibleForAI);
        ARBBController.RegisterCallback<GameAction>(GameAction.MoveAvaibleForAI, moveAvaibleForAI);
        ARBBController.RegisterCallback(GameAction.NoMoveAvailableForAI, moveAvaibleForAI);
        ARBBController.RegisterCallback(GameAction.curCubeColorChanged, curCubeColorChanged);
        ARBBController.RegisterCallback(GameAction.SetTurn, setTurn);
        ARBBController.RegisterCallback<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), submitStateChanged);
        // Reset is routed to the parameterless noMoveAvaibleForAI, which dims and locks the
        // button.
        ARBBController.RegisterCallback(GameAction.Reset, noMoveAvaibleForAI);
        ARBBController.RegisterCallback<int>(GameAction.SetUndoMove, setUndo);

    }

    void OnDisable()
    {
        ARBBController.UnregisterCallback<GameAction>(GameAction.NoMoveAvaibleForAI, noMoveAvaibleForAI);
        ARBBController.UnregisterCallback<GameAction>(GameAction.MoveAvaibleForAI, moveAvaibleForAI);
        ARBBController.UnregisterCallback(GameAction.NoMoveAvailableForAI, moveAvaibleForAI);
        ARBBController.UnregisterCallback(GameAction.curCubeColorChanged, curCubeColorChanged);
        ARBBController.UnregisterCallback(GameAction.SetTurn, setTurn);
        ARBBController.UnregisterCallback<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), submitStateChanged);
        ARBBController.UnregisterCallback(GameAction.Reset, noMoveAvaibleForAI);
        ARBBController.UnregisterCallback<int>(GameAction.SetUndoMove, setUndo);
    }


    private void submitStateChanged(GameSubmitState.SubmitStatus res)
    {
        // Only a successful submit redraws; other statuses leave the ring as it is.
        if (res == GameSubmitState.SubmitStatus.Success)
        {
            this.SetRadialProgress();
        }
    }


    /// <summary>
    /// Mutes the click sound and plays the backward spin with a pulse, which redraws at its end.
    /// </summary>
    private void noMoveAvaibleForAI(GameAction action)
    {
        buttonUndo.GetComponent<UIButtonSound>().enabled = false;
        StartCoroutine(animRudeReset());
    }
    private void moveAvaibleForAI(GameAction action)
    {
        buttonUndo.GetComponent<UIButtonSound>().enabled = true;
    }

    /// <summary>
    /// Locks the button by disabling both UIButton and its collider, and dims the background to
    /// alpha 0.3.
    /// </summary>
    private void noMoveAvaibleForAI()
    {
        buttonUndo.GetComponent<UIButton>().enabled = false;
        Color color = backgroundButton.GetComponent<UISprite>().color;
        color.a = 0.3f;
        backgroundButton.GetComponent<UISprite>().color = color;
        buttonUndo.GetComponent<BoxCollider>().enabled = false;
    }

    private void moveAvaibleForAI()
    {
        // When all tutorials are bypassed, no forward spin plays.
        if (!GameController.Instance.allTutorByPass())
            StartCoroutine(animUndo());
    }

    private void curCubeColorChanged()
    {
        this.SetRadialProgress();
    }

    private void setUndo(int res)
    {
        // Tutorial bypass and tutorial moves keep whatever state SetRadialProgress drew, and this
        // event is ignored.
        if (GameController.Instance.allTutorByPass() || GameController.IsTutorialMove()) return;
        buttonUndo.GetComponent<UIButtonSound>().enabled = false;
        // animReset is started before the colours change; it only animates and does not redraw.
        StartCoroutine(animReset());

        // Uses the event's count rather than the controller's. For example, with 5 segments and
        // res 3, indices 0 to 2 get unusedSegmentColor and 3 to 4 get usedSegmentColor.
        int remainingUndos = res;
        for (int i = segmentsCount - 1; i >= 0; i--)
        {
            if (i < remainingUndos)
            {
                spritesInstantities[i].color = unusedSegmentColor;
            }
            else
            {
                spritesInstantities[i].color = usedSegmentColor;
            }
        }

        // Unlocks the button in every case except a hot-seat game in Blitz mode. The branches
        // below may lock it again.
        if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
        {

            buttonUndo.GetComponent<BoxCollider>().enabled = true;
            buttonUndo.GetComponent<UIButton>().enabled = true;
        }



        // The full count means nothing has been used yet, so the button is dimmed and locked while
        // the label still shows the number.
        if (remainingUndos == segmentsCount)
        {
            if(!label.gameObject.activeInHierarchy)
            {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color color = backgroundButton.GetComponent<UISprite>().color;
            color.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = color;
            buttonUndo.GetComponent<UIButton>().enabled = false;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
        }
        else if (remainingUndos != 0)
        {
            if (!label.gameObject.activeInHierarchy)
            {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color color = backgroundButton.GetComponent<UISprite>().color;

            if (GameController.Instance.allTutorByPass())
            {
                color.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
            {
                color.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = color;
        }
        else if (remainingUndos == 0)
        {
            // With no undos left, the number is swapped for the replay icon. The button stays
            // usable unless bypass is on or the game is hot-seat Blitz.
            label.gameObject.SetActive(false);
            replaySprite.SetActive(true);

            Color color = backgroundButton.GetComponent<UISprite>().color; ;
            if (GameController.Instance.allTutorByPass())
            {
                color.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
            {
                color.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = color;
        }
        if (label != null)
        {
            label.text = remainingUndos.ToString();
        }

        // Runs last, so in Challenge and Tutorial modes a non-playing state or the AI's turn
        // overrides every branch above and locks the button.
        if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            if (GameController.Instance.CurrentGameState != GameState.Playing || GameController.Instance.IsAITurn)
            {
                buttonUndo.GetComponent<UIButton>().enabled = false;
                Color color = backgroundButton.GetComponent<UISprite>().color;
                color.a = 0.3f;
                backgroundButton.GetComponent<UISprite>().color = color;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    private void setTurn()
    {
        this.SetRadialProgress();
    }

    private void undoClick()
    {
        GameController.Instance.UndoLastAction();
    }
    
    /// <summary>
    /// At 720 degrees per second and 60 frames per second, the ring turns about 12 degrees per
    /// frame. The finishing check snaps the angle back exactly to segmentsRotation, so small
    /// overshoot is discarded.
    /// </summary>
    void Update()
    {
        if (rotIsEnd)
        {
            rotationZ += rotations.z * Time.deltaTime;
            contentObject.transform.eulerAngles += rotations * Time.deltaTime;
            if (Mathf.Abs(rotationZ) >= 360f)
            {
                contentObject.transform.eulerAngles = new Vector3(0, 0, segmentsRotation);
                rotationZ = 0;
                rotIsEnd = false;
            }
        }
    }
    /// <summary>
    /// Starts a forward spin and locks the button for one rotation period. It then unlocks the
    /// button (except in hot-seat Blitz) and redraws, and that redraw can lock it again.
    /// </summary>
    private IEnumerator animUndo()
    {
        rotIsEnd = true;
        buttonUndo.GetComponent<BoxCollider>().enabled = false;
        buttonUndo.GetComponent<UIButton>().enabled = false;
        rotations = new Vector3(0, 0, 360f / (float)timeForOneRotate);
        yield return new WaitForSeconds(timeForOneRotate);
        if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
        {

            buttonUndo.GetComponent<BoxCollider>().enabled = true;
            buttonUndo.GetComponent<UIButton>().enabled = true;
        }
        this.SetRadialProgress();
    }
    /// <summary>
    /// Spins backward while the button scales to 1.1 and its tween target fades to alpha 1 over
    /// half the period. It then scales back to 1 and fades to alpha 0 over the other half, and
    /// redraws at the end.
    /// </summary>
    private IEnumerator animRudeReset()
    {
        rotIsEnd = true;
        rotations = new Vector3(0, 0, -360f / (float)timeForOneRotate);
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1.1f, 1.1f, 1.1f));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 1f));
        yield return new WaitForSeconds(timeForOneRotate / 2);
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1, 1, 1));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 0));
        yield return new WaitForSeconds(timeForOneRotate / 2);
        SetRadialProgress();
    }
    /// <summary>
    /// Same spin and pulse as animRudeReset but without the final redraw, because setUndo redraws
    /// the ring itself.
    /// </summary>
    private IEnumerator animReset()
    {
        rotIsEnd = true;
        rotations = new Vector3(0, 0, -360f / (float)timeForOneRotate);
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1.1f, 1.1f, 1.1f));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 1f));
        yield return new WaitForSeconds(timeForOneRotate / 2);
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1, 1, 1));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 0));
        yield return new WaitForSeconds(timeForOneRotate / 2);
    }

    /// <summary>
    /// Sets the button state directly. It does not touch the segments or the label, so a later
    /// redraw can override it.
    /// </summary>
    public void Show(bool flag)
    {
        if (flag)
        {
            buttonUndo.GetComponent<UIButton>().enabled = true;
            Color color = backgroundButton.GetComponent<UISprite>().color;
            color.a = 1f;
            backgroundButton.GetComponent<UISprite>().color = color;
            buttonUndo.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            buttonUndo.GetComponent<UIButton>().enabled = false;
            Color color = backgroundButton.GetComponent<UISprite>().color;
            color.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = color;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Redraws the ring from the controller's remaining undo count. During tutorial moves or
    /// tutorial bypass it marks every segment used and disables the button, returning before the
    /// count-based states below.
    /// </summary>
    private void SetRadialProgress()
    {
        // Read before the tutorial check, but used only for the count-based states further down.
        int remainingUndos = GameController.Instance.GetActionsLeft();
        if (GameController.IsTutorialMove() || GameController.Instance.allTutorByPass())
        {
            for (int i = segmentsCount - 1; i >= 0; i--)
            {
                spritesInstantities[i].color = usedSegmentColor;
            }
            label.gameObject.SetActive(false);
            replaySprite.SetActive(true);
            Color disabledColor = backgroundButton.GetComponent<UISprite>().color;
            disabledColor.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = disabledColor;
            buttonUndo.GetComponent<UIButton>().enabled = false;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
            return;
        }

        // Same colouring rule as setUndo, but driven by the controller's count.
        for (int i = segmentsCount - 1; i >= 0; i--)
        {
            if (i < remainingUndos)
            {
                spritesInstantities[i].color = unusedSegmentColor;
            }
            else
            {
                spritesInstantities[i].color = usedSegmentColor;
            }
        }

        // Same rule as setUndo: unlock everywhere except hot-seat Blitz, then let the count-based
        // branches below decide.
        if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
        {

            buttonUndo.GetComponent<BoxCollider>().enabled = true;
            buttonUndo.GetComponent<UIButton>().enabled = true;
        }



        // A full count shows the number but dims and locks the button, because there is nothing to
        // undo yet.
        if (remainingUndos == segmentsCount)
        {
            if(!label.gameObject.activeInHierarchy)
            {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color color = backgroundButton.GetComponent<UISprite>().color;
            color.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = color;
            buttonUndo.GetComponent<UIButton>().enabled = false;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
        }
        else if (remainingUndos != 0)
        {
            if (!label.gameObject.activeInHierarchy)
            {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color color = backgroundButton.GetComponent<UISprite>().color;

            if (GameController.Instance.allTutorByPass())
            {
                color.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
            {
                color.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = color;
        }
        else if (remainingUndos == 0)
        {
            label.gameObject.SetActive(false);
            replaySprite.SetActive(true);

            Color color = backgroundButton.GetComponent<UISprite>().color; ;
            if (GameController.Instance.allTutorByPass())
            {
                color.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!GameController.isHotSeat() || GameController.onlineGameMode != OnlineGameMode.Blitz)
            {
                color.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = color;
        }
        if (label != null)
        {
            label.text = remainingUndos.ToString();
        }

        // Applied last, so in Challenge and Tutorial modes the button stays locked outside the
        // Playing state or during the AI's turn, whatever the count.
        if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            if (GameController.Instance.CurrentGameState != GameState.Playing || GameController.Instance.IsAITurn)
            {
                buttonUndo.GetComponent<UIButton>().enabled = false;
                Color color = backgroundButton.GetComponent<UISprite>().color;
                color.a = 0.3f;
                backgroundButton.GetComponent<UISprite>().color = color;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }
}
