// The match's parts of the Game scene and its prefabs: the tiles' atlases and reticle, the units' prefabs
// (their type's UID, health bar and mesh), the HUD's sliding popups, a challenge's opening popup.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// The tile prefab: its four atlases with their material, and the reticle it shows over an attack or a special
	/// target. Each unit type's prefab, as the unit cache names it: its type's UID, the health bar over it and the
	/// skinned mesh its submeshes are built on.
	/// </summary>
	static void BoardPrefabs(GridManager grid)
	{
		var hex = grid.Hex.GetComponent<TileBehaviour>();
		foreach (var atlas in new[] { hex.defaultAtlas, hex.moveAtlas, hex.selectAtlas, hex.attackAtlas })
			if (atlas.spriteMaterial == null) atlas.spriteMaterial = new Material((Shader)null);
		hex.reticlePrefab = Resources.Load<GameObject>("Prefabs/HUDReticle");
		foreach (var type in ResourcesHelper.LoadJsonToList<BaseUnitCache>(Config.BASE_UNIT_CACHE_PATH))
		{
			var unit = Resources.Load<GameObject>(type.path).GetComponent<BaseUnit>();
			unit.UID = type.UID;
			unit.hudHealthbarPrefab = Resources.Load<GameObject>("Prefabs/HUDHealthbar");
			if (unit.subMeshController.GetComponent<SkinnedMeshRenderer>() == null)
				unit.subMeshController.gameObject.AddComponent<SkinnedMeshRenderer>();
		}
	}

	/// <summary>The HUD's sliding popups slide a panel of their own; a challenge's or tutorial's opening popup is a popup with its picture.</summary>
	static void MatchHud(GameObject hud)
	{
		foreach (var popup in hud.GetComponentsInChildren<SlidingPopup>(true))
			if (popup.GetComponent<UIPanel>() == null) popup.gameObject.AddComponent<UIPanel>();
		var intro = Resources.Load<GameObject>(ResourcesPath.TUTORIALS_CHALLENGES);
		if (intro.GetComponent<Popup>() != null) return;
		intro.AddComponent<Popup>();
		new GameObject("image", typeof(UITexture)).transform.parent = intro.transform;
	}
}
