/*
 * Keeps one persistent GlobalController together with a stack of views, whose top names the
 * current view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalController : MonoBehaviour
{	
	/// <summary>
	/// The static initializer creates the instance on the first access to the class, and Awake then
	/// keeps it alive across scene loads.
	/// </summary>
	static GlobalController mInstance = new GameObject("GlobalController").AddComponent<GlobalController>();
	
	public static GlobalController Instance{
		get {
			return mInstance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public Stack<View> viewPath= new Stack<View>();	
	
	void TestViewInfo(string strObj)
	{
		AndroidHelper.ReportViewObject("test_view_info",strObj);
	}
	
	public string GetCurrentView()
	{
		// Returns "Undefined" when the stack is empty or its top entry is null.
		if(viewPath !=null && viewPath.Count > 0 && viewPath.Peek() != null){
			return viewPath.Peek().type.ToString();
		}
						
		return "Undefined";
	}
	
	public Vector3 modalPopupSize = new Vector3(584f,450f);
}
