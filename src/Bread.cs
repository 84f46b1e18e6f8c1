/*
 * On an Android device, joins a fixed string array and shows the result as a long Android toast on
 * the activity's UI thread. Start gets the current activity and its application context through
 * the Java bridge, then passes the joined string to checkActivity. The static Toast method and
 * OnEnable keep one enabled instance, which Instance returns.
 */
using UnityEngine;
using System;

public class Bread : MonoBehaviour
{
	string[] s = { "KEY", "_", "PLACEHOLDER" };
	
	AndroidJavaObject currentActivity;
	AndroidJavaClass UnityPlayer;
	AndroidJavaObject context;

	public void Start()
	{
		
		UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		
		checkActivity(Join());
	}

	public static Bread Instance {
		get {
			return s_Instance;
		}
	}

	private static Bread s_Instance = null;

	public static void Toast ()
	{
		s_Instance = FindObjectOfType(typeof(Bread)) as Bread;
		if (s_Instance != null)
			return;

		GameObject go = new GameObject ();
		DontDestroyOnLoad (go);
		s_Instance = go.AddComponent<Bread> ();
	}

	public string Join()
	{
		// The parts are joined with no separator between them.
		return string.Join (string.Empty, s);
	}
	
	string compareValue= "";
	public void checkActivity(string value)
	{
		compareValue = value;
		// Android toasts are made on the UI thread, so the string is stored here and read later by
		// _runUIThread.
		currentActivity.Call ("runOnUiThread",new AndroidJavaRunnable (_runUIThread));
	}
	
	private void _runUIThread()
	{
		AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String",compareValue);
		AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText",context,javaString, Toast.GetStatic<int>("LENGTH_LONG"));
		toast.Call("show");
	}

	private void OnEnable ()
	{
		// A later copy disables itself when an enabled instance already exists.
		if (s_Instance == null || !s_Instance.enabled)
		{
			s_Instance = this;
			return;
		}
		
		enabled = false;
	}

	private void OnDisable ()
	{
		if (this == s_Instance)
			s_Instance = null;
	}
}
