/*
 * Slides a panel in from the left, right or top edge of the UI and back out, using 0.1 s position
 * tweens. Awake adds a UIAnchor for the chosen side. OpenPopup disables that anchor and tweens the
 * panel from the edge position that GetGone computes, moving it inward by width. SM_HidePopup
 * tweens the panel back to the edge, and the anchor is re-enabled once the hide finishes. A static
 * flag reports whether any popup is open, and each WINDOW_OPENING message snaps the panel to its
 * open or closed spot.
 */
using UnityEngine;

public class SlidingPopup : MonoBehaviour
{
    //Public
    public GameObject slidePanel;
    public GameObject colliderObject;
    public float width = 400;    
    public Side side;
    /// <summary>
    /// True from the start of an open or hide until its tween finishes. OpenPopup and SM_HidePopup
    /// return early while it is set.
    /// </summary>
    bool isActive;
    public float offsetX;
    public float offsetY;
    public bool forceDepth;
    public float zdepth;
    /// <summary>
    /// Shared by every instance. OpenPopup sets it; HideComplete, ShowBackImmediately and disabling
    /// an open popup clear it.
    /// </summary>
    static bool _opened = false;
    /// <summary>
    /// Opening and Closing fire as a slide starts and Opened fires when the open tween ends. Closed
    /// fires from _OnResetIncidator, which also runs on every enable.
    /// </summary>
    public Callback Opening;
    public Callback Opened;
    public Callback Closing;
    public Callback Closed;
    public bool isOpened;
    private Vector2 uiScreenSize = Vector2.zero;
    UIAnchor anchor;
    UIPanel uiPanel;
    public enum Side
    {
        Left = 0,
        Right = 1,
        Top = 2,
    }

    public static bool IsAnyPopupOpened { get { return _opened; } }
    
    void Awake()
    {
        // With runOnlyOnce off the anchor keeps placing the panel. OpenPopup disables it so the
        // tween controls the position, and HideComplete or ShowBackImmediately hand control back.
        anchor = slidePanel.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        
        if (side == Side.Left) {
            anchor.side = UIAnchor.Side.Left;
        }
        else if (side == Side.Right) {
            anchor.side = UIAnchor.Side.Right;
        }
        else if (side == Side.Top) {
            anchor.side = UIAnchor.Side.Top;
        }

        uiPanel = gameObject.GetComponent<UIPanel>();
    }
    
    public void OnEnable()
    {
        Res.Add(Res.WINDOW_OPENING, OnWindowOpening);
        _OnResetIncidator();
        // Each enable starts out closed: Closed fires, the collider is hidden and the panel is
        // placed at its edge.
        slidePanel.transform.position = GetGone();
    }
    
    public void OnDisable()
    {
        Res.Remove(Res.WINDOW_OPENING, OnWindowOpening);
        // isOpened only turns true when the open tween ends, so disabling during an open slide
        // leaves _opened set.
        if(isOpened)
        {
			_opened = false;
        }
        
        isOpened = false;
    }
    
    private void WindowOpeningDisableHandler()
    {
        if(isOpened)
        {
            SM_HidePopup();
        }
    }
    
    /// <summary>
    /// Half the UI size, scaled by the camera's orthographic size, plus the offsets, with z always
    /// 0. Example: a UI size of 1024x768 at orthographic size 1 on Left gives (-512 + offsetX,
    /// offsetY, 0). Top uses a fixed 83 in place of offsetX.
    /// </summary>
    public Vector3 GetGone()
    {
        Camera cam = NGUITools.FindCameraForLayer(slidePanel.layer);
        uiScreenSize = uiPanelSize() * cam.orthographicSize;
        Vector3 anchor = Vector3.zero;
        
        float f = 0;
        
        if (side == Side.Left) {
            anchor = new Vector3(-uiScreenSize.x * 0.5f + offsetX, offsetY, f);
        }
        else if (side == Side.Right) {
            anchor = new Vector3(uiScreenSize.x * 0.5f + offsetX, offsetY, f);
        }
        else if (side == Side.Top) {
            anchor = new Vector3(uiScreenSize.x * 0.5f - 83, uiScreenSize.y * 0.5f + offsetY, f);
        }
        
        return anchor;
    }

