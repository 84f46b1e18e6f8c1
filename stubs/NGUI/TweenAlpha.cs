// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached = false;
	float mAlpha = 1f;

	UIRect cachedRect
	{
		get
		{
			if (!mCached)
			{
				mCached = true;
				mRect = GetComponent<UIRect>();
				if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			}
			return mRect;
		}
	}

	/// <summary>The alpha tweened: the widget's or panel's, or the tween's own when the object has neither.</summary>
	public float alpha
	{
		get { return cachedRect != null ? cachedRect.alpha : mAlpha; }
		set
		{
			if (cachedRect != null) cachedRect.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	/// <summary>Fades the object from its current alpha to the given one over duration (at once when duration is 0).</summary>
	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
