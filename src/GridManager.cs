/*
 * Builds the hex board when the scene starts and turns touches on it into messages. Awake creates
 * the HexGrid and two NGUI panels, one for units and one for tiles. Start loads the grid from a
 * saved map or from a map config depending on the game mode, spawns a Hex copy per tile, adds a
 * trigger collider covering the grid and sends GridLoaded. Every highlight method looks up views
 * in the TileBehaviour list that Start fills, so highlighting needs Start to have run. Touch
 * handlers convert the hit point to a tile and send it through MessageManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened GridManager.
    /// </summary>
    [HideInInspector]
    public static GridManager Instance;
    /// <summary>
    /// Setup the transform to have these scaling values:
    /// xz = 1.7320508075688772935274463415059
    /// y = 1
    /// </summary>
    public GameObject Hex;
    private HexGrid _grid;
    public HexGrid Grid { get { return _grid; } }

    public int defaultMapId;

    /// <summary>
    /// Holds one view per tile, inactive tiles included, in GetTiles order; filled in Start.
    /// </summary>
    private List<TileBehaviour> _tileBehaviourList = new List<TileBehaviour>();    

    private GameObject _unitContainer;
    private GameObject _tilesContainer;

    /// <summary>
    /// Time of the last press, stored by OnPress and read by IsLongPress.
    /// </summary>
    private float _pressTouchTime;
    private bool _onPress;

    private bool IsLongPress()
    {
        // True while less than UICamera.pressAndHoldTime has passed since the press, which means a
        // short tap. OnClick and OnDoubleClick return when it is false, so a held press does not
        // also count as a click.
        return Time.realtimeSinceStartup - _pressTouchTime < UICamera.pressAndHoldTime;
    }        

    #region UnityStuff

    void Awake()
    {        
        Instance = this;
        _grid = new HexGrid();
        // The tile size comes from the Hex prefab's TileBehaviour, so Hex must be assigned and
        // must carry that component before Awake runs.
        var hexScale = Hex.GetComponent<TileBehaviour>().Size;
        _grid.SetGridTileSize(hexScale);

        _unitContainer = new GameObject("UnitContainer");
        _unitContainer.transform.parent = this.transform;
        // Units draw in their own panel, whose render queue starts at 2000.
        _unitContainer.AddComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
        _unitContainer.GetComponent<UIPanel>().startingRenderQueue = 2000;

        _tilesContainer = new GameObject("TilesContainer");
        _tilesContainer.transform.parent = this.transform;
        // The tiles panel gets depth 1 and the StartAt queue mode; no start value is set for it
        // here.
        _tilesContainer.AddComponent<UIPanel>().depth = 1;
        _tilesContainer.GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
    }

    void Start()
    {
        // Regular modes build the grid from a config; special-mode starts and HotSeat use the
        // current map, which may hold a saved grid.
        if (!GameController.IsSpecialModeOnStart() && GameController.gameMode != GameMode.HotSeat)
        {
            var map = GameController.Instance.CurrentMap;

            // Tutorial and Challenge take the config from gameData2; other regular modes use the
            // cached map with defaultMapId.
            if (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)
            {
                _grid.LoadFromEditor(GameController.Instance.gameData2.gridConfig);
            }
            else
            {
                GridConfig cnf = GameMapCacheManager.Instance.GetMapConfigByUID(defaultMapId).gridConfig;
                _grid.LoadFromEditor(cnf);
            }

            // Team health totals are computed after the grid has loaded and are stored on the
            // current map.
            map.Team1MaxHealth = VictoryUnit.CalcTeamMaxHealth(Team.TEAM_1);
            map.Team2MaxHealth = VictoryUnit.CalcTeamMaxHealth(Team.TEAM_2);
        }
        else
        {
            var map = GameController.Instance.CurrentMap;

            // A saved grid is restored as is.
            if (map.grid != null)
            {
                _grid.LoadFromInterface(map.grid);
            }
            else
            {
                GridConfig cnf = GameMapCacheManager.Instance.GetMapConfigByUID(map.idMapInfo).gridConfig;
                _grid.LoadFromEditor(cnf);

                // The victory units' health totals are only taken when a grid is built fresh, not
                // when restoring a saved grid.
                map.Team1MaxHealth = VictoryUnit.CalcTeamMaxHealth(Team.TEAM_1);
                map.Team2MaxHealth = VictoryUnit.CalcTeamMaxHealth(Team.TEAM_2);
            }
        }

        Transform pressTransform = _tilesContainer.transform;

        foreach (var tile in _grid.GetTiles())
        {
            // Each tile gets a copy of Hex at its position, named from the tile's string form and
            // parented under TilesContainer.
            var go = (GameObject)Instantiate(Hex, tile.GetPosition(), Quaternion.identity);
            go.name = "Hex" + tile;
            go.transform.parent = pressTransform;
            var hex = go.GetComponent<TileBehaviour>();

            hex.tile = tile;

            // Inactive tiles are still spawned and listed, only disabled, so view lookups for them
            // still succeed.
            if (!tile.IsActive())
                go.SetActive(false);

            _tileBehaviourList.Add(hex);
        }
        // The collider is added after loading because its size comes from the grid.
        AddCollider();

        MessageManager.Send("GridLoaded");
    }

    private void AddCollider()
    {
        // Any collider that is not a BoxCollider is removed and replaced; Destroy is used in play
        // mode and DestroyImmediate outside it.
        Collider col = gameObject.GetComponent<Collider>();
        BoxCollider box = col as BoxCollider;
        if (box == null)
        {
            if (col != null)
            {
                if (Application.isPlaying) Destroy(col);
                else DestroyImmediate(col);
            }
            box = gameObject.AddComponent<BoxCollider>();
        }
        // A zero-height trigger box spanning the grid gives NGUI a surface to raycast against,
        // which is where the click handlers get UICamera.lastHit.point.
        box.isTrigger = true;
        var size = _grid.GetGridSize();
        size.y = 0;
        box.size = size;
    }

    #endregion

	public TileBehaviour GetTileBehaviourfromList(Tile tile)
	{
		// Linear search over all tile views; List.Find returns null when no view holds this tile.
		return _tileBehaviourList.Find(delegate(TileBehaviour obj) { return obj.tile == tile; });
	}

    #region Highlight
    void HighlightMoveTile(Tile pTile)
    {
        // During the tutorial, tiles the tutorial script does not allow stay unhighlighted; each
        // Highlight helper applies the same check.
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.CanSelectTile(pTile))
        {
            return;
        }

        GetTileBehaviourfromList(pTile).SetMoveSprite();
    }

    void HighlightAttackTile(Tile pTile)
    {
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.CanSelectTile(pTile))
        {
            return;
        }

        GetTileBehaviourfromList(pTile).SetAttackSprite();
    }

    void HighlightSpecialTile(Tile pTile)
    {
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.CanSelectTile(pTile))
        {
            return;
        }

        GetTileBehaviourfromList(pTile).ShowSpecialReticle();
    }

    void HighlightTile(Tile pTile)
    {
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.CanSelectTile(pTile))
        {
            return;
        }

        GetTileBehaviourfromList(pTile).SetSelectSprite();
    }

    public void HighlightAbilities(BaseUnit pUnit)
    {
        // A unit that cannot act or is dead only gets its own tile reset.
        if (pUnit.CanAct(null) && pUnit.IsAlive)
        {
            int distance = 0;
            var dist = pUnit.MoveRange;
            // The widest of the move, attack and special ranges.
            if (pUnit.AttackRange > dist)
                dist = pUnit.AttackRange;
            if (pUnit.SpecialRange > dist)
                dist = pUnit.SpecialRange;

            // Gathers tiles once, within the widest of the three ranges; with MoveRange 3,
            // AttackRange 1 and SpecialRange 4, the radius is 4.
            List<Tile> tiles = GridHelper.GetTilesAround(pUnit.GetTile(), dist);
            Tile unitTile = pUnit.GetTile();

            List<Ability> movableability = pUnit.abilitiesByType(AbilityType.Move);
            List<Ability> attackeability = pUnit.abilitiesByType(AbilityType.Attack);
            List<Ability> specialeability = pUnit.abilitiesByType(AbilityType.Special);

            //Checking each tile for ability's tile
            foreach (Tile tile in tiles)
            {
                // Each category is tested against its own range, each ability's rangeMin and
                // rangeMax, and its destination check, in the order move, attack, special, so one
                // tile can receive several highlight calls.
                distance = unitTile.GetDistance(tile);
                if (distance <= pUnit.MoveRange)
                {
                    foreach (Ability ability in movableability)
                    {
                        if (Utils.IsBetween(distance, ability.rangeMin, ability.rangeMax) && ability.IsAbilityValidForDest(tile))
                        {
                            HighlightMoveTile(tile);
                        }
                    }
                }
                if (distance <= pUnit.AttackRange)
                {
                    foreach (Ability ability in attackeability)
                    {
                        if (Utils.IsBetween(distance, ability.rangeMin, ability.rangeMax) && ability.IsAbilityValidForDest(tile))
                        {
                            HighlightAttackTile(tile);
                        }
                    }
                }
                if (distance <= pUnit.SpecialRange)
                {
                    foreach (Ability ability in specialeability)
                    {
                        if (Utils.IsBetween(distance, ability.rangeMin, ability.rangeMax) && ability.IsAbilityValidForDest(tile))
                        {
                            HighlightSpecialTile(tile);
                        }
                    }
                }
            }
            //Highlight player tile
            GetTileBehaviourfromList(pUnit.GetTile()).SetSelectSprite();
        }
        else
        {
            GetTileBehaviourfromList(pUnit.GetTile()).ResetState();
        }            
    }

    public void HighlightMove(BaseUnit pUnit)
    {
        var movableAbility = pUnit.abilitiesByType(AbilityType.Move);

        // Passes the tutorial-checked helper as the callback; the attack and special variants
        // differ only in range, ability type and helper.
        TileUtils.AddVisualEffectToTile(GridHelper.GetTilesAround(pUnit.GetTile(), pUnit.MoveRange), movableAbility, HighlightMoveTile);
    }

    public void HighlightAttackRange(BaseUnit pUnit)
    {
        var attackeAbility = pUnit.abilitiesByType(AbilityType.Attack);

        TileUtils.AddVisualEffectToTile(GridHelper.GetTilesAround(pUnit.GetTile(), pUnit.AttackRange), attackeAbility, HighlightAttackTile);
    }

    public void HighlightSpecialRange(BaseUnit pUnit)
    {
        var specialAbilities = pUnit.abilitiesByType(AbilityType.Special);

        TileUtils.AddVisualEffectToTile(GridHelper.GetTilesAround(pUnit.GetTile(), pUnit.SpecialRange), specialAbilities, HighlightSpecialTile);
    }    

    public void HighlightAllTiles()
    {
        // Marks every tile with the move-range sprite; this path has no tutorial check.
        _grid.GetTiles().ForEach(HighlightTileFromList);
    }

    public void HighlightTiles(Card pCard)
    {
        // Hands all tiles and the card to TileUtils, with HighlightTile as the callback.
        TileUtils.AddVisualEffectToTile(_grid.GetTiles(), pCard, HighlightTile);
    }

    #endregion

    #region Clicks

    void OnClick()
    {
        if (!IsLongPress()) return;
        // Clicks that end a drag are ignored.
        if (UICamera.currentTouch.dragStarted) return;

        // Converts the hit point to a tile; touches outside any tile or on an inactive tile are
        // dropped.
        var tile = _grid.GetTileByTouchPosition(UICamera.lastHit.point);        
        if (tile != null && tile.IsActive())
        {
            MessageManager.SendWithArgument<Tile>(EventNames.OnUnitSelect, tile);
        }
    }

    void OnDoubleClick()
    {
        // Uses the same short-press check as OnClick but no drag check.
        if (!IsLongPress()) return;

        var tile = _grid.GetTileByTouchPosition(UICamera.lastHit.point);
        if (tile != null && tile.IsActive())
        {
            MessageManager.SendWithArgument<Tile>("OnDoubleTilePress", tile);
        }
    }

    void OnPressAndHold()
    {
        AndHold();
    }

    void AndHold()
    {
        // A held press reports the tile under the touch as hovered.
        var tile = _grid.GetTileByTouchPosition(UICamera.lastHit.point);
        if (tile != null && tile.IsActive())
        {
            MessageManager.SendWithArgument<Tile>(EventNames.OnUnitMouseOver, tile);
        }
    }

    void OnPress(bool pPressed)
    {
        // Records the press start for IsLongPress and forwards the press state to
        // SmallInfoManager.
        _onPress = pPressed;
        if (pPressed)
            _pressTouchTime = Time.realtimeSinceStartup;

        SmallInfoManager.OnPress(pPressed);
    }

    void OnDrag(Vector2 delta)
    {
        // Drags are only forwarded to SmallInfoManager.
        SmallInfoManager.OnDrag(delta);
    }

    #endregion

    public void BindUnit(BaseUnit unit)
    {
        // Parents the unit under UnitContainer so it renders in the units' panel.
        unit.transform.parent = _unitContainer.transform;
    }

    void HighlightTileFromList(Tile obj)
    {
        GetTileBehaviourfromList(obj).SetMoveRangeSprite();
    }

    /// <summary>
    /// Every tile drops its selection and range highlight.
    /// </summary>
    public void ResetSelecting()
    {
        // Visits every tile; tiles whose view cannot be found are skipped.
        foreach (Tile tile in _grid.GetTiles())
        {
            TileBehaviour view = GetTileBehaviourfromList(tile);
            if (view != null)
            {
                view.ResetState();
            }
        }
    }
}
