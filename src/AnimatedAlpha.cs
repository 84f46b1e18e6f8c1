/*
 * Copies the alpha field each frame onto any UIWidget or UIPanel on the same object, so animating
 * the field fades them.
 */
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;
	
	private UIWidget mWidget;
	
	private UIPanel mPanel;
	
	
	private void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		Update();
	}
	
	private void Update()
	{
		if (mWidget != null)
		{
			mWidget.alpha = alpha;
		}
		if (mPanel != null)
		{
			mPanel.alpha = alpha;
		}
	}
}
