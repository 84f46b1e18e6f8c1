using UnityEngine;

/// <summary>
/// Helper class used together with UIPanel to change its clipping settings based on the window's size.
/// </summary>

public class UIPanelStretch : MonoBehaviour
{
    public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
	}

	public Camera uiCamera;
	public UIWidget widgetContainer;
	public UIPanel panelContainer;
	public Style style = Style.None;

	UIPanel mPanel;
	public Vector2 relativeSize = Vector2.one;

	/// <summary>
	/// Cache the UIPanel.
	/// </summary>

	void Awake() { mPanel = GetComponent<UIPanel>(); }

	/// <summary>
	/// Find the camera on start if none was assigned.
	/// </summary>

	void Start()
	{
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	/// <summary>
	/// Adjust the clipping rectangle every update.
	/// </summary>

	void Update ()
	{
		if (mPanel == null) return;

		if (style != Style.None)
		{
			Vector2 size = Vector2.zero;

			// panelContainer takes priority over the camera; with no usable source the clip is
			// left unchanged.
			if (panelContainer != null)
			{
				size = panelContainer.GetViewSize();
			}
			else if (widgetContainer != null)
			{
			}
			else if (uiCamera != null && uiCamera.isOrthoGraphic)
			{
				// This will work with NGUI's UI system
				size = screenSize * uiCamera.orthographicSize;
			}
			else return;

			float x = size.x;
			float y = size.y;

			// Only the width (z) and height (w) are rewritten, so the clip centre and any axis the
			// style does not stretch keep their current values.
			Vector4 clip = mPanel.clipRange;

			// Both axes follow the height here, so relativeSize sets the aspect; for example (1.5,
			// 1) at height 720 gives a 1080 by 720 clip.
			if (style == Style.BasedOnHeight)
			{
				clip.z = relativeSize.x * y;
				clip.w = relativeSize.y * y;
			}
			else
			{
				if (style == Style.Both || style == Style.Horizontal)
					clip.z = relativeSize.x * x;

				if (style == Style.Both || style == Style.Vertical)
					clip.w = relativeSize.y * y;
			}

			mPanel.clipRange = clip;
		}
	}

	/// <summary>
	/// Calculate the size of the screen, in world coordinates if possible.
	/// </summary>

	Vector2 screenSize
	{
		get
		{
			UIRoot rt = mPanel.root;
			Vector2 size = new Vector2(Screen.width, Screen.height);
			// Without a UIRoot the raw pixel size is used.
			if (rt != null) size *= rt.GetPixelSizeAdjustment(Screen.height);
			return size;
		}
	}
}
