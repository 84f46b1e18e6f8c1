// The menu scene's layout for the missions: the packs list and its row, the pack's title popup, the
// mission map's markers, its teacher popup with its side buttons, and its next-mission button.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// The packs list sits in a scroll view; a row shows the pack's name, progress, chest and picture.
	/// The pack's title popup holds its title and icon. The map's markers carry MissionPassedPrefab; the
	/// teacher popup carries TeacherChallenges, its buttons are a panel with a left and a right trigger; the
	/// mentor's, blocker's and rewards' popups slide in;
	/// the next-mission button sends ShowNextMission to the map, and the next-mission label has a holder.
	/// </summary>
	static void MissionsLayout(GUIController gui)
	{
		var packs = gui.viewMissionsPacks.GetComponent<MissionPacksScreen>();
		var scroll = new GameObject("scroll", typeof(UIPanel), typeof(UIScrollView));
		scroll.transform.parent = gui.viewMissionsPacks.transform;
		packs.missionContainer.transform.parent = scroll.transform;
		var row = (ChallengePackPrefab)PlayerLoop.AddSceneComponent(packs.missionPackPrefab, typeof(ChallengePackPrefab));
		row.name.gameObject.AddComponent<UILocalize>();
		row.iconTexture.material = Picture("pack");

		var section = Resources.Load<GameObject>(GameSettings.sectionContainer);
		section.AddComponent<Popup>();
		new GameObject(GameSettings.ChallengeTitleLabelName, typeof(UILabel)).transform.parent = section.transform;
		var icon = new GameObject(GameSettings.ChallengeTitleIcon, typeof(UITexture));
		icon.transform.parent = section.transform;
		icon.GetComponent<UITexture>().material = Picture("packIcon");

		var map = gui.viewSubChallenges.GetComponent<ChallengesForm>();
		foreach (var marker in new[] { map.missionPassedPrefab, map.missionOpenedPrefab, map.missionBlocker, map.missionTreasureOpenPrefab, map.missionTreasureClosePrefab })
			PlayerLoop.AddSceneComponent(marker, typeof(MissionPassedPrefab));
		PlayerLoop.AddSceneComponent(map.teacherPopup, typeof(TeacherChallenges));
		PlayerLoop.AddSceneComponent(map.teacherPopup, typeof(Popup));
		map.teacherPopup.AddComponent<UIPanel>();
		map.teacherButtons.AddComponent<UIPanel>();
		foreach (var side in new[] { "LeftTeacher", "RightTeacher" })
			new GameObject(side, typeof(UIEventTrigger)).transform.parent = map.teacherButtons.transform;
		foreach (var mentor in new[] { map.teacherChallengeRewardOffline, map.teacherChallengeRewardOnline, map.teacherChallengeRewardPreview, map.teacherChallengeRewardComeback, map.tutorialComplete, map.missionMapComplete })
			SlidingPopup(mentor, typeof(MissionMapMentorPopup));
		SlidingPopup(map.teacherBlockerPopup, typeof(MissionBlockerController));
		SlidingPopup(map.missionRewardCard, typeof(RewardPopupController));
		SlidingPopup(map.missionRewardCoins, typeof(RewardPopupController));
		// The prefabs lie in the scene under a hidden holder, as assets the map copies, never awake themselves.
		var prefabs = new GameObject("prefabs");
		prefabs.transform.parent = map.transform;
		prefabs.SetActive(false);
		foreach (var prefab in new[] { map.missionPassedPrefab, map.missionOpenedPrefab, map.missionBlocker, map.missionTreasureOpenPrefab, map.missionTreasureClosePrefab, map.teacherPopup, map.teacherButtons,
			map.teacherChallengeRewardOffline, map.teacherChallengeRewardOnline, map.teacherChallengeRewardPreview, map.teacherChallengeRewardComeback, map.tutorialComplete, map.missionMapComplete,
			map.teacherBlockerPopup, map.missionRewardCard, map.missionRewardCoins, packs.missionPackPrefab })
			prefab.transform.parent = prefabs.transform;
		var next = map.buttonNextMission.AddComponent<UIButtonMessage>();
		next.target = map.gameObject;
		next.functionName = "ShowNextMission";
		var holder = new GameObject("nextMission");
		holder.transform.parent = map.transform;
		map.NextMissionLable.transform.parent = holder.transform;
	}

	/// <summary>A popup of the map that slides in its panel (the mentor's, the blocker's, a reward's), carrying its controller.</summary>
	static void SlidingPopup(GameObject popup, System.Type controller)
	{
		PlayerLoop.AddSceneComponent(popup, typeof(SlidingPopupForStack));
		PlayerLoop.AddSceneComponent(popup, controller);
	}

	/// <summary>A widget's material with a blank picture: what the widget shows until its own texture is set.</summary>
	static Material Picture(string name)
	{
		return new Material((Shader)null) { mainTexture = Resources.Load<Texture2D>(name) };
	}
}
