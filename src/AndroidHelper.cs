using UnityEngine;

/// <summary>
/// Reports to the Android side of the app (its test and analytics hooks). A desktop build has no
/// Android side, so a report is only logged there.
/// </summary>
public static class AndroidHelper
{
	public static void ReportViewObject(string key, string value)
	{
		Debug.Log(key + ": " + value);
	}
}
