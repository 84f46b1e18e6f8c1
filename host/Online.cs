// The layout online play reads from the menu scene: the lobby's rows, setup's team rows and toggles,
// the extra cards screen's start button, the popups a new game and a blitz game show.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// The lobby's row prefab (a LobbyGame whose team icons hold their sprite) and its unseen-game row;
	/// the team selection's tile (FreeTeamPrefab, its picture and text) and the team description's
	/// Try and Choose buttons (FreeTeamSelector) and its price's layout;
	/// setup's team row prefab (TeamSetupPrefab with the sprite its toggle lights) and its option
	/// toggles (their marker, their sprite and collider, a group a pair), the grid centring on the chosen team, its TeamInfoForm; the
	/// start button's collider and UIButton; the blitz match listener and the blitz screen's
	/// first-visit message; the popup telling a challenge is made and the one a friend's challenge asks to accept or decline;
	/// the blitz confirmation popups (a friend's blitz challenge to answer, the reminder of a blitz game going:
	/// ConfirmPopup and BlitzConfirmationPopup).
	/// </summary>
	static void OnlineLayout(GUIController gui)
	{
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		lobby.lobbyGamePrefab = Resources.Load<GameObject>("LobbyGame");
		var row = lobby.lobbyGamePrefab.GetComponent<LobbyGame>();
		foreach (var icon in new[] { row.iconMy, row.iconOpponent })
			new GameObject("Icon", typeof(UISprite)).transform.parent = icon.transform;
		PlayerLoop.AddSceneComponent(lobby.unseenGameLabel, typeof(LobbyUnseenGame));

		var select = gui.viewSelectTeam.GetComponent<SelectTeamForm>();
		PlayerLoop.AddSceneComponent(select.freeTeamPrefab, typeof(FreeTeamPrefab));
		new GameObject("picture", typeof(UITexture)).transform.parent = select.freeTeamPrefab.transform;
		new GameObject("unlock", typeof(UILabel)).transform.parent = select.freeTeamPrefab.transform;
		var description = Resources.Load<GameObject>("UI/Windows/TeamDescriptionPopup");
		description.AddComponent<FreeTeamSelector>();
		description.GetComponent<TeamDescriptionPopup>().buttonBuy.labelPrice.gameObject.AddComponent<UITablePositioned>();

		var setup = gui.viewSetup.GetComponent<SetupForm>();
		var team = Resources.Load<GameObject>(AppConst.sf9103bdb0a464469cab9311ee14c5545);
		PlayerLoop.AddSceneComponent(team, typeof(TeamSetupPrefab));
		new GameObject(AppConst.s4a5830ddc89eb77865ee671f0caeab9c, typeof(UISprite)).transform.parent = team.transform;
		foreach (var toggle in new[] { setup.casualToggle, setup.rankedToggle, setup.quickToggle, setup.standardToggle })
		{
			new GameObject(AppConst.scd451652d2ea232bf051e6048271815f6).transform.parent = toggle.transform;
			new GameObject(AppConst.sfb4167cb0f9b1824626beedd2480520a, typeof(UISprite)).transform.parent = toggle.transform;
			toggle.gameObject.AddComponent<BoxCollider>();
		}
		// Each pair of options is one choice (the team toggles are group 1).
		setup.casualToggle.group = setup.rankedToggle.group = 2;
		setup.quickToggle.group = setup.standardToggle.group = 3;
		setup.grid.gameObject.AddComponent<UICenterOnChild>();
		// A locked team's info, as the shop shows it.
		TeamInfo(gui.viewSetup);
		// A hot-seat game shows the second player's avatar tinted through its material.
		setup.avatarOpponent.material = new Material((Shader)null);

		var start = gui.viewExtraCards.GetComponent<ExtraCardsScreen>().buttonStartGame;
		start.AddComponent<BoxCollider>();
		start.AddComponent<UIButton>();

		PlayerLoop.CreateSceneObject("BlitzMatchListener", typeof(BlitzMatchListener)).SetActive(true);
		var mentor = Resources.Load<GameObject>("Prefabs/Popups/InfoMessagePopup");
		mentor.AddComponent<Popup>();
		PlayerLoop.AddSceneComponent(mentor, typeof(InfoMessageMentor));

		foreach (var name in new[] { GameSettings.challengeConfirmationPopup, GameSettings.acceptOrDeclinePopup })
		{
			var made = Resources.Load<GameObject>(name);
			made.AddComponent<Popup>();
			PlayerLoop.AddSceneComponent(made, typeof(AcceptOrDeclinePrefabController));
			new GameObject("avatar", typeof(UITexture)).transform.parent = made.transform;
		}

		foreach (var name in new[] { GameSettings.blitzConfirmationPopupName, GameSettings.userActiveBlitzPopupName })
		{
			var blitz = Resources.Load<GameObject>(name);
			if (blitz.GetComponent<ConfirmPopup>() != null) continue;
			PlayerLoop.AddSceneComponent(blitz, typeof(ConfirmPopup));
			PlayerLoop.AddSceneComponent(blitz, typeof(BlitzConfirmationPopup));
		}
	}
}
