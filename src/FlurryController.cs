/*
 * Keeps one persistent analytics object and passes events and errors to the FlurryAndroid plugin.
 * The first instance survives scene loads, and later copies destroy themselves. Start opens the
 * session, and the player's UID is set at app start and again after each login.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryController : MonoBehaviour
{
	static FlurryController _instance;

	public void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void OnEnable()
	{
		ClientCommandQueue.AddEvent(ClientProcessingEvents.ApplicationStart, OnAppLaunch);
		ClientCommandQueue.AddEvent(ClientProcessingEvents.LoginSuccess, OnAppLaunch);
	}

	public void OnDisable()
	{
		ClientCommandQueue.RemoveEvent(ClientProcessingEvents.ApplicationStart, OnAppLaunch);
		ClientCommandQueue.RemoveEvent(ClientProcessingEvents.LoginSuccess, OnAppLaunch);
	}

	public void OnAppLaunch()
	{
		string UID = NetworkController.playerUID.ToString();
		FlurryAndroid.setUserID(UID);
	}

	void Start()
	{
		FlurryAndroid.onStartSession(GameSettings.FlurryId, false, false);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> param)
	{
		var dic = param; //Parameters to filter
		// Empty-keyed or empty-valued pairs are collected first and removed afterwards, because
		// the dictionary cannot change while it is being enumerated. For example, {a:"1", b:""} is
		// sent as {a:"1"}, and the caller's dictionary is changed too.
		var filter = dic.Where(x => string.IsNullOrEmpty(x.Value) || string.IsNullOrEmpty(x.Key)).ToArray();
		for (int i = 0; i < filter.Length; i++)
		{
			param.Remove(filter[i].Key);
		}

		FlurryAndroid.logEvent(eventName, param);
	}

	public static void LogError(string name, string message, LogType type)
	{
		switch (type)
		{
			case LogType.Exception:
			case LogType.Error:
				// Only errors and exceptions are sent, with the log type's name as the trace text.
				string stackTrace = type.ToString();
				FlurryAndroid.onError(name, message, stackTrace);
				break;
		}
	}
}
