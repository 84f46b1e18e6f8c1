/*
 * Static entry point for GameAnalytics that loads its settings asset on demand and owns one shared
 * API object. The first read of Settings or API calls InitializeAnalytics, which loads the asset
 * from Resources. In play mode, when an advertising ID exists or the user ID is overridden, it
 * also creates the ad support object and starts the settings' submit loop. Coroutines run on a
 * manager GameObject created on first use, and the Log helpers follow the settings flags.
 */
using System.Collections;
using UnityEngine;

public class GA
{
	public static GA_GameObjectManager GameObjectManager;

	static GA_Settings settings;
	static readonly GA_API api = new GA_API();

	public static GA_Settings Settings
	{
		get
		{
			// If the asset is missing, settings stays null and every later read tries the load
			// again.
			if (settings == null)
			{
				InitializeAnalytics();
			}
			return settings;
		}
		private set 
		{ 
			settings = value; 
		}
	}

	public static GA_GameObjectManager GameObjectManagerInstance
	{
		get
		{
			if (GameObjectManager == null)
			{
				var child = new GameObject("GA_GameObjectManager");
				GameObjectManager = child.AddComponent<GA_GameObjectManager>();
			}
			return GameObjectManager;
		}
		private set
		{
			GameObjectManager = value;
		}

	}

	public static GA_API API
	{
		get
		{
			// The Settings getter has already tried to load, so a missing asset is attempted once
			// there and again here; api is returned either way.
			if (Settings == null)
			{
				InitializeAnalytics();
			}
			return api;
		}
		private set
		{
        }
	}

	private static void InitializeAnalytics()
	{
		try
		{
			// The null check reads the field, not the property, because reading Settings while it
			// is null would call InitializeAnalytics again.
			Settings = (GA_Settings)Resources.Load("GameAnalytics/Settings", typeof(GA_Settings));
			if (settings == null)
			{
				Debug.LogWarning("GameAnalytics: Initializing GameAnalytics failed. Missing Settings object.");
				return;
			}

			InitializeSubComponents();
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("GameAnalytics: Initializing GameAnalytics failed. Missing Settings object. Message: " + ex.Message);
		}
	}

	private static void InitializeSubComponents()
	{
		Settings.FindMismatchedVersions(Settings.MinimumAPILevelSDCard, Settings.MinimumAPILevelInternal);
		
		// Outside play mode only the version check runs, and no objects or coroutines are created.
		if (!Application.isPlaying)
			return;

		// Settings is already set at this point, so reading GA.API does not start another load.
		if (GA.API.GenericInfo.AdvertisingIdentifier == string.Empty && !Settings.OverrideUnique32BitUserID)
		{
			Debug.LogWarning("GameAnalytics: Advertising ID not found. Can occur if Google Play services was not available when the app was started or no util library is added. Remember to add google-play-services.jar or an equivalent jar. For Unreal we provide GAAndroidUtilities.java. Missing advertising ID will be unreliable when app is released.");
			return;
		}

		var gameObject = new GameObject("GA_AdSupport");
		gameObject.AddComponent<GA_AdSupport>();

		// Start the submit loop
		RunCoroutine(Settings.SubmitLoop(true));
	}

	/// <summary>Run a coroutine. In the editor it will only run in play mode.</summary>
	public static void RunCoroutine(IEnumerator enumerator)
	{
		RunCoroutine(enumerator, () => true);
	}

    /// <summary>Run a coroutine. In the editor it will only run in play mode.</summary>
    public static void RunCoroutine(System.Collections.IEnumerator enumerator, System.Func<bool> isRunning)
    {
        // In the editor outside play mode, this returns before the manager object is created.
        if (!Application.isPlaying && Application.isEditor)
            return;

        GameObjectManagerInstance.RunCoroutine(enumerator);
    }

	public static void Log(object parameter, bool alwaysLogInEditor)
	{
		// With alwaysLogInEditor set, DebugMode alone is enough to log.
		if (Settings.LogInformation || (alwaysLogInEditor && Settings.DebugMode))
		{
			Debug.Log(parameter);
		}	
	}
	
	public static void Log(object parameter)
	{
		if (Settings.LogInformation)
		{
			Debug.Log(parameter);
		}	
	}

	public static void LogWarning(object parameter)
	{
		Debug.LogWarning(parameter);
	}

	public static void LogError(object parameter)
	{
		Debug.LogError(parameter);
	}

    /// <summary>
    /// Groups the sub-APIs as fields, each created once for the single shared api instance.
    /// </summary>
    public class GA_API
    {
        public GA_Error Error = new GA_Error();
        public GA_Design Design = new GA_Design();
        public GA_Business Business = new GA_Business();
        public GA_GenericInfo GenericInfo = new GA_GenericInfo();
        public GA_Debug Debug = new GA_Debug();
        public GA_Archive Archive = new GA_Archive();
        public GA_Submit Submit = new GA_Submit();
        public GA_User User = new GA_User();
    }
}
