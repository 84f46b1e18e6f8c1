// The start: does the Unity player's part and no more. It sets the data folder, builds each scene from
// the game's real classes when the game loads it (no scene files exist: the Unity stand-in gives their
// missing layout and art as blank placeholders) and runs frames, printing what Debug.Log prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class GameHost
{
	public const string MainScene = "Main", GameScene = "Game", WheelScene = "WheelOfFortune";

	/// <summary>The screens GUIController references, and the screen class each one carries.</summary>
	static readonly (string field, Type screen)[] Screens =
	{
		("viewSplash", typeof(MainMenuForm)), ("viewLogin", typeof(LoginForm)), ("viewSignup", typeof(LoginForm)),
		("viewSelectTeam", typeof(SelectTeamForm)), ("viewName", typeof(NameForm)), ("viewLobby", typeof(LobbyForm)),
		("viewSetup", typeof(SetupForm)), ("viewChallenge", typeof(ChallengeForm)), ("viewExtraCards", typeof(ExtraCardsScreen)),
		("viewProfile", typeof(ProfileForm)), ("viewHotSeat", typeof(HotSeatForm)), ("viewSubChallenges", typeof(ChallengesForm)),
		("viewShop", typeof(StoreForm)), ("viewMerge", typeof(MergeForm)), ("viewMergeWithFacebook", typeof(MergeWithFacebookForm)),
		("viewCredits", typeof(CreditsForm)), ("viewPowerCards", typeof(PowerCardsForm)), ("viewBoosterPackPurchased", typeof(BoosterPurchased)),
		("viewCraftCards", typeof(CraftCardsForm)), ("viewCardsUsage", typeof(CardsUsageForm)), ("viewLeaderboards", typeof(LeaderboardsForm)),
		("viewRanks", typeof(RanksForm)), ("viewBlitz", typeof(BlitzForm)), ("viewMissionsPacks", typeof(MissionPacksScreen)),
	};

	/// <summary>The tab pages each screen switches through GUIController.ShowObject and HideObject, which fade a page by its own panel.</summary>
	static readonly Dictionary<Type, string[]> TabPages = new Dictionary<Type, string[]>
	{
		{ typeof(ProfileForm), new[] { "tabProfile", "tabTrophies", "tabDailyQuests" } },
		{ typeof(ChallengeForm), new[] { "tabNickName", "tabFacebook", "tabNoFacebookAvailable" } },
		{ typeof(StoreForm), new[] { "tabTeams", "tabCards", "tabAvatars", "tabFeatures", "tabFreeCoins" } },
	};

	/// <summary>host [--data FOLDER] [--frames COUNT]: runs until the game quits or COUNT frames have run.</summary>
	public static int Main(string[] args)
	{
		string data = null;
		int frames = int.MaxValue;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
		}
		Console.WriteLine("Server: " + (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "(the address in the code)"));
		Start(data ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
		PlayerLoop.RunFrames(frames);
		Console.WriteLine("Stopped after " + Time.frameCount + " frames in scene " + Application.loadedLevelName + ", screen " + GlobalController.Instance.GetCurrentView());
		return 0;
	}

	/// <summary>Starts the player as Unity does: the data folder set, the first scene loaded.</summary>
	public static void Start(string dataPath)
	{
		Application.persistentDataPath = dataPath;
		Application.LevelNames = new[] { MainScene, GameScene, WheelScene };
		PlayerLoop.SceneBuilder = BuildScene;
		MatchPrefabs();
		Application.LoadLevel(MainScene);
	}

	public static void BuildScene(string name)
	{
		if (name == MainScene) BuildMain();
		else if (name == GameScene) BuildGame();
		else if (name == WheelScene) BuildWheel();
		else if (name == ResourcesHelper.EMPTY_LEVEL) { }
		else Debug.LogError("The host has no scene named " + name);
	}

	/// <summary>
	/// The menu scene: PopupStack and SceneLoader on objects of their own; an NGUI root (UIRoot, UIPanel, its UI
	/// camera) with GUIController, and each screen under it, hidden, a panel of its own; the background a panel too.
	/// </summary>
	static void BuildMain()
	{
		BuildMainKeptParts();
		var root = PlayerLoop.CreateSceneObject("GUI", typeof(UIRoot), typeof(UIPanel), typeof(GUIController));
		var camera = new GameObject("Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
		camera.isOrthoGraphic = true;
		camera.orthographicSize = 1f;
		camera.transform.parent = root.transform;
		var gui = root.GetComponent<GUIController>();
		gui.background.AddComponent<UIPanel>();
		// The splash's play-online button, enabled while the player is signed in.
		gui.btnPlayOnline.AddComponent<UIButton>();
		MainPopups(gui);
		foreach (var (field, screen) in Screens)
		{
			var view = (GameObject)typeof(GUIController).GetField(field).GetValue(gui);
			view.SetActive(false);
			view.AddComponent<UIPanel>();
			var form = PlayerLoop.AddSceneComponent(view, screen);
			// The sign-in screens hold the GUI root object itself.
			screen.GetField("GUIController")?.SetValue(form, root);
			if (TabPages.TryGetValue(screen, out var pages))
				foreach (var page in pages) ((GameObject)screen.GetField(page).GetValue(form)).AddComponent<UIPanel>();
		}
		BuildSettings(gui);
		ShopLayout(gui);
		// A sliding popup slides a panel of its own; an input shows its text on its label.
		foreach (var popup in root.GetComponentsInChildren<SlidingPopup>(true))
			if (popup.GetComponent<UIPanel>() == null) popup.gameObject.AddComponent<UIPanel>();
		foreach (var input in root.GetComponentsInChildren<UIInput>(true))
			if (input.label == null)
			{
				input.label = new GameObject("Label", typeof(UILabel)).GetComponent<UILabel>();
				input.label.transform.parent = input.transform;
			}
		FriendsLayout(gui);
		ProfileLayout(gui);
		AccountParts(root);
		MissionsLayout(gui);
		OnlineLayout(gui);
		root.SetActive(true);
	}

	/// <summary>The wheel of fortune's scene: the wheel, its turning speed (degrees a second) and its segments' slots, the girl animated by an Animator.</summary>
	static void BuildWheel()
	{
		var go = PlayerLoop.CreateSceneObject(WheelScene, typeof(WheelOfFortune));
		var wheel = go.GetComponent<WheelOfFortune>();
		wheel.wheel.maxSpeed = 720f;
		wheel._girlAnimation.gameObject.AddComponent<Animator>();
		// A slot on each of the wheel's segments, showing its prize's icon.
		wheel.slots = new GameObject[wheel.wheel.wheelConfig.Length];
		for (int i = 0; i < wheel.slots.Length; i++) wheel.slots[i] = Child(wheel.wheel.gameObject, "slot" + i, typeof(UISprite));
		go.SetActive(true);
	}

	/// <summary>
	/// The match scene: AchievementsController, GameInitializer with the GameController prefab (with its
	/// stats) and the HUD prefab, the board's GridManager with its tile prefab, and the fall-through object.
	/// </summary>
	static void BuildGame()
	{
		var go = PlayerLoop.CreateSceneObject("GameInitializer", typeof(GameInitializer));
		var initializer = go.GetComponent<GameInitializer>();
		var controller = Resources.Load<GameObject>("Prefabs/GameController");
		if (controller.GetComponent<StatsController>() == null)
		{
			PlayerLoop.AddSceneComponent(controller, typeof(StatsController));
		}
		initializer.gameControllerPrefab = controller;
		// The popups a daily quest done in the match and the day's quests asked for in it show (the menu's, host/Profile.cs).
		controller.GetComponent<GameController>().dailyQuestsCompleatedPopup = Resources.Load<GameObject>("DailyQuestsCompletedPopup");
		controller.GetComponent<GameController>().dailyQuestsPopup = Resources.Load<GameObject>("DailyQuestsPopup");
		initializer.gameHUDPrefab = HudPrefab();
		var grid = PlayerLoop.CreateSceneObject("GridManager", typeof(GridManager)).GetComponent<GridManager>();
		grid.Hex = Resources.Load<GameObject>("Prefabs/TileBehaviour");
		GameCamera(initializer.gameHUDPrefab);
		// Awake before the GameController, whose Awake starts the match's achievements on it.
		PlayerLoop.CreateSceneObject("Achievements", typeof(AchievementsController)).SetActive(true);
		// NGUI's fall-through object: a tap that hits no widget.
		PlayerLoop.CreateSceneObject("FallThrough", typeof(FallThroughTouchListener)).SetActive(true);
		go.SetActive(true);
		grid.gameObject.SetActive(true);
	}

	/// <summary>
	/// The HUD prefab, with the parts of its layout a turn touches: the submit button's toggle, the chat and
	/// help buttons, the card back, the decks' card images; and those the turn handover animates: the black
	/// screen's nickname, the carousel inside its panel and the panel's holder, the skip bubble's label, the
	/// turn splash's two labels, the player title's name and avatar, and the UI camera they are placed by;
	/// and a tutorial's parts.
	/// </summary>
	static GameObject HudPrefab()
	{
		var hud = Resources.Load<GameObject>("Prefabs/HUD");
		var layout = hud.GetComponent<HUD>();
		if (layout.buttonSubmit.GetComponent<UIToggleButton>() != null) return hud;
		layout.buttonSubmit.gameObject.AddComponent<BoxCollider>();
		PlayerLoop.AddSceneComponent(layout.buttonSubmit.gameObject, typeof(UIToggleButton));
		layout.cardBack.AddComponent<UISprite>();
		foreach (var button in new[] { layout.chatButton, layout.helpButton })
		{
			button.AddComponent<BoxCollider>();
			button.AddComponent<UIButton>();
		}
		foreach (var switcher in new[] { layout.switcher, layout.opponentDecksSwitcher })
			foreach (var button in new[] { switcher.cardsButton, switcher.extraCardsButton })
			{
				button.AddComponent<UIPanel>();
				new GameObject("image", typeof(UITexture)).transform.parent = button.transform;
			}
		var holder = new GameObject("carouselHolder");
		holder.transform.parent = hud.transform;
		var panel = new GameObject("carouselPanel");
		panel.transform.parent = holder.transform;
		layout.carousel.transform.parent = panel.transform;
		new GameObject("label", typeof(UILabel)).transform.parent = layout.skipPopup.transform;
		new GameObject("title", typeof(UILabel)).transform.parent = layout.yourTurnSplash.transform;
		new GameObject("hint", typeof(UILabel)).transform.parent = layout.yourTurnSplash.transform;
		layout.yourTurnSplash.AddComponent<BoxCollider>();
		// The skip bubble and the turn splash each on its balloon, which they fade out with; both start hidden.
		foreach (var bubble in new[] { layout.skipPopup, layout.yourTurnSplash })
		{
			new GameObject("balloon", typeof(UIBalloon)).transform.parent = bubble.transform;
			foreach (var widget in bubble.GetComponentsInChildren<UIWidget>()) widget.alpha = 0f;
		}
		new GameObject("nickname", typeof(UILabel)).transform.parent = layout.BlackScreen.transform;
		new GameObject("name", typeof(UILabel)).transform.parent = layout.playerLabel.transform;
		new GameObject("avatar", typeof(UITexture)).transform.parent = layout.playerLabel.transform;
		new GameObject("Camera", typeof(Camera), typeof(UICamera)).transform.parent = hud.transform;
		// A tutorial's speech board (its text and guide picture) and the reinforcement buttons, each in a holder a tutorial hides that carries its help.
		new GameObject("label", typeof(UILabel)).transform.parent = layout.speechBoard.transform;
		new GameObject("guide", typeof(UITexture)).transform.parent = layout.speechBoard.transform;
		foreach (var button in new[] { layout.reinforcment1Button, layout.reinforcment2Button })
		{
			var buttonHolder = new GameObject("holder", typeof(ControllInfo));
			buttonHolder.transform.parent = hud.transform;
			button.transform.parent = buttonHolder.transform;
		}
		// The tutorial's welcome message is a popup, and its unit pointer follows the unit; the pointer is a unit with a mesh.
		Resources.Load<GameObject>(ResourcesPath.WELCOME).AddComponent<Popup>();
		Resources.Load<GameObject>("Scenes/PvE/Info/PointerOnUnitPrefab").AddComponent<UIFollow2>();
		Resources.Load<GameObject>(UnitPointer.UNIT_POINTER).GetComponent<UnitPointer>().subMeshController.gameObject.AddComponent<SkinnedMeshRenderer>();
		ChatLayout(hud, layout);
		layout.newVersionAvailablePopup.AddComponent<Popup>();
		// The Victory/Defeat banner: its text and the glory shown with a victory.
		Child(layout.gameStateLabel, "label", typeof(UILabel));
		new GameObject("HallAndGlory").transform.parent = layout.gameStateLabel.transform;
		// The blitz countdown beside its hourglass, in a holder of their own; each player's clock, a widget with its time.
		var countdown = Child(hud, "BlitzTimer", typeof(UIWidget));
		layout.labelBlitzTimer.transform.parent = countdown.transform;
		Child(countdown, "HourglassAnimated", typeof(UISprite));
		foreach (var clock in new[] { layout.TimerLeft, layout.TimerRight })
		{
			clock.AddComponent<UISprite>();
			Child(clock, "time", typeof(UILabel));
		}
		// The teams' life bars, each slider with its fill.
		foreach (var bar in new[] { layout.team1HealthBar, layout.team2HealthBar })
			bar.foregroundWidget = Child(bar.gameObject, "Foreground", typeof(UISprite)).GetComponent<UISprite>();
		// The hand's slots, in the holder they slide in with.
		layout.slots = new GameObject[GameSettings.Cards.MAX_HAND_CARDS_COUNT];
		for (int i = 0; i < layout.slots.Length; i++)
		{
			layout.slots[i] = new GameObject("slot" + i);
			layout.slots[i].transform.parent = layout.slotsObject.transform;
		}
		VictoryScreenChallenges(layout.victoryScreenChallenges);
		OnlineVictory(layout);
		MatchPopups(layout);
		return hud;
	}
}
