using UnityEngine;
using System.Collections.Generic;
using System;

public class InGameCamera : MonoBehaviour
{
    /// <summary>
    /// Per-pointer state. totalDelta adds up movement since the press and is compared with the drag
    /// threshold, dragStarted latches once that threshold is passed, and updatePosition marks a
    /// touch entry that has not yet had its first frame, so that frame counts as a press with zero
    /// delta.
    /// </summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public bool pressed;
        public bool dragStarted;
        public bool updatePosition = true;
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; PlayShakeAnimation does nothing while it is null.
    /// </summary>
    static InGameCamera mInstance;

    public static InGameCamera Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// envCamera supplies field of view, aspect and screen-to-world conversion, while
    /// cameraTransform is the transform UpdateLerp pitches and repositions; most other methods move
    /// t, this object's own transform.
    /// </summary>
    public Camera envCamera;
    public Transform cameraTransform;
    public Transform target;
    public Animation animationShakeCamera;

    /// <summary>
    /// Looked up by name in GetAnimationDuration; when the array is null or no entry matches,
    /// followZoomTime is used instead.
    /// </summary>
    public FollowZoomTime[] followZoomTimes;
    public UITweener.Method followTweenInMethod;
    public UITweener.Method followTweenOutMethod;

    /// <summary>
    /// Used only by ChangeFocus, to place a newly created target this far in front of the camera.
    /// </summary>
    [HideInInspector]
    public float distance = 5.0f;
    public float xSpeed = 200.0f;

    /// <summary>
    /// Distance range the camera springs back into after zooming, the Y extent forced onto
    /// innerBounds, and the span that fixeDistance normalizes zoomDistance against.
    /// </summary>
    public float innerDistanceMin = 10f;
    public float innerDistanceMax = 45f;

    /// <summary>
    /// Hard distance limits: a zoom step that leaves this range is pushed straight back and its
    /// zoom velocity is dropped.
    /// </summary>
    public float outerDistanceMin = 5f;
    public float outerDistanceMax = 65f;

    /// <summary>
    /// Each value times 0.01 is the share of a frame's drag movement added to the matching
    /// velocity, so the default 35 adds 0.35 of the move before the 0.67 blend in DragObject.
    /// </summary>
    public float momentumAmount = 35;
    public float angularMomentumAmount = 35;
    public float zoomDragMomentumAmount = 35;

    /// <summary>
    /// Passed as strength to NGUIMath.SpringDampen for pan, rotation and zoom momentum; a larger
    /// value makes the velocity die out sooner.
    /// </summary>
    public float angularSpringDampenStength = 9;
    public float dragSpringDampenStength = 9;
    public float zoomSpringDampenStength = 9;

    /// <summary>
    /// Pixel distance that totalDelta has to exceed before a press turns into a drag. Mouse buttons
    /// 0 and 1 use the mouse value; mouse button 2 and every touch use the touch value.
    /// scrollWheelFactor scales wheel and pinch input before it is added to zoomVelocity.
    /// </summary>
    public float mouseDragThreshold = 4f;
    public float touchDragThreshold = 40f;
    public float scrollWheelFactor = 0.02f;

