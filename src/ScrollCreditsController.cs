/*
 * Scrolls an NGUI scroll view upward at a steady speed in an endless loop. Update raises the
 * view's transform and lowers the panel's clip offset by the same amount, so the content moves
 * while the clipping window stays in place on screen. A press pauses this until release.
 * LateUpdate wraps the position between bounds that are set in Start from the content height and
 * clip height, and it recomputes the lower bound whenever the content height changes.
 */
using UnityEngine;

public class ScrollCreditsController : MonoBehaviour {

	float _lowerBoundScroll = 1000;
	float _upperBoundScroll = -400;
	float _resetOffset = 100;

	UIPanel cachedPanel;
	bool blockScroll;
	Transform cachedTransform;
	public float speed;
	public UIScrollView scrollView;

	// Use this for initialization
	void Start () {

		if(scrollView != null){
			cachedPanel = scrollView.panel;
			cachedTransform = scrollView.transform;
		}

		_resetOffset = NGUIMath.CalculateAbsoluteWidgetBounds(cachedTransform).size.y;
		// Example: a clip height of 600 and content 1000 tall give a lower bound of 1300 and an
		// upper bound of -300.
		_lowerBoundScroll = cachedTransform.GetComponent<UIPanel>().clipRange.w/2 + _resetOffset;
		_upperBoundScroll = -cachedTransform.GetComponent<UIPanel>().clipRange.w/2;
	}
	
	void Update () {
		if(scrollView!= null){
			if (!blockScroll) {
				cachedTransform.localPosition += new Vector3(0f, speed * Time.deltaTime, 0f);
				Vector2 tempPos = cachedPanel.clipOffset;
				tempPos.y -= speed * Time.deltaTime;
				cachedPanel.clipOffset = tempPos;
			}
		}
	}

	void OnPress(bool isPress) {
			blockScroll = isPress;
	}

	void LateUpdate () {
		if(scrollView == null){
			return;
		}
		if(_resetOffset != NGUIMath.CalculateAbsoluteWidgetBounds(cachedTransform).size.y){
			_resetOffset = NGUIMath.CalculateAbsoluteWidgetBounds(cachedTransform).size.y;
			_lowerBoundScroll = cachedTransform.GetComponent<UIPanel>().clipRange.w/2 + _resetOffset;
		}
		if (cachedTransform.localPosition.y > _lowerBoundScroll){
			cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, _upperBoundScroll, cachedTransform.localPosition.z);
			// The clip offset is set to the negated position so the clipping window lines up with
			// the screen again after the jump.
			cachedPanel.clipOffset = -cachedTransform.localPosition;
		} else if (cachedTransform.localPosition.y < _upperBoundScroll){
			cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, _lowerBoundScroll-2, cachedTransform.localPosition.z);
			cachedPanel.clipOffset = -cachedTransform.localPosition;
		}
	}
}
