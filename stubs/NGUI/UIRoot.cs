// Stand-in for NGUI's UIRoot: the top of a UI hierarchy, which scales the UI to the screen's height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>How many UI units one screen pixel is worth at the given screen height.</summary>
	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle == Scaling.FixedSize) return (float)manualHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}
}
