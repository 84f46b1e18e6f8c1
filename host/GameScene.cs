// The prefabs a match is played with, as the built game ships them: the tiles' atlases and reticle, each
// unit type's prefab (its type's UID, health bar and mesh), the teams' decks and their cards, the HUD's
// sliding popups, a challenge's opening popup with its close button and its victory screen with its next button,
// an online match's submit-victory popup and victory screen.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>Each team's deck (by team id): the UIDs of its cards, whose data ships in Resources.</summary>
	static readonly Dictionary<int, int[]> DeckCards = new Dictionary<int, int[]> { { 1, new[] { 11, 12 } }, { 2, new[] { 21, 22 } } };

	static void MatchPrefabs()
	{
		// The tile prefab: its four atlases with their material, and the reticle it shows over an attack or a special target.
		var hex = Resources.Load<GameObject>("Prefabs/TileBehaviour").GetComponent<TileBehaviour>();
		foreach (var atlas in new[] { hex.defaultAtlas, hex.moveAtlas, hex.selectAtlas, hex.attackAtlas })
			if (atlas.spriteMaterial == null) atlas.spriteMaterial = new Material((Shader)null);
		hex.reticlePrefab = Resources.Load<GameObject>("Prefabs/HUDReticle");
		// Each unit type's prefab, as the unit cache names it: its type's UID, the health bar over it, the skinned mesh its submeshes are built on.
		foreach (var type in ResourcesHelper.LoadJsonToList<BaseUnitCache>(Config.BASE_UNIT_CACHE_PATH))
		{
			// A type with no unit class of its name (the time-out's DeadKing) is a plain BaseUnit.
			var prefab = Resources.Load<GameObject>(type.path);
			var unit = prefab.GetComponent<BaseUnit>() ?? (BaseUnit)PlayerLoop.AddSceneComponent(prefab, typeof(BaseUnit));
			unit.UID = type.UID;
			unit.hudHealthbarPrefab = Resources.Load<GameObject>("Prefabs/HUDHealthbar");
			if (unit.subMeshController.GetComponent<SkinnedMeshRenderer>() == null)
				unit.subMeshController.gameObject.AddComponent<SkinnedMeshRenderer>();
		}
		// The decks: each card a prefab of its own, its view's picture and the mark of its selected state (the HUD makes the view and its slot).
		foreach (var team in DeckCards)
		{
			var deck = ResourcesHelper.TeamDeckPrefab(team.Key).GetComponent<Deck>();
			if (deck.cards.Count > 0) continue;
			foreach (int uid in team.Value) deck.cards.Add(CardPrefab("Prefabs/Cards/Card" + uid, uid));
		}
		// The HUD's sliding popups slide a panel of their own; a challenge's or tutorial's opening popup is a popup with its picture and close button.
		foreach (var popup in Resources.Load<GameObject>("Prefabs/HUD").GetComponentsInChildren<SlidingPopup>(true))
			if (popup.GetComponent<UIPanel>() == null) popup.gameObject.AddComponent<UIPanel>();
		var intro = Resources.Load<GameObject>(ResourcesPath.TUTORIALS_CHALLENGES);
		if (intro.GetComponent<Popup>() != null) return;
		intro.AddComponent<Popup>();
		new GameObject("image", typeof(UITexture)).transform.parent = intro.transform;
		// Its button closes it (Popup.SM_ClosePopup).
		var close = new GameObject("close", typeof(UIButtonMessage)).GetComponent<UIButtonMessage>();
		close.transform.parent = intro.transform;
		close.target = intro;
		close.functionName = "SM_ClosePopup";
	}

	/// <summary>A card's prefab: its UID, its view's picture, the mark of its selected state and its sound, its icons' atlas with its material.</summary>
	static Card CardPrefab(string path, int uid)
	{
		var card = (Card)PlayerLoop.AddSceneComponent(Resources.Load<GameObject>(path), typeof(Card));
		card.uid = uid;
		card.viewObj = card.slot = null;
		new GameObject("body", typeof(UISprite)).transform.parent = card.cardView.transform;
		new GameObject("TweenTargetForSelectedState").transform.parent = card.cardView.transform;
		card.cardView.AddComponent<CardSoundController>();
		card.iconAtlas.spriteMaterial = new Material((Shader)null);
		return card;
	}

	/// <summary>A challenge's or tutorial's victory screen: a popup with its stars, and the next button that goes on to the next tutorial.</summary>
	static void VictoryScreenChallenges(GameObject prefab)
	{
		var screen = (VictoryScreenChallenges)PlayerLoop.AddSceneComponent(prefab, typeof(VictoryScreenChallenges));
		prefab.AddComponent<Popup>();
		screen.stars = new UISprite[3];
		for (int i = 0; i < screen.stars.Length; i++)
			screen.stars[i] = Child(prefab, "star", typeof(UISprite)).GetComponent<UISprite>();
		EventDelegate.Add(Child(prefab, "next", typeof(UIEventTrigger)).GetComponent<UIEventTrigger>().onClick, () => GameController.Instance.ToNextTutorial());
	}

	/// <summary>An online match's end: the popup that offers to submit the won turn, and the victory screen (its extra card slots show their card's icon, its bonus in a row of its own).</summary>
	static void OnlineVictory(HUD layout)
	{
		PlayerLoop.AddSceneComponent(Resources.Load<GameObject>("Prefabs/popup_confirm_defeat_novictoryscreen"), typeof(ConfirmPopup));
		var screen = (VictoryScreen1)PlayerLoop.AddSceneComponent(layout.victoryScreen, typeof(VictoryScreen1));
		layout.victoryScreen.AddComponent<Popup>();
		Child(screen.extraCardsSlot, "ThumbsIconSprite", typeof(UISprite));
		// A bonus's name and coins sit in a row of their own, shown while a bonus is counted.
		var bonus = Child(layout.victoryScreen, "bonus", typeof(UIWidget)).transform;
		screen.bonusNameLabel.transform.parent = screen.bonusLabel.transform.parent = bonus;
	}

	/// <summary>The match's camera: a rig carrying InGameCamera over the board, its camera under it, the shake animation on the rig; the target it orbits is made when the board is built.</summary>
	static void GameCamera(GameObject hud)
	{
		var ui = hud.transform.Find("Camera").GetComponent<Camera>();
		ui.orthographicSize = Screen.height / 2f;
		ui.cullingMask = 1 << 16;
		var rig = new GameObject("InGameCamera");
		rig.SetActive(false);
		// Above the board's near edge, looking down on its centre at 45 degrees.
		rig.transform.position = new Vector3(0f, 30f, -30f);
		rig.transform.eulerAngles = new Vector3(45f, 0f, 0f);
		var camera = rig.AddComponent<InGameCamera>();
		camera.envCamera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
		camera.envCamera.transform.parent = rig.transform;
		camera.cameraTransform = camera.envCamera.transform;
		camera.envCamera.gameObject.tag = "MainCamera";
		camera.animationShakeCamera = rig.AddComponent<Animation>();
		// The tween that brings it to its framing of the board; the HUD's UI camera (layer 16) is sized in pixels, as its icons are measured.
		rig.AddComponent<TweenPosition>().enabled = false;
		camera.envCamera.cullingMask = ~(1 << 16);
		rig.SetActive(true);
	}
}
