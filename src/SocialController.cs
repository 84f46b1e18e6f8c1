/*
 * Bridges game trophies to Unity's Social achievement API. On start it authenticates the local
 * user and, on success, loads achievements. Event bus listeners report trophy progress when a
 * level finishes or from the current network game, open the achievements UI, and reset all Game
 * Center achievements. ReportTrophyProgress keeps the last sent percent per trophy code in a JSON
 * table in PlayerPrefsExt, so unchanged trophies are not reported again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System.Linq;

public class SocialController : MonoBehaviour
{
	/// <summary>
	/// Delegates cached in static fields, so later calls reuse one callback instance.
	/// </summary>
	private static Action<bool> fire;
	private static Action<bool> onReportProgress;

    void Start()
    {
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void Awake()
    {
        Destroy(gameObject);
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
    }

	private void ProcessLoadedAchievements(IAchievement[] achievements)
	{
	}

	public void OnEnable()
	{
		EventBus.AddListener(EventId.FinishLevel, new Callback(ReportUserTrophies));
		EventBus.AddListener<Callback>(EventId.ShowSocialTrophies, new Callback<Callback>(ReportGameTrophies));
		EventBus.AddListener(EventId.ShowSocialUI, new Callback(ShowAchievements));
		EventBus.AddListener(EventId.ResetAllAchiv, new Callback(ResetAchievements));
	}

	public void OnDisable()
	{
		EventBus.RemoveListener(EventId.FinishLevel, new Callback(ReportUserTrophies));
		EventBus.RemoveListener<Callback>(EventId.ShowSocialTrophies, new Callback<Callback>(ReportGameTrophies));
		EventBus.RemoveListener(EventId.ShowSocialUI, new Callback(ShowAchievements));
		EventBus.RemoveListener(EventId.ResetAllAchiv, new Callback(ResetAchievements));
	}

	public void ResetAchievements()
	{
		if (fire == null)
		{
			fire = esm;
		}
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(fire);
	}

	public void ReportUserTrophies()
	{
		ReportTrophyProgress(UserController.Instance.userTrophies.trophiesDetails);
	}

	public void ReportGameTrophies(Callback cb)
	{
		ReportTrophyProgress(NetworkController.Instance.currentGame.NewTrophies);
	}

	static void esm(bool success)
	{
		DebugUtils.Log(success ? "Success reset" : "Error reset");
	}

	static void LogReportProgress(bool success)
	{
		if (success)
		{
			Debug.Log(StringResolver.Resolve(1168653928));
		}
		else
		{
			Debug.Log(StringResolver.Resolve(1168653915));
		}
	}

	public void ShowAchievements()
	{
		UnityEngine.Social.ShowAchievementsUI();
	}

	public void ReportTrophyProgress(TrophyDetails[] _playerTrophies)
	{
		// needToSend maps each trophy code to the percent last reported for it.
		Hashtable needToSend = MiniJsonExtensions.hashtableFromJson(PlayerPrefsExt.GetString(SettingTable.TROPHIESFORBAZAAR_Tag, AccessProfileKeys.TROPHIESFORBAZAAR_Tag));

		foreach (TrophyDetails playerTrophies in _playerTrophies)
		{
			// A trophy whose stored percent equals its current percent is skipped.
			if (needToSend.Contains(playerTrophies.trophyCode) && (int)needToSend[playerTrophies.trophyCode] == playerTrophies.percent)
			{
				continue;
			}
			needToSend[playerTrophies.trophyCode] = playerTrophies.percent;

			double achivProgress = GetTrophyPercent(playerTrophies);

			if (onReportProgress == null)
			{
				onReportProgress = LogReportProgress;
			}
			UnityEngine.Social.ReportProgress(playerTrophies.trophyCode, achivProgress, onReportProgress);
		}
		// The whole table is written back after the loop, then saved.
		PlayerPrefsExt.SetString(SettingTable.TROPHIESFORBAZAAR_Tag, MiniJsonExtensions.toJson(needToSend));
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// Converts a trophy into the 0 to 100 value passed to ReportProgress. Percents of 100 or more
	/// are held at 99 unless state is 1, which forces 100; state 2 forces 0. For example, percent
	/// 50 gives 0.5 and a ceiling of 50, while percent 150 is clamped to 0.99 and floored to 99.
	/// </summary>
	public double GetTrophyPercent(TrophyDetails playerTrophies)
	{
		float progress = (float)playerTrophies.percent / 100f;
		float endProgress;
		if ( progress >= 1.0f )
		{
			endProgress = 0.99f;
		}
		else
		{
			endProgress = progress;
		}

		double achivProgress = endProgress < 0.99 ? Math.Ceiling (endProgress * 100) : Math.Floor (endProgress * 100);

		if (playerTrophies.state == 1)
			achivProgress = 100;

		if (playerTrophies.state == 2)
			achivProgress = 0;

		return achivProgress;
	}
}
