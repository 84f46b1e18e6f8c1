// The menu scene's platform sign-in, analytics and ads parts, as the scene holds them.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// FacebookController on the GUI root, where the friends screen looks for it; Flurry's session (kept
	/// across loads, as its Awake keeps the first one), GameAnalytics and Tapjoy each on an object of its own;
	/// the merge screens' popups, each carrying Popup: the name screen's offer to join accounts (JoinAccounts
	/// with its login label) and the account-merged error that MergeWithFacebookForm loads.
	/// </summary>
	static void AccountParts(GameObject root)
	{
		PlayerLoop.AddSceneComponent(root, typeof(FacebookController));
		foreach (var part in new[] { typeof(FlurryController), typeof(GameAnalyticsManager), typeof(TapjoyPluginController) })
			PlayerLoop.CreateSceneObject(part.Name, part).SetActive(true);
		var name = root.GetComponent<GUIController>().viewName.GetComponent<NameForm>();
		name.contentPrefab = Resources.Load<GameObject>("JoinAccounts");
		var merged = Resources.Load<GameObject>("AccountMergedError");
		if (merged.GetComponent<Popup>() != null) return;
		name.contentPrefab.AddComponent<Popup>();
		merged.AddComponent<Popup>();
	}
}
