// Stand-in for NGUI's UIProgressBar: keeps a value from 0 to 1 and the foreground widget that shows it.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	/// <summary>The widget that shows how far the bar is filled.</summary>
	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { mFG = value; }
	}

	/// <summary>The bar's value, 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	/// <summary>The alpha of the bar's widgets.</summary>
	public float alpha
	{
		get
		{
			UIWidget w = mFG != null ? mFG : GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 1f;
		}
		set
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < widgets.Length; ++i) widgets[i].alpha = value;
			if (mFG != null) mFG.alpha = value;
		}
	}
}
