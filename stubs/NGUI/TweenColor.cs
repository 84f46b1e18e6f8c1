// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached = false;
	Color mColor = Color.white;

	UIWidget cachedWidget
	{
		get
		{
			if (!mCached)
			{
				mCached = true;
				mWidget = GetComponent<UIWidget>();
			}
			return mWidget;
		}
	}

	/// <summary>The colour tweened: the widget's, or the tween's own when the object has none.</summary>
	Color color
	{
		get { return cachedWidget != null ? cachedWidget.color : mColor; }
		set
		{
			if (cachedWidget != null) cachedWidget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	/// <summary>Blends the object from its current colour to the given one over duration (at once when duration is 0).</summary>
	static public TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