    /// <summary>
    /// Evaluated at a closeness value from 0, at maxDStartForZoomIn or farther, to 1, at
    /// innerDistanceMin or nearer; the result is applied as a negative X local rotation, so the
    /// default curve runs from 0 to 45 degrees.
    /// </summary>
    public AnimationCurve zoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 45f));

    private Bounds _innerBounds;
    private Bounds _outerBounds;

    /// <summary>
    /// The setter keeps only X and Z of the assigned box and overwrites the Y extent with
    /// innerDistanceMin and innerDistanceMax. A box centred at zero with size 50 becomes X and Z
    /// from -25 to 25 and Y from 10 to 45.
    /// </summary>
    public Bounds innerBounds // boundaries used for momentum
    {
        get
        {
            return _innerBounds;
        }
        set
        {
            _innerBounds = value;
            _innerBounds.min = new Vector3(_innerBounds.min.x, innerDistanceMin, _innerBounds.min.z);
            _innerBounds.max = new Vector3(_innerBounds.max.x, innerDistanceMax, _innerBounds.max.z);
        }
    }

    /// <summary>
    /// Same rule with the outer range: a box of size 60 keeps X and Z from -30 to 30 and gets Y
    /// from 5 to 65. Drags that cross it are pushed back at once.
    /// </summary>
    public Bounds outerBounds // boundaries which we will never cross
    {
        get
        {
            return _outerBounds;
        }
        set
        {
            _outerBounds = value;
            _outerBounds.min = new Vector3(_outerBounds.min.x, outerDistanceMin, _outerBounds.min.z);
            _outerBounds.max = new Vector3(_outerBounds.max.x, outerDistanceMax, _outerBounds.max.z);
        }
    }

    /// <summary>
    /// Awake overwrites both flags per platform: Android and iPhone use touch only, and PS3 and
    /// XBOX360 use neither.
    /// </summary>
    public bool useMouse = true;
    public bool useTouch = true;
    public bool allowMultiTouch = true;

    /// <summary>
    /// A follow call tweens the distance to followDistance only when the current distance is at or
    /// beyond the band set by the two thresholds; with 20, 4 and 1, distances of 16 or less and 21
    /// or more are tweened and anything between is kept.
    /// </summary>
    public float followDistance = 20f;
    public float followZoomTime = 0.3f;
    public float followDistanceThresholdUp = 1f;
    public float followDistanceThresholdBottom = 4f;
    /// <summary>
    /// maxScaleIconsUpgrade is the largest value ZoomScale returns, and deltaStartDistance is added
    /// to the distance UpdateTargetCamera fits to the grid when the X extent limits the view.
    /// </summary>
    public float maxScaleIconsUpgrade = 2f;
    public float deltaStartDistance = 1f;

    /// <summary>
    /// Names of shake clips that leave input enabled while they play; any other playing clip makes
    /// cameraEnable return false.
    /// </summary>
    public List<string> excludeAnimation = new List<string>();

    private Transform t; // stands for transform

    // private vector3 used for adding momentum and dampening effect
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// angularVelocity holds Euler degrees added each frame through RotateFromAngularVelocity, and
    /// zoomVelocity is a world offset along t.forward added to the camera position.
    /// </summary>
    private Vector3 angularVelocity = Vector3.zero;
    private Vector3 zoomVelocity = Vector3.zero;

    // used to indicate that the mouse is being dragged
    private bool isMouseDown;

    // used to ignore drags that started on an UI element
    private bool blockMouse;

    /// <summary>
    /// centerGrid is the grid transform used for fitting and drag scaling; while it is null
    /// SetConstrainedTargetPosition returns zero. distanceChanged is the current camera-to-target
    /// distance, and zoomDistance is that distance normalized to the inner range, which goes below
    /// 0 or above 1 outside it.
    /// </summary>
    private Transform centerGrid;
    private float distanceChanged;
    private float zoomDistance;
    /// <summary>
    /// Distance at which icon scaling and pitch start to change; UpdateTargetCamera replaces this
    /// default with the distance fitted to the grid.
    /// </summary>
    private float maxDStartForZoomIn = 25f;

    /// <summary>
    /// origHeight keeps the distance from before a follow so the unfollow call can tween back to
    /// it; followTween is the tween moving the target onto the followed object.
    /// </summary>
    private GameObject followGameObject;
    private bool isCameraFollowing;
    private float origHeight;
    private TweenPosition followTween;

    /// <summary>
    /// targetSpring is added to the target in ChangeFocus; Update, DragEnd, AdjustZoomCameraSpeed
    /// and ResetInput use it without a null check. LateDragSpring is the spring setMaxClipDistance
    /// last started on the camera object.
    /// </summary>
    private SpringPosition targetSpring;
    private SpringPosition LateDragSpring;
    /// <summary>
    /// zoomClamped marks that the outer limit stopped a zoom, so the inner-range spring is applied
    /// once the zoom velocity is gone. While zoomMouseBlock is set, scroll input is ignored until
    /// the wheel reads zero or at least the previous clamped value stored in
    /// triggerMouseZoomScrollWheel.
    /// </summary>
    private bool zoomClamped;
    private bool zoomMouseBlock;
    private float triggerMouseZoomScrollWheel;
    /// <summary>
    /// DragWheel is set once a two-finger gesture rotates or zooms, and it blocks one-finger
    /// panning until every touch has lifted. cameraCanBeEnable stays false until the first
    /// UpdateLerp, and cameraEnable returns it as its last check.
    /// </summary>
    private bool DragWheel;
    private bool cameraCanBeEnable;
    /// <summary>
    /// Last zoom input; a change of its sign in AdjustZoomCameraSpeed drops the zoom velocity built
    /// so far.
    /// </summary>
    private float _speedAdjusmentZoomCtl;

    /// <summary>
    /// Grows linearly from 1 at maxDStartForZoomIn to maxScaleIconsUpgrade at innerDistanceMin.
    /// With 25, 10 and 2, a distance of 17.5 gives 1 + 7.5 / 15 * 1 = 1.5. Receivers of
    /// ZoomScaleUpdated read it.
    /// </summary>
    public float ZoomScale
    {
        get
        {
            if (distanceChanged > maxDStartForZoomIn)
            {
                return 1f;
            }
            else if (distanceChanged > innerDistanceMin)
            {
                return 1f + (maxDStartForZoomIn - distanceChanged) / (maxDStartForZoomIn - innerDistanceMin) * (maxScaleIconsUpgrade - 1f);
            }
            else
            {
                return maxScaleIconsUpgrade;
            }
        }
    }
        


    /// <summary>
    /// The height of the Camera above the ground
    /// </summary>
    /// <value>The height.</value>
    private float getHeight()
    {
        return t.position.y;
    }

    /// <summary>
    /// Pointer position from the previous frame; UpdateMouse subtracts it to get the delta, and
    /// UpdateTouch and ResetInput also write it.
    /// </summary>
    private Vector2 MouseOrForce = Vector2.zero;
    /// <summary>
    /// One slot for each of mouse buttons 0, 1 and 2; UpdateMouse gives all three the same position
    /// and delta.
    /// </summary>
    private MouseOrTouch[] GetMouseTouch = { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
    /// <summary>
    /// Touch state keyed by fingerId, or by 1 when multi-touch is off; entries are created in
    /// GetTouch and dropped on release.
    /// </summary>
    private Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

    // used to specify that the current even is a drag by mouse/touch
    int dragType = -1; // -1 for no mouse, any other value for the corresponding touch/mousebutton

    // the mouse button or touch currently being processed
    MouseOrTouch simulatedMouseButton = null;

    /// <summary>
    /// On a tutorial map the distance maxima and start position shrink by 0.8 (45 becomes 36, 65
    /// becomes 52) before the bounds are assigned, so the bounds setters pick up the reduced
    /// values.
    /// </summary>
    private void Awake()
    {
        if (GameController.IsTutorial() && NetworkController.Instance.Current.isMapGenerate)
        {
            innerDistanceMax *= 0.8f;
            outerDistanceMax *= 0.8f;
            transform.position *= 0.8f;
        }
        innerBounds = new Bounds(Vector3.zero, Vector3.one * 50);
        outerBounds = new Bounds(Vector3.zero, Vector3.one * 60);

        mInstance = this;
        t = transform;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            useMouse = false;
            useTouch = true;
        }
        else if (Application.platform == RuntimePlatform.PS3 || Application.platform == RuntimePlatform.XBOX360)
        {
            useMouse = false;
            useTouch = false;
        }


        // Seeds the previous pointer position with the current one so the first UpdateMouse delta
        // is zero.
        GetMouseTouch[0].pos.x = Input.mousePosition.x;
        GetMouseTouch[0].pos.y = Input.mousePosition.y;
        MouseOrForce = GetMouseTouch[0].pos;
    }

    private void OnEnable()
    {
        // Without a GridManager the target is created right away; otherwise set500 waits for the
        // SET_500 event.
        if (GridManager.Instance == null)
        {
            set500();
        }
        EventDispatcher.AddListener(EventEnum.SET_500, set500);
        EventDispatcher.AddListener(EventEnum.GAME_LAUNCHED, UpdateFollow);
        EventDispatcher.AddListener<GameAction>(EventEnum.ON_GAME_ACTION, storeCamera);
        EventDispatcher.AddListener(EventEnum.SCALE_UPDATE, InvokeScaleUpdate);
        EventDispatcher.AddListener(EventEnum.UPDATE_TARGET_CAMERA, UpdateTargetCamera);
    }



    /// <summary>
    /// Removes the same five listeners OnEnable added, so a disabled camera does not react to these
    /// events.
    /// </summary>
    private void OnDisable()
    {
        EventDispatcher.RemoveListener(EventEnum.SET_500, set500);
        EventDispatcher.RemoveListener(EventEnum.GAME_LAUNCHED, UpdateFollow);
        EventDispatcher.RemoveListener<GameAction>(EventEnum.ON_GAME_ACTION, storeCamera);
        EventDispatcher.RemoveListener(EventEnum.SCALE_UPDATE, InvokeScaleUpdate);
        EventDispatcher.RemoveListener(EventEnum.UPDATE_TARGET_CAMERA, UpdateTargetCamera);
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    private void UpdateFollow()
    {
        // Rebroadcasts the scale only when at least one unit exists.
        if (BaseUnit.GetAllUnits().Count > 0)
        {
            InvokeScaleUpdate();
        }
    }

    private void InvokeScaleUpdate()
    {
        // BroadcastMessage reaches this object and its children; DontRequireReceiver stops an
        // error when no component has ZoomScaleUpdated.
        BroadcastMessage("ZoomScaleUpdated", SendMessageOptions.DontRequireReceiver);
    }

    private void set500()
    {
        // Creates the target if needed before reading the grid; centerGrid is only assigned when a
        // GridManager exists.
        ChangeFocus();
        if (GridManager.Instance)
        {
            centerGrid = GridManager.Instance.transform;
        }
    }

    public void ChangeFocus()
    {
        // Builds the target object once, adds one disabled SpringPosition to it, then snaps it to
        // the grid origin when a grid exists, so a later call only moves the target.
        if (!target)
        {
            GameObject go = new GameObject("CameraTarget");
            go.transform.position = transform.position + transform.forward * distance;
            target = go.transform;
        }
        
        if (targetSpring == null)
        {
            targetSpring = target.gameObject.AddComponent<SpringPosition>();
            targetSpring.enabled = false;
        }
        if (GridManager.Instance != null)
        {
            target.position = GridManager.Instance.transform.position;
        }

       
    }

    /// <summary>
    /// Returns true only for exactly two touches, both in the Moved phase, whose movement
    /// directions have a normalized dot product below -0.5, which means more than 120 degrees
    /// apart.
    /// </summary>
    private bool isTwoFingerDrag()
    {
        if (Input.touchCount != 2)
            return false;
        int i;
        for (i = 0; i < Input.touchCount; i++)
            if (Input.touches[i].phase != TouchPhase.Moved)
                return false;

        // Check that the two fingers are moving in opposite directions
        var d = Input.touches[0].deltaPosition;
        if (!(Vector2.Dot(d.normalized, Input.touches[1].deltaPosition.normalized) < -0.5f))
            return false;
        return true;
    }

    /// <summary>
    /// Checks in order: an open popup, an active chat, a shake clip not listed in excludeAnimation,
    /// and camera protection each disable input; otherwise the result is whether UpdateLerp has run
    /// once.
    /// </summary>
    private bool cameraEnable()
    {
        if (PopupStack.popupsOpen)
        {
            return false;
        }
        if (ChatMessageReader.isActivChat)
        {
            return false;
        }
        if (animationShakeCamera != null && animationShakeCamera.isPlaying)
        {
            bool enable = false;

            foreach (string exclude in excludeAnimation)
            {
                if (animationShakeCamera.IsPlaying(exclude))
                {
                    enable = true;
                }
            }
            if (!enable)
            {
                return false;
            }
        }
        if (GameController.IsCameraProtect())
        {
            return false;
        }
        return cameraCanBeEnable;
    }

    /// <summary>
    /// Measures the distance along the view ray to the ground plane y = 0 as height divided by
    /// cos(90 - pitch); at height 20 and pitch 30 that is 20 / 0.5 = 40. Beyond max the camera
    /// moves forward by the excess, below min it moves back by the shortfall, either at once when
    /// lerp is true or through a spring of strength 13 otherwise. Returns true when a correction
    /// was made.
    /// </summary>
    private bool setMaxClipDistance(float max, float min, bool lerp)
    {
        float distanceIG = Mathf.Abs(getHeight()) / Mathf.Cos((90 - t.eulerAngles.x) * Mathf.Deg2Rad);
        Vector3 displacement = Vector3.zero;

        distanceIG *= Mathf.Sign(getHeight());

        if (distanceIG > max)
        {
            displacement = t.forward * (max - distanceIG);
            if (lerp)
            {
                t.position -= displacement;
            }
            else
            {
                LateDragSpring = SpringPosition.Begin(t.gameObject, t.position - displacement, 13f);
            }

            return true;
        }

        if (distanceIG < min)
        {
            displacement = t.forward * Mathf.Abs(min - distanceIG);
            if (lerp)
            {
                t.position -= displacement;
            }
            else
            {
                LateDragSpring = SpringPosition.Begin(t.gameObject, t.position - displacement, 13f);
            }
            return true;
        }

        return false;
    }

    void Update()
    {
        if (!cameraEnable())
        {
            ResetInput();
            return;
        }
        if (isCameraFollowing || CameraFollow.IsCameraFollow)
        {
            
            return;
        }

        // Handle touch/mouse events to emulate the drag of the map with the finger/mouse
        if (useMouse || (useTouch && Application.isEditor))
            UpdateMouse();
        if (useTouch)
            UpdateTouch();

        if (useMouse)
        {
            var ms = Input.GetAxis("Mouse ScrollWheel");
            // After a constraint push the block lasts until the wheel reads zero or at least as
            // much as last frame, so a fading wheel burst cannot restart the zoom.
            if (ms == 0 || Mathf.Abs(ms) >= Mathf.Abs(triggerMouseZoomScrollWheel))
            {
                zoomMouseBlock = false;
            }
            // The input is clamped to plus or minus 0.1 before use and before it is stored for the
            // next frame's comparison.
            ms = Mathf.Clamp(ms, -0.1f, 0.1f);
            if (ms != 0 && !zoomMouseBlock)
                AdjustZoomCameraSpeed(ms);

            triggerMouseZoomScrollWheel = ms;
        }

        var dt = Time.deltaTime;

        // While a button is held on desktop, springs are stopped and the velocities only decay
        // without being applied. On Android and iPhone this branch is skipped, so momentum keeps
        // being applied while a finger is down.
        if (isMouseDown && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            targetSpring.enabled = false;
            zoomVelocity = Vector3.zero;

            if (LateDragSpring != null)
            {
                LateDragSpring.enabled = false;
            }
            NGUIMath.SpringDampen(ref this.velocity, dragSpringDampenStength, dt);
            NGUIMath.SpringDampen(ref this.angularVelocity, angularSpringDampenStength, dt);
            NGUIMath.SpringDampen(ref this.zoomVelocity, zoomSpringDampenStength, dt);
        }
        else
        {
            // Applies one damped zoom step, then checks the outer range first: outside it the
            // camera is snapped back and the zoom ends. Inside it, leaving the inner range starts
            // a spring back; staying inside refreshes the distance and springs the target into
            // innerBounds.
            if (zoomVelocity.magnitude > 0.01f)
            {
                Vector3 zSpring = NGUIMath.SpringDampen(ref zoomVelocity, zoomSpringDampenStength, dt);
                t.position += zSpring;
                bool maxSetMaxDistance = setMaxClipDistance(outerDistanceMax, outerDistanceMin, true);
                if (maxSetMaxDistance)
                {
                    zoomClamped = true;
                    zoomVelocity = Vector3.zero;
                }
                else if (!setMaxClipDistance(innerDistanceMax, innerDistanceMin, false))
                {
                    zoomClamped = false;
                    // Stops any spring on the camera object so it cannot pull against the zoom
                    // step just applied.
                    if (t.gameObject.GetComponent<SpringPosition>() != null)
                    {
                        t.gameObject.GetComponent<SpringPosition>().enabled = false;
                    }
                    fixeDistance();
                    if (!ConstrainToBounds(false, innerBounds))
                    {
                        targetSpring.enabled = false;
                    }
                }
            }
            else if (zoomClamped)
            {
                zoomClamped = false;
                if (!setMaxClipDistance(innerDistanceMax, innerDistanceMin, false))
                {
                    if (t.gameObject.GetComponent<SpringPosition>() != null)
                    {
                        t.gameObject.GetComponent<SpringPosition>().enabled = false;
                    }
                    fixeDistance();
                    if (!ConstrainToBounds(false, innerBounds))
                    {
                        targetSpring.enabled = false;
                    }
                }
            }

            // Pan momentum moves the target and camera together, then the target springs back if
            // the view spills out of innerBounds.
            if (velocity.magnitude > 0.01f)
            {
                Vector3 vSpring = NGUIMath.SpringDampen(ref velocity, dragSpringDampenStength, dt);
                MoveFromVelocity(vSpring);


                if (!ConstrainToBounds(false, innerBounds))
                {
                    targetSpring.enabled = false;
                }
            }

            if (angularVelocity.magnitude > 0.01f)
            {
                Vector3 aSpring = NGUIMath.SpringDampen(ref angularVelocity, angularSpringDampenStength, dt);
                RotateFromAngularVelocity(aSpring);
            }
        }
    }

    private void LateUpdate()
    {
        if (!cameraEnable())
        {
            return;
        }
        // Once the tween onto the followed object has finished, the target tracks that object
        // every frame, and UpdateLerp below keeps the camera at its distance.
        if (isCameraFollowing && followGameObject != null && (followTween == null || !followTween.enabled))
        {
            target.position = followGameObject.transform.position;
        }

        UpdateLerp();
    }

    /// <summary>
    /// Static entry point: plays the clip on the shared instance and, for a non-looping clip,
    /// schedules IM_ShakeEnd after the clip's length so SHOW_UI is broadcast when it ends.
    /// </summary>
    public static void PlayShakeAnimation(string name)
    {
        if (mInstance == null)
        {
            return;
        }

        if (mInstance.animationShakeCamera != null)
        {
            mInstance.animationShakeCamera.Play(name);
            if (Instance.animationShakeCamera.GetClip(name).wrapMode != WrapMode.Loop)
            {
                Instance.Invoke("IM_ShakeEnd", Instance.animationShakeCamera.GetClip(name).length);
            }
        }
    }

    public void IM_ShakeEnd()
    {
        EventDispatcher.Broadcast(EventEnum.SHOW_UI);
    }

    public void UpdateTargetCamera()
    {
        // The orthographic height of the camera for layer 16 is the scale against which the 140 px
        // icon size and 60 px bar size are taken as fractions of the screen.
        float pixelsToUnits = NGUITools.FindCameraForLayer(16).orthographicSize * 2f;
        float maxIconSizePx = 140f; // pixel icons size
        float heightGHUDPx = 60; // pixel size of GHUD

        Vector3 gridSize = GridManager.Instance.Grid.GetGridSize();
        // True when the grid's X to Z ratio is smaller than the camera aspect, so the Z extent
        // limits the fit; maxValue is half the limiting extent. A 40 by 20 grid at aspect 1.78
        // gives 2 < 1.78, false, so X limits and maxValue is 20.
        bool widthBigger = gridSize.x / gridSize.z < envCamera.aspect;
        float maxValue = (widthBigger ? gridSize.z : gridSize.x) / 2f;

        // Calcul for height
        float heightScreenCenterMap = envCamera.fieldOfView * Mathf.Deg2Rad * (1 - (maxIconSizePx + heightGHUDPx) / pixelsToUnits);

        // The Z-limited case uses the vertical field of view reduced by the share of the screen
        // taken by icons and bar; the X-limited case uses the horizontal field of view from
        // ViewAspect.
        float sizeTmp = widthBigger ? heightScreenCenterMap : ViewAspect;

        float halfFov = sizeTmp / 2f;

        // Distance at which half the extent fills half the angle; with maxValue 20, a half angle
        // of 30 degrees and deltaStartDistance 1 this is 20 / 0.5 + 1 = 41.
        float distance = maxValue / Mathf.Sin(halfFov) + deltaStartDistance;

        // For the Z-limited case the law of sines with the camera pitch replaces that value, and
        // deltaStartDistance is not added.
        if (widthBigger)
        {
            distance = maxValue * Mathf.Sin(Mathf.PI - Mathf.Deg2Rad * t.eulerAngles.x - halfFov) / Mathf.Sin(halfFov);
        }

        // Calcul the target position with the distance

        Quaternion rot = t.rotation;
        // Camera position that distance behind the grid centre along the current rotation.
        Vector3 targetPos = centerGrid.position + t.rotation * -Vector3.forward * distance;

        // Ground distance reached at targetPos height by the half field of view minus the
        // icon-height-minus-bar-height fraction, less the distance reached by the full half field
        // of view; the target then shifts along world -Z by this difference.
        float dGrid = targetPos.y * Mathf.Tan((90 - rot.eulerAngles.x - (envCamera.fieldOfView/2 - (envCamera.fieldOfView * ((maxIconSizePx - heightGHUDPx) / pixelsToUnits)))) * Mathf.Deg2Rad) -
                      targetPos.y * Mathf.Tan((90 - rot.eulerAngles.x - (envCamera.fieldOfView / 2)) * Mathf.Deg2Rad);

        target.transform.position = target.transform.position - new Vector3(0, 0, dGrid);

        // The fitted distance becomes the point where ZoomScale and the pitch curve start.
        maxDStartForZoomIn = distance;

        // default distance
        distanceChanged = Vector3.Distance(targetPos, target.position);
        // Pitch for the distance from the fitted camera position to the shifted target, normalized
        // the same way as in UpdateLerp.
        float distanceZoom = (distanceChanged - innerDistanceMin) / (maxDStartForZoomIn - innerDistanceMin);
        cameraTransform.localEulerAngles = Vector3.left * zoomCurve.Evaluate(Mathf.Clamp01(1.0f - distanceZoom));

        // Take to target position
        Vector3 target2 = this.target.position + cameraTransform.rotation * Vector3.forward * -distanceChanged;

        // Tweens this object from where it is to the fitted spot with ease-out; UpdateLerp is
        // added as a one-shot finish callback.
        TweenPosition tw = this.gameObject.GetComponent<TweenPosition>();
        tw.from = t.position;
        tw.to = target2;
        tw.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tw.onFinished, UpdateLerp, true);
        tw.enabled = true;
    }

    /// <summary>
    /// Takes a square footprint around the ground point the camera looks at, with half-side equal
    /// to the smallest of BasePlane, Zhor and half the smaller inner-bounds extent, and returns as
    /// an X/Z vector the offset NGUIMath.ConstrainRect gives between that square and the XZ
    /// rectangle of bounds. The immediate argument does not change the result. Callers subtract the
    /// returned vector from the target.
    /// </summary>
    private Vector3 SetConstrainedTargetPosition(bool immediate, Bounds bounds)
    {
        if (centerGrid == null)
        {
            return Vector3.zero;
        }
        float distanceIG = Mathf.Abs(getHeight()) / Mathf.Cos((90 - t.eulerAngles.x) * Mathf.Deg2Rad); // distance along Z axe
        float lookAngle = (90 - t.eulerAngles.x) * Mathf.Deg2Rad;
        float fieldOfView = envCamera.fieldOfView * Mathf.Deg2Rad;
        // BasePlane is 2 * height * tan(horizontal field of view / 2), and Zhor is half the ground
        // depth between the lower and upper edges of the view.
        float BasePlane = 2 * getHeight() * Mathf.Tan(ViewAspect / 2); // base of the trapezoid
        float Zhor = getHeight() * (Mathf.Tan(lookAngle + fieldOfView / 2) - Mathf.Tan(lookAngle - fieldOfView / 2)) / 2;

        float max = Mathf.Min(BasePlane, Zhor);
        max = Mathf.Min(max, Mathf.Min(innerBounds.size.x, innerBounds.size.z) / 2);

        Vector2 pos = (t.position + t.forward * distanceIG).ToVector2XZ();

        Vector2 viewMax = pos + new Vector2(max, max);
        Vector2 viewMin = pos + new Vector2(-max, -max);

        Vector2 aMinBounds = new Vector2(bounds.min.x, bounds.min.z);
        Vector2 aMaxBounds = new Vector2(bounds.max.x, bounds.max.z);

        Vector2 constrainDelta = NGUIMath.ConstrainRect(aMinBounds, aMaxBounds, viewMin, viewMax);

        Vector3 delta = new Vector3(constrainDelta.x, 0, constrainDelta.y);
        return delta;
    }

    float GetViewScale()
    {
        // Straight-line distance from camera to target, read back by fixeDistance as the current
        // zoom distance.
        return Vector3.Distance(t.position, target.position);
    }

    Vector3 GetTargetPosition()
    {
        return target.position;
    }

    /// <summary>
    /// Horizontal field of view in radians, 2 * atan(tan(vertical / 2) * aspect); 60 degrees at
    /// 16:9 gives about 91.5 degrees.
    /// </summary>
    float ViewAspect
    {
        get
        {
            return 2.0f * Mathf.Atan(Mathf.Tan(envCamera.fieldOfView * Mathf.Deg2Rad / 2.0f) * envCamera.aspect);
        }
    }

    /// <summary>
    /// initial height
    /// </summary>
    void fixeDistance()
    {
        // zoomDistance maps the inner range onto 0 to 1: with 10 and 45, a distance of 27.5 gives
        // 0.5, a distance under 10 goes negative and one over 45 goes above 1.
        distanceChanged = GetViewScale();
        zoomDistance = (distanceChanged - innerDistanceMin) / (innerDistanceMax - innerDistanceMin);
    }

    void UpdateLerp()
    {
        fixeDistance();
        // Pitch is measured against maxDStartForZoomIn rather than innerDistanceMax. With 25 and
        // 10, a distance of 17.5 evaluates the curve at 0.5, and at 25 or more it evaluates at 0.
        float distanceZoom = (distanceChanged - innerDistanceMin) / (maxDStartForZoomIn - innerDistanceMin);
        cameraTransform.localEulerAngles = Vector3.left * zoomCurve.Evaluate(Mathf.Clamp01(1.0f - distanceZoom));

        //Take to target position
        Vector3 target2 = this.target.position + cameraTransform.rotation * Vector3.forward * -distanceChanged;
        // Places cameraTransform that distance back along its new rotation, so the pitch changes
        // while the camera keeps looking at the target.
        cameraTransform.position = target2;

        // The first call enables input in cameraEnable and broadcasts CAMERA_INITIALISED once.
        if (!cameraCanBeEnable)
        {
            cameraCanBeEnable = true;
            EventDispatcher.Broadcast(EventEnum.CAMERA_INITIALISED);
        }
    }

    void MoveFromVelocity(Vector3 pos)
    {
        // Panning moves the target, and ApplyDrag then carries the camera along at the same
        // offset.
        target.position += pos;
        ApplyDrag();
    }

    void ApplyDrag()
    {
        // Uses the stored distanceChanged, so the camera jumps if that value no longer matches the
        // real distance.
        t.position = target.position + t.rotation * Vector3.forward * -distanceChanged;
    }

    void RotateFromAngularVelocity(Vector3 ang)
    {
        // Refreshes the distance before rotating so the camera orbits the target at a constant
        // radius; any zoom momentum is dropped.
        zoomVelocity = Vector3.zero;
        fixeDistance();

        t.eulerAngles += ang;
        Vector3 target2 = this.target.position + t.rotation * Vector3.forward * -distanceChanged;
        t.position = target2;
    }

    /// <summary>
    /// Returns true when the view spills out of bounds and sets zoomMouseBlock. With immediate the
    /// target moves back at once; otherwise a spring of strength 13, running on unscaled time,
    /// moves the target and OnSpringUpdate keeps the camera attached on each step.
    /// </summary>
    public bool ConstrainToBounds(bool immediate, Bounds bounds)
    {
        Vector3 force = SetConstrainedTargetPosition(immediate, bounds);
        if (force.sqrMagnitude > 0f)
        {
            zoomMouseBlock = true;
            if (immediate)
            {
                MoveFromVelocity(-force);
            }
            else
            {
                var spring = SpringPosition.Begin(target.gameObject, GetTargetPosition() - force, 13f);
                spring.ignoreTimeScale = true;
                spring.worldSpace = true;
                spring.onUpdate = OnSpringUpdate;
            }
            return true;
        }
        return false;
    }

    private void OnSpringUpdate(SpringPosition spring)
    {
        ApplyDrag();
    }

    /// <summary>
    /// Does nothing for drags that started on UI. dragType is -1 for the left button, -2 for the
    /// right and the fingerId for touches, so a single touch or left drag pans, a right drag
    /// rotates, and two tracked touches go to DualTouch.
    /// </summary>
    private void DragObject(Vector2 pos)
    {
        if (blockMouse)
        {
            return;
        }
        if (dragType == -1 || (useTouch && Input.touchCount == 1))
        {
            if (DragWheel)
            {
                return;
            }
            angularVelocity = Vector3.zero;
            // Two screen points on the right edge, at the bottom and top of the viewport,
            // projected at the camera-to-grid depth give world units per screen pixel at that
            // depth.
            var distance = Vector3.Distance(t.position, centerGrid.position);
            Vector3 v1 = new Vector3(envCamera.rect.xMax * Screen.width, envCamera.rect.yMin * Screen.height, distance);
            Vector3 v2 = new Vector3(envCamera.rect.xMax * Screen.width, envCamera.rect.yMax * Screen.height, distance);

            v1 = envCamera.ScreenToWorldPoint(v1);
            v2 = envCamera.ScreenToWorldPoint(v2);
            pos *= Vector3.Distance(v1, v2) / Screen.height;
            // Negated and rotated by yaw only, so the ground moves with the pointer whatever the
            // camera pitch.
            Vector3 move = -(Quaternion.Euler(0, t.eulerAngles.y, 0) * new Vector3(pos.x, 0, pos.y));
            MoveFromVelocity(move);

            // Blends toward the momentum target at 0.67: from rest, a move of 1 with
            // momentumAmount 35 aims at 0.35 and leaves 0.2345.
            velocity = Vector3.Lerp(velocity, velocity + move * (0.01f * momentumAmount), 0.67f);

            // Crossing outerBounds pushes the target back at once and discards pan and zoom
            // momentum.
            if (ConstrainToBounds(true, outerBounds))
            {
                velocity = Vector3.zero;
                zoomVelocity = Vector3.zero;
            }
        }
        else if (dragType == -2) // RIGHT Click (Rotate camera)
        {
            // Horizontal pixels times xSpeed times 0.02 degrees around world up; 5 px with xSpeed
            // 200 is 20 degrees.
            var angularValue = Vector3.up * pos.x * xSpeed * 0.02f;
            angularVelocity = Vector3.Lerp(angularVelocity, angularVelocity + angularValue * (0.01f * angularMomentumAmount), 0.67f);

            RotateFromAngularVelocity(angularValue);
        }
        else if (touches.Count == 2)
        {
            DualTouch();
        }
    }

    /// <summary>
    /// Called with true on press and false on release. blockMouse becomes true only for a press
    /// landing on the UI layer and is cleared by the next call.
    /// </summary>
    void DragEnd(bool click)
    {
        RaycastHit hitMouse = new RaycastHit();
        GameObject currentTarget;
        if (useMouse)
        {
            currentTarget = UICamera.hoveredObject;
        }
        else
        {
            currentTarget = UICamera.Raycast(Input.mousePosition, out hitMouse) ? hitMouse.collider.gameObject : UICamera.fallThrough;
        }

        if (currentTarget != null && currentTarget.layer == LayerMask.NameToLayer("UI") && click)
        {
            blockMouse = true;
        }
        else
        {
            blockMouse = false;
        }
        // True only when the pressed state changes, so repeated calls with the same value do not
        // reset momentum or start a second spring.
        bool coroutine = isMouseDown != click;
        isMouseDown = click;

        if (dragType == -1 || (useTouch && Input.touchCount == 1))
        {
            if (coroutine)
            {
                // A pan press stops all momentum and springs; a pan release springs the target
                // back into innerBounds.
                if (click)
                {
                    velocity = Vector3.zero;
                    zoomVelocity = Vector3.zero;
                    angularVelocity = Vector3.zero;
                    targetSpring.enabled = false;
                }
                else if (!ConstrainToBounds(false, innerBounds))
                {
                    targetSpring.enabled = false;
                }
            }
        }
        if (dragType == -2)
        {
            // The cursor is hidden while the right button rotates, and the distance is refreshed
            // on press so the orbit radius is correct.
            if (click)
            {
                velocity = Vector3.zero;
                zoomVelocity = Vector3.zero;
                angularVelocity = Vector3.zero;
                Screen.showCursor = false;

                fixeDistance();
            }
            else
            {
                Screen.showCursor = true;
            }
        }
    }

    MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;

        // A new entry has updatePosition set, so UpdateTouch treats its first frame as a press
        // with zero delta.
        if (touches.TryGetValue(id, out touch) == false)
        {
            touch = new MouseOrTouch();
            touch.updatePosition = true;
            touches.Add(id, touch);
        }
        return touch;
    }

    void RemoveTouch(int id)
    {
        touches.Remove(id);
    }

    void UpdateMouse()
    {
        // The delta comes from the stored previous position rather than from input axes.
        GetMouseTouch[0].pos = Input.mousePosition;
        GetMouseTouch[0].delta = GetMouseTouch[0].pos - MouseOrForce;
        MouseOrForce = GetMouseTouch[0].pos;

        // all mouse buttons share the same position
        for (int i = 1; i < 3; ++i)
        {
            GetMouseTouch[i].pos = GetMouseTouch[0].pos;
            GetMouseTouch[i].delta = GetMouseTouch[0].delta;
        }

        // In the editor with touch only, positions still update but no button is processed; each
        // button i is processed with dragType -1 - i.
        if (useMouse)
        {
            for (int i = 0; i < 3; ++i)
            {
                bool pressed = Input.GetMouseButtonDown(i);
                bool unpressed = Input.GetMouseButtonUp(i);

                simulatedMouseButton = GetMouseTouch[i];
                dragType = -1 - i;

                ProcessTouch(pressed, unpressed);
            }
            simulatedMouseButton = null;
        }
    }

    void UpdateTouch()
    {
        // More tracked entries than live touches means some releases were missed, so all entries
        // are dropped and rebuilt.
        if (touches.Count > Input.touchCount)
        {
            touches.Clear();
        }
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch t = Input.GetTouch(i);

            if (allowMultiTouch || t.fingerId == 0)
            {
                // Convert to our global id
                dragType = allowMultiTouch ? t.fingerId : 1;
                // pressed is also true on the first frame of a new entry, and that frame's delta
                // is zero so the drag does not jump.
                simulatedMouseButton = GetTouch(dragType);

                bool pressed = t.phase == TouchPhase.Began || simulatedMouseButton.updatePosition;

                bool unpressed = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
                simulatedMouseButton.updatePosition = false;

                // Convert some of the data into the same units used with a mouse
                if (pressed)
                {
                    simulatedMouseButton.delta = Vector2.zero;
                }
                else
                {
                    simulatedMouseButton.delta = t.position - simulatedMouseButton.pos;
                }
                simulatedMouseButton.pos = t.position;
                // Kept in step with the touch so a later mouse frame measures its delta from here.
                MouseOrForce = simulatedMouseButton.pos;

                // Process the mouse events

                ProcessTouch(pressed, unpressed);

                // The entry is removed after processing; when the last one goes, DragWheel clears
                // and one-finger panning works again.
                if (unpressed)
                {
                    RemoveTouch(dragType);
                    if (touches.Count == 0)
                    {
                        DragWheel = false;
                    }
                }

                simulatedMouseButton = null;
            }
        }
    }

    /// <summary>
    /// A press resets totals and calls DragEnd(true). While held, movement adds up until it passes
    /// the threshold; with mouse threshold 4, moves of 2, 2 and 1 px reach 5 on the third frame,
    /// and that frame's delta already drags. A release calls DragEnd(false) only if a press was
    /// recorded.
    /// </summary>
    void ProcessTouch(bool pressed, bool unpressed)
    {
        bool simMouse = simulatedMouseButton == GetMouseTouch[0] || simulatedMouseButton == GetMouseTouch[1];

        float thresh = !simMouse ? touchDragThreshold : mouseDragThreshold;

        // Send out the press message
        if (pressed)
        {
            simulatedMouseButton.totalDelta = Vector2.zero;
            simulatedMouseButton.dragStarted = false;
            simulatedMouseButton.pressed = true;
            DragEnd(true);
        }
        else if (simulatedMouseButton.pressed)
        {
            // Keep track of the total movement
            float delta = simulatedMouseButton.delta.magnitude;

            if (delta != 0f)
            {
                simulatedMouseButton.totalDelta += simulatedMouseButton.delta;

                float mag = simulatedMouseButton.totalDelta.magnitude;

                if (!simulatedMouseButton.dragStarted && thresh < mag)
                {
                    simulatedMouseButton.dragStarted = true;
                }

                if (simulatedMouseButton.dragStarted)
                {
                    DragObject(simulatedMouseButton.delta);
                }
            }
        }

        if (unpressed)
        {
            if (simulatedMouseButton.pressed)
            {
                DragEnd(false);
            }
            simulatedMouseButton.dragStarted = false;
            simulatedMouseButton.pressed = false;
        }
    }

    /// <summary>
    /// two finger touch rotation and zooming
    /// </summary>
    void DualTouch()
    {
        // Needs both fingers tracked and each moving more than 0.5 px this frame.
        if (!isCanTouchVerif())
            return;

        float twistAngle;
        Vector3 angularValue;

        // Previous positions are current positions minus this frame's delta, so v2 is the
        // finger-to-finger vector one frame ago and v1 the current one.
        Vector2 lastTouch0 = touches[Input.touches[0].fingerId].pos - touches[Input.touches[0].fingerId].delta;
        Vector2 lastTouch1 = touches[Input.touches[1].fingerId].pos - touches[Input.touches[1].fingerId].delta;

        Vector2 v1 = touches[Input.touches[0].fingerId].pos - touches[Input.touches[1].fingerId].pos;
        Vector2 v2 = lastTouch0 - lastTouch1;

        Vector2 n1 = v1.normalized;
        Vector2 n2 = v2.normalized;

        // Signed angle in degrees from the old vector to the new one, from atan2 of their cross
        // and dot products.
        twistAngle = Mathf.Atan2(n2.x * n1.y - n2.y * n1.x, Vector2.Dot(n2, n1)) * Mathf.Rad2Deg;

        // A twist is a turn of more than 1 degree with the finger gap changing by less than 20 px
        // and fingers moving in opposite directions, and it is skipped while LateDragSpring is
        // active.
        if (Mathf.Abs(twistAngle) > 1f && Mathf.Abs(v2.magnitude - v1.magnitude) < 20f && isCanTouch())
        {
            if (LateDragSpring == null || (LateDragSpring != null && !LateDragSpring.enabled))
            {
                zoomVelocity = Vector3.zero;
                if (!DragWheel)
                {
                    DragWheel = true;
                }
                // Rotation size comes from finger speed, with the twist giving only the sign:
                // deltas of 10 and 10 px give 3, times 200 times 0.02, so 12 degrees.
                float vDelta = (touches[Input.touches[0].fingerId].delta.magnitude + touches[Input.touches[1].fingerId].delta.magnitude) * 0.15f * (twistAngle > 0 ? 1 : -1);
                angularValue = Vector3.up * vDelta * xSpeed * 0.02f;
                angularVelocity = Vector3.Lerp(angularVelocity, angularVelocity + angularValue * (0.01f * angularMomentumAmount), 0.67f);

                RotateFromAngularVelocity(angularValue);
                // Returning here keeps a twist frame from also zooming.
                return;
            }
        }

        // Pinch zoom runs only with opposite finger motion and no rotation momentum left;
        // spreading the fingers by 100 px gives 0.1 before scrollWheelFactor.
        if (isCanTouch() && Mathf.Abs(angularVelocity.x) <= 0.01f && Mathf.Abs(angularVelocity.y) <= 0.01f && Mathf.Abs(angularVelocity.z) <= 0.01f)
        {
            if (!DragWheel)
            {
                DragWheel = true;
            }
            float delta = (v1.magnitude - v2.magnitude) * 0.001f;

            AdjustZoomCameraSpeed(delta);
        }
    }

    bool isCanTouch()
    {
        // True when the two delta directions have a dot product below -0.7, more than about 134
        // degrees apart.
        return (Vector2.Dot(touches[Input.touches[0].fingerId].delta.normalized, touches[Input.touches[1].fingerId].delta.normalized) < -0.7f);
    }

    bool isCanTouchVerif()
    {
        return (touches.ContainsKey(Input.touches[0].fingerId) && touches[Input.touches[0].fingerId].delta.magnitude > 0.5f
            && touches.ContainsKey(Input.touches[1].fingerId) && touches[Input.touches[1].fingerId].delta.magnitude > 0.5f);
    }

    /// <summary>
    /// Drops rotation momentum, and also drops zoom momentum when the input reverses direction or
    /// pushes further outside the inner range (zoomDistance below 0 with positive input, above 1
    /// with negative). A wheel value of 0.1 with factor 0.02 adds 0.002 along forward.
    /// </summary>
    void AdjustZoomCameraSpeed(float v)
    {
        angularVelocity = Vector3.zero;
        if (Mathf.Sign(_speedAdjusmentZoomCtl) != Mathf.Sign(v) || (zoomDistance < 0 && v > 0) || (zoomDistance > 1 && v < 0))
        {
            targetSpring.enabled = false;
            zoomVelocity = Vector3.zero;
        }
        _speedAdjusmentZoomCtl = v;
        zoomVelocity += t.forward * v * scrollWheelFactor;
    }

    /// <summary>
    /// Only one follow runs at a time. origHeight keeps the distance for the unfollow call, the
    /// target tweens onto the object with followAction on finish, or the action runs now if already
    /// there, and the distance tweens to followDistance only outside the threshold band.
    /// </summary>
    public void RegisterFollowCamera(GameObject go, EventDelegate.Callback followAction)
    {
        if (!isCameraFollowing)
        {
            isCameraFollowing = true;
            followGameObject = go;

            origHeight = distanceChanged;
            if(followGameObject.transform.position != target.position)
            {
                followTween = TweenPosition.Begin(target.gameObject, GetAnimationDuration(CameraFollow.IdFollowing), followGameObject.transform.position);
                followTween.method = followTweenInMethod;
                EventDelegate.Add(followTween.onFinished, followAction, true);
            }
            else
            {
                if (followAction != null)
                {
                    followAction.Invoke();
                }
            }
            if (distanceChanged <= followDistance - followDistanceThresholdBottom || distanceChanged >= followDistance + followDistanceThresholdUp)
            {
                TweenFloat tweenFloat = TweenFloat.Begin(gameObject, GetAnimationDuration(CameraFollow.IdFollowing), distanceChanged, followDistance, FollowToHeight);
                tweenFloat.method = followTweenInMethod;
            }
        }
        else
        {
            DebugUtils.LogError("Camera is already following an object.");
        }
    }

    /// <summary>
    /// Moves the camera to the requested distance just long enough to measure the bounds overshoot,
    /// restores it, and tweens the target by that correction over 0.3 seconds; the size is returned
    /// unchanged.
    /// </summary>
    private float zoomOut(float sizeNeeded)
    {
        Vector3 bakPosition = t.position;
        t.position = target.position + t.rotation * -Vector3.forward * sizeNeeded;

        Vector3 camDelta = SetConstrainedTargetPosition(false, innerBounds);

        t.position = bakPosition;

        TweenPosition.Begin(target.gameObject, 0.3f, GetTargetPosition() - camDelta);
        return sizeNeeded;
    }

    public void RegisterUnfollowCamera(EventDelegate.Callback followAction)
    {
        // Clearing the flag first stops LateUpdate tracking and lets Update handle input again.
        followGameObject = null;
        isCameraFollowing = false;

        if (distanceChanged != origHeight)
        {
            // The same band test RegisterFollowCamera used, applied to the saved distance, so the
            // distance is tweened back only when it was tweened in.
            if (origHeight >= followDistance + followDistanceThresholdUp || origHeight <= followDistance - followDistanceThresholdBottom)
            {
                origHeight = zoomOut(origHeight);
                TweenFloat tweenFloat = TweenFloat.Begin(this.gameObject, GetAnimationDuration(CameraFollow.IdFollowing), distanceChanged, origHeight, FollowToHeight);
                tweenFloat.method = followTweenOutMethod;
                // followAction waits for the zoom-out tween only during a killing-blow animation;
                // otherwise it runs immediately.
                if (CameraFollow.CurrentKillingBlowAnimation())
                {
                    EventDelegate.Add(tweenFloat.onFinished, followAction, true);
                }
                else if (followAction != null)
                {
                    followAction.Invoke();
                }
            }
            else
            {
                if (followAction != null)
                {
                    followAction.Invoke();
                }
            }
        }
        else
        {
            if (followAction != null)
            {
                followAction.Invoke();
            }
        }
    }

    /// <summary>
    /// Same flow as RegisterFollowCamera toward a fixed point; with followGameObject null,
    /// LateUpdate does not move the target afterwards.
    /// </summary>
    public void FixeCameraHeight(Vector3 position, EventDelegate.Callback followAction)
    {
        if (!isCameraFollowing)
        {
            isCameraFollowing = true;
            followGameObject = null;

            origHeight = distanceChanged;
            if (position != target.position)
            {
                followTween = TweenPosition.Begin(target.gameObject, GetAnimationDuration(CameraFollow.IdFollowing), position);
                followTween.method = followTweenInMethod;
                EventDelegate.Add(followTween.onFinished, followAction, true);
            }
            else
            {
                if (followAction != null)
                {
                    followAction.Invoke();
                }
            }

            if (distanceChanged <= followDistance - followDistanceThresholdBottom || distanceChanged >= followDistance + followDistanceThresholdUp)
            {
                TweenFloat tweenFloat = TweenFloat.Begin(gameObject, GetAnimationDuration(CameraFollow.IdFollowing), distanceChanged, followDistance, FollowToHeight);
                tweenFloat.method = followTweenInMethod;
            }
        }
        else
        {
            DebugUtils.LogError("Camera is already following an object.");
        }
    }

    public void UnfixeCameraHeight(EventDelegate.Callback followAction)
    {
        RegisterUnfollowCamera(followAction);
    }

    /// <summary>
    /// Tween callback: sets the camera at the new distance along its current rotation and stores it
    /// so ApplyDrag and UpdateLerp use the same value.
    /// </summary>
    void FollowToHeight(float newheight)
    {
        t.position = target.position + t.rotation * -Vector3.forward * newheight;
        distanceChanged = newheight;
    }

    /// <summary>
    /// Runs every frame while input is disabled: springs stop, touches are forgotten, the previous
    /// pointer position is resynced so the next enabled frame has no jump, and all momentum is
    /// cleared.
    /// </summary>
    public void ResetInput()
    {
        if (LateDragSpring != null)
        {
            LateDragSpring.enabled = false;
        }
        targetSpring.enabled = false;
        MouseOrForce = Vector2.zero;
        touches.Clear();
        dragType = -1;
        simulatedMouseButton = null;
        GetMouseTouch[0].pos.x = Input.mousePosition.x;
        GetMouseTouch[0].pos.y = Input.mousePosition.y;
        GetMouseTouch[0].pressed = false;
        MouseOrForce = GetMouseTouch[0].pos;
        velocity = Vector3.zero;
        angularVelocity = Vector3.zero;
        zoomVelocity = Vector3.zero;
    }

    #region Store Camera
    /// <summary>
    /// Each game action saves a camera snapshot through a command that GameController runs. The
    /// command fills itself in through Goto and is restored through Back.
    /// </summary>
    private void storeCamera(GameAction action)
    {
        StoreCameraStateCommand cmd = new StoreCameraStateCommand();
        GameController.Instance.ExecuteCommand(cmd);
    }

    public void Goto(StoreCameraStateCommand cmd)
    {
        // The next LateUpdate recomputes distance and pitch from these positions through
        // UpdateLerp.
        cmd.cameraPosition = t.position;
        cmd.cameraRotation = t.rotation;
        cmd.targetPosition = target.position;
    }

    public void Back(StoreCameraStateCommand cmd)
    {
        // Springs are stopped first so they cannot pull away from the restored state, and follow
        // mode ends without tweens or callbacks.
        if (targetSpring != null)
        {
            targetSpring.enabled = false;
        }

        if (LateDragSpring != null)
        {
            LateDragSpring.enabled = false;
        }

        t.position = cmd.cameraPosition;
        t.rotation = cmd.cameraRotation;
        target.position = cmd.targetPosition;


        isCameraFollowing = false;
        followGameObject = null;
    }
    #endregion
    /// <summary>
    /// Linear search that returns the first entry whose name matches.
    /// </summary>
    private float GetAnimationDuration(string firstChar)
    {
        if (followZoomTimes == null)
        {
            return followZoomTime;
        }
        foreach (FollowZoomTime fol in followZoomTimes)
        {
            if(fol.name == firstChar)
            {
                return fol.time;
            }
        }
        return followZoomTime;
    }

    /// <summary>
    /// Reports only this controller's flag; Update also stops input while
    /// CameraFollow.IsCameraFollow is set.
    /// </summary>
    public bool IsCameraFollowing()
    {
        return isCameraFollowing;
    }
}
