/*
 * Slides a popup panel in from the left or right screen edge and back out, driving an NGUI
 * TweenPosition on slidePanel. ShowPanel and SM_HidePopup both set _opening and start a 0.1-second
 * tween whose one-shot onFinished callback (SM_ShowPopupFinish or SM_HidePopupFinish) clears it,
 * so a show or hide requested while a tween runs is ignored. Setting onShow or onHide starts the
 * matching slide before the callback is stored, and a finished hide asks PopupStack to close the
 * popup. _opened records whether the panel rests in view, and ShiftPosition uses it to re-place
 * the panel on ShiftPopupsPosition events.
 */
using Audio;
using UnityEngine;

public class SlidingPopupForStack : Popup
{
    public enum Side
    {
        Left,
        Right
    }

    public float width = 400f;
    public GameObject slidePanel;
    public Side side;

    /// <summary>
    /// True from the start of a show or hide until its tween finishes; it is what blocks
    /// overlapping transitions.
    /// </summary>
    private bool _opening = false;
    private bool _opened = false;

    public Callback Opening;
    public Callback Opened;
    public Callback Closing;
    public Callback Closed;

    public void OnEnable()
    {
        EventBus.AddListener(EventId.ShiftPopupsPosition, new Callback(ShiftPosition));
        _opening = false;
        // Every enable starts the panel off screen, and cancel routes to the animated hide.
        slidePanel.transform.localPosition = GetHiddenPosition();
        onCancel = SM_HidePopup;
    }

    public void OnDisable()
    {
        EventBus.RemoveListener(EventId.ShiftPopupsPosition, new Callback(ShiftPosition));
        _opened = false;
    }

    /// <summary>
    /// Returns the world point at the vertical middle of the chosen screen edge, found with the
    /// camera that renders slidePanel's layer; callers assign it as a local position.
    /// </summary>
    public Vector3 GetHiddenPosition()
    {
        var tmp = NGUITools.FindCameraForLayer(slidePanel.layer);
        var newPosition = Vector3.zero;
		
		switch (side) 
		{
			case Side.Left:
			{
				var screenPos = new Vector3(0, tmp.pixelHeight * 0.5f, 0);
				newPosition = tmp.ScreenToWorldPoint(screenPos);
				break;
			}
			case Side.Right:
			{
				var screenPos = new Vector3(tmp.pixelWidth, tmp.pixelHeight * 0.5f, 0);
				newPosition = tmp.ScreenToWorldPoint(screenPos);
				break;
			}
		}
		
		return newPosition;
	}

	public void ShowPanel()
	{
		if (this._opening) {
			return;
		}
		SoundManager.Instance.TryPlay(SoundList.PopupOpen);
		this._opening = true;
		if (Opening != null)
        {
			Opening();
		}
		init();
		
		this.slidePanel.transform.localPosition = GetHiddenPosition();
		// The shown position lies width units inward from the hidden one: +width for Left, -width
		// for Right. With width 400 and Side.Right, the panel ends 400 units left of the right
		// edge.
		int sideVal = 1;
		if (this.side == Side.Right) {
			sideVal = -1;
		}
		
		var tween = slidePanel.GetComponent<TweenPosition>();
		if (tween== null) {
			slidePanel.AddComponent<TweenPosition>();
			tween = slidePanel.GetComponent<TweenPosition>();
		}
		if (tween != null) {
			tween.from=slidePanel.transform.localPosition;
			tween.to=slidePanel.transform.localPosition+new Vector3(width*sideVal,0,0);
			tween.duration=0.1f;
			tween.method=UITweener.Method.EaseOut;
			// The final true makes the finish callback fire once, so repeated shows do not pile up
			// handlers.
			EventDelegate.Add(tween.onFinished, SM_ShowPopupFinish, true);
			tween.ResetToBeginning();
			tween.enabled=true;
		}
	}

	public void SM_HidePopup()
    {
		if (this._opening)
        {
			return;
		}
		SoundManager.Instance.TryPlay(SoundList.PupupClose);
		this._opening = true;
		// Cleared at the start rather than on finish, so a ShiftPosition during the slide-out
		// places the panel at the hidden spot.
		this._opened = false;
		if (this.Closing != null)
        {
			this.Closing();
		}
		
		var tween = this.slidePanel.GetComponent<TweenPosition>();
		if (tween == null) {
			slidePanel.AddComponent<TweenPosition>();
			tween = this.slidePanel.GetComponent<TweenPosition>();
		}
		if (tween != null)
        {
			tween.from = slidePanel.transform.localPosition;
			tween.to = this.GetHiddenPosition();
			tween.method = UITweener.Method.EaseOut;
			tween.duration=0.1f;
			EventDelegate.Add(tween.onFinished, SM_HidePopupFinish, true);
			tween.ResetToBeginning();
			tween.enabled=true;
		}
	}

    void SM_HidePopupFinish()
    {
        _opening = false;
        if (Closed != null)
        {
            Closed();
        }
        PopupStack.Instance.ClosePopUp();
    }

    void init()
	{
		
	}

	void SM_ShowPopupFinish()
	{
		_opening = false;
		_opened = true;
		if (this.Opened != null) {
			this.Opened();
		}
	}

    void ShiftPosition()
    {
        if (!_opened)
        {
            slidePanel.transform.localPosition = GetHiddenPosition();
        }
        else if (_opened)
        {
            var sideVal = 1;
            if (side == Side.Right)
            {
                sideVal = -1;
            }
            // Uses the same inward offset as ShowPanel, so an open panel keeps its place relative
            // to the edge after a shift.
            slidePanel.transform.localPosition = GetHiddenPosition() + new Vector3(sideVal*width, 0, 0);
        }
    }

    public override Callback onShow
    {
        set
        {
            // The slide starts before the base setter stores the new callback.
            ShowPanel();
            base.onShow = value;
        }
        get
        {
            return (base.onShow);
        }
    }

    public override Callback onHide
    {
        set
        {
            SM_HidePopup();
            base.onHide = value;
        }
        get
        {
            return (base.onHide);
        }
    }
}
