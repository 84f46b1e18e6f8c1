using UnityEngine;


public class Popup : MonoBehaviour {
	
	public int depthCounter;
	
	public bool isBubbling = true;
	
	public bool useSimpleShader = true;
	
	public bool freeToClose;
	public bool stopBubble;
	public Callback onCancel;
	public Callback onTimeOut;
	public virtual Callback onChoice1 { get; set; }
	public virtual Callback onChoice2 { get; set; }
	public virtual Callback onShow { get; set; }
	public virtual Callback onHide { get; set; }
	
	/// <summary>
	/// A set onCancel replaces the default pop, so that handler must close the popup itself.
	/// </summary>
	public void SM_ClosePopup()
	{
		if(onCancel != null)
		{
			onCancel();
		}
		else
		{
    	 	PopupStack.Instance.ClosePopUp();
		}
	}
	
	/// <summary>Takes this popup off the stack, wherever it stands in it (AcceptOrDeclinePrefabController's answers).</summary>
	void RemoveWindow()
	{
		PopupStack.Instance.RemovePopup(gameObject);
	}
	
	private void SM_Choice1()
	{
		if(onChoice1 != null)
		{
			onChoice1();
		}
	}
	
	public void SM_Choice2(){
		if (onChoice2 != null) {
			onChoice2();
		}
	}
	
	public void MC_OnShow(){
		if (onShow != null){
			onShow();			
		}
	}
	
	public void MC_OnHide(){
		if (onHide != null){
			onHide();			
		}
	}

	/// <summary>
	/// Keeps the popup drawn in the popup band of depths, the one PopupStack gives stacked popups
	/// (from 2000, 10 per popup): a popup with no panel gets one there, and panels below its place
	/// in the band are raised into it.
	/// </summary>
	protected void EnsureSortingLayer()
	{
		int bandDepth = 2000 + depthCounter * 10;
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		if (panels.Length == 0)
		{
			gameObject.AddComponent<UIPanel>().depth = bandDepth;
			return;
		}
		foreach (UIPanel panel in panels)
		{
			if (panel.depth < bandDepth)
			{
				panel.depth = bandDepth + panel.depth;
			}
		}
	}
}