    public void OpenPopup()
    {
        if(isActive)
            return;
        
        ((Behaviour)anchor).enabled = false;
        isActive = true;
        
        if(Opening!=null)
        {
            Opening();
        }
        
        _opened = true;
        
        _OnEnableIncidator();
        slidePanel.transform.position = GetGone();
        
        // Left moves by +width on x, Right by -width on x, and Top by -width on y. Example: with
        // width 400 on Right, the panel goes from x to x - 400.
        int sideMod = 1;
        int upsideDownMod = 0;
        if (side == Side.Right) {
            sideMod = -1;
        }
        if (side == Side.Top) {
            sideMod = 0;
            upsideDownMod = -1;
        }
        if(uiPanel != null)
        {
        uiPanel.Refresh();
        }
        TweenPosition panelTween = slidePanel.GetComponent<TweenPosition>();
        if (panelTween == null) {
            slidePanel.AddComponent<TweenPosition>();
            panelTween = slidePanel.GetComponent<TweenPosition>();
        }
        if (panelTween != null) {
            panelTween.from = slidePanel.transform.position;
            panelTween.to = slidePanel.transform.position + new Vector3(width * sideMod, width * upsideDownMod, 0);            
            panelTween.duration = 0.1f;
            panelTween.method = UITweener.Method.EaseOut;
            // Registered as one-shot, so repeated opens do not stack OpenComplete handlers.
            EventDelegate.Add(panelTween.onFinished, OpenComplete, true);
            // Resetting and then enabling replays the tween from the new from value, even when the
            // component has already run.
            panelTween.ResetToBeginning();
            ((Behaviour)panelTween).enabled = true;
        }
        
        // let's refresh the panel
        this.gameObject.GetComponent<UIPanel>().Refresh();
    }
    
    public void SM_HidePopup()
    {
        if(isActive)
            return;
		
		Audio.SoundManager.Instance.TryPlay(SoundNameConstants.CLOSE_POPUP);
        
        isActive = true;
        // isOpened drops at once, while the shared flag stays set until HideComplete.
        isOpened = false;
        if(Closing!=null)
        {
            Closing();
        }
        colliderObject.SetActive(false);
        TweenPosition panelTween = slidePanel.GetComponent<TweenPosition>();
        if (panelTween == null) {
            slidePanel.AddComponent<TweenPosition>();
            panelTween = slidePanel.GetComponent<TweenPosition>();
        }
        if (panelTween != null) {
            panelTween.from = slidePanel.transform.position;
            // The edge position is computed again here, so it follows the current screen size.
            panelTween.to = GetGone();
            panelTween.method = UITweener.Method.EaseOut;
            panelTween.duration = 0.1f;
            EventDelegate.Add(panelTween.onFinished, HideComplete, true);
            panelTween.ResetToBeginning();
            ((Behaviour)panelTween).enabled = true;
        }
    }
    
    /// <summary>
    /// Puts the panel back at its closed edge at once, with no slide and no sound, as if a hide
    /// had just ended.
    /// </summary>
    public void ShowBackImmediately()
    {
        TweenPosition panelTween = slidePanel.GetComponent<TweenPosition>();
        if (panelTween != null) {
            ((Behaviour)panelTween).enabled = false;
        }
        slidePanel.transform.position = GetGone();
        // The shared flag belongs to the popup that is open, so only an open one clears it.
        if (isOpened) {
            _opened = false;
        }
        isOpened = false;
        _OnResetIncidator();
        ((Behaviour)anchor).enabled = true;
    }

    /// <summary>
    /// Finishes a hide: it clears the shared flag, resets the collider, isActive and Closed through
    /// _OnResetIncidator, and gives position back to the anchor.
    /// </summary>
    void HideComplete()
    {
        _opened = false;
        _OnResetIncidator();
        ((Behaviour)anchor).enabled = true;
    }
    
    public void _OnResetIncidator()
    {
        colliderObject.SetActive(false);
        isActive = false;
        if(Closed!=null)
        {
            Closed();
        }

    }
    
    private void _OnEnableIncidator()
    {
        colliderObject.SetActive(true);
    }
    
    /// <summary>
    /// Runs when the open tween ends. This is the only place isOpened becomes true, and
    /// OnWindowOpening, OnDisable and ShowBackImmediately depend on it.
    /// </summary>
    private void OpenComplete()
    {
        isActive = false;
        isOpened = true;
        this.gameObject.GetComponent<UIPanel>().Refresh();
        if(Opened!=null)
        {
            Opened();
        }
    }
    
    /// <summary>
    /// Snaps instead of tweening: a closed panel goes to its edge position, and an open one goes to
    /// that position shifted inward by width, as in OpenPopup.
    /// </summary>
    private void OnWindowOpening()
    {
        if(!isOpened)
		{
            slidePanel.transform.position = GetGone();
        }
        else if (isOpened)
        {
            int side2 = 1, side3 = 0;
            if (side == Side.Right) {
                side2 = -1;
            }
            if (side == Side.Top) {
                side2 = 0;
                // Top moves by -width on y, as in OpenPopup.
                side3 = -1;
            }
            slidePanel.transform.position = GetGone() + new Vector3(side2 * width, side3 * width, 0);
        }
    }
    
    void Update()
    {
    }
    
    
    /// <summary>
    /// Screen pixels scaled by the UIRoot's pixel size adjustment, or raw pixels when no root is
    /// found. Example: 1024x768 with an adjustment of 0.5 gives 512x384.
    /// </summary>
    private Vector2 uiPanelSize()
    {
        UIRoot uiroot = UIPanel.Find(this.transform).root;
        
        Vector2 size = new Vector2(Screen.width, Screen.height);
        
        if(uiroot != null)
            size *= uiroot.GetPixelSizeAdjustment(Screen.height);
        
        return size;
    }
}
