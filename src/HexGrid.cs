using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HexGrid
{
    public List<Tile> tiles = new List<Tile>();

    private float gridX = 10f, gridY, xShift = 10f;
    private float grid_size_X, grid_size_Y_local, grid_size_Z;
    private float hex_height, hex_width, hex_full_width;
    private float initial_y_padding, internal_x_padding, internal_y_padding;
    private float tile_side_length, tile_hypotenuse;
    private Point[] emptyHexes;
    private int gridWidth, gridHeight;
    private bool shiftFirstRow;
    bool loadingInProgress = false;
    bool networkIterationState = false;

    public HexGrid()
    {
        Width = 5;
        Height = 5;
        ShiftFirstRow = false;

        IsLoading = false;
        IsNetworkLoading = false;
    }

    #region properties

    public int Width //cells
    {
        get { return gridWidth; }
        protected set { gridWidth = value; }
    }

    public int Height //cells
    {
        get { return gridHeight; }
        protected set { gridHeight = value; }
    }

    public bool ShiftFirstRow
    {
        get { return shiftFirstRow; }
        protected set { shiftFirstRow = value; }
    }

    public float hexHeight
    {
        get { return tile_side_length; }
    }

    public float hextWith
    {
        get { return hex_width; }
    }

    public float paddingTop
    {
        get { return hex_full_width; }
    }

    public float paddingSide
    {
        get { return hex_height; }
    }

    public bool IsLoading
    {
        get { return loadingInProgress; }
        protected set { loadingInProgress = value; }
    }

    public bool IsNetworkLoading
    {
        get { return networkIterationState; }
        protected set { networkIterationState = value; }
    }
    #endregion

    #region Grid size methods

    public void SetGridTileSize(Vector3 size)
    {
        gridX = size.x;
        gridY = size.y;
        xShift = size.z;
    }

    /// <summary>
    /// Gets the size of the tiles
    /// </summary>
    /// <returns>Size of the tiles as Vector</returns>
    public Vector3 GetGridTileSize()
    {
        return new Vector3(gridX, gridY, xShift);
    }

    private void CalculateGridSizeParameters()
    {
        CalculateGridSize();
        InitializeGrid();
    }

    private void CalculateGridSize()
    {

        // The side length comes from the larger of gridX and xShift. With both at 10, the side is
        // 5, the hypotenuse 7.5, hex_width about 4.33, hex_height 10 and hex_full_width about
        // 8.66.
        tile_side_length = Mathf.Max(gridX, xShift) / 2;
        tile_hypotenuse = 1.5f * tile_side_length;
        // This is the height of a 30-60-90 triangle, so it equals side * sqrt(3) / 2 (5 gives
        // about 4.33).
        hex_width = Mathf.Sqrt(tile_side_length * tile_side_length - (tile_side_length / 2) * (tile_side_length / 2));
        hex_height = 2 * tile_side_length;
        hex_full_width = 2 * hex_width;

        grid_size_X = Mathf.Sqrt(3) * tile_side_length * Width;
        grid_size_Y_local = gridY;
        // Each row adds 1.5 sides and the last row adds half a side more. Height 5 with side 5
        // gives 5 * 8 = 40, and Width 5 gives an X size of about 43.3.
        grid_size_Z = tile_side_length * (1.5f * Height + .5f);
    }

    public Vector3 GetGridSize()
    {
        return new Vector3(grid_size_X, grid_size_Y_local, grid_size_Z);
    }

    private Vector3 GetGridParameters()
    {
        // This origin moves tile (0,0) so that the grid as a whole is centred on zero in X and Z.
        Vector3 gridOrigin = new Vector3(gridX / 2 - grid_size_X / 2, grid_size_Y_local / 2 + gridY / 2, -grid_size_Z / 2 + xShift / 2);
        return gridOrigin;
    }

    #endregion

    #region Padding methods

    /// <summary>
    /// Gets the padding of the next tile from a given position
    /// </summary>
    /// <param name="tile">Current tile</param>
    /// <returns>Vector of the padding for the next tile</returns>
    public Vector3 GetTilePadding(Tile tile)
    {
        return GetTilePadding(tile.Location);
    }

    /// <summary>
    /// Gets the padding of the next tile from a given point
    /// </summary>
    /// <param name="p">Point of the current tile</param>
    /// <returns>Vector of the padding for the next tile</returns>
    public Vector3 GetTilePadding(Point p)
    {
        Vector2 v = new Vector2(p.q, p.r);
        return GetTilePadding(v);
    }

    /// <summary>
    /// Gets the padding of the next tile with a grid point of the current tile vector2
    /// </summary>
    /// <param name="gridPoint">Grid point of the current tile</param>
    /// <returns>Vector3 of the next tile</returns>
    public Vector3 GetTilePadding(Vector2 gridPoint)
    {
        Vector3 origin = GetGridParameters();
        float rowOffset = 0;
        // Which rows take the half-tile shift depends on shiftFirstRow, and this test has to stay
        // the same as the one in InitializeGrid.
        if ((!shiftFirstRow && gridPoint.y % 2 != 0) || 
            (shiftFirstRow && gridPoint.y % 2 == 0))
        {
            rowOffset = gridX / 2;
        }

        float xPadding = (gridPoint.x * gridX) + origin.x + rowOffset;
        // Rows sit three quarters of xShift apart because hexes interlock. With xShift 10, row 2
        // lies 15 past origin.z.
        float zPadding = origin.z + (gridPoint.y * xShift) * .75f;
        return new Vector3(xPadding, 0, zPadding);
    }

    /// <summary>
    /// Distance between the centres of two neighbouring tiles of a row.
    /// </summary>
    public float TileSize
    {
        get { return gridX; }
    }

    public bool IsOffset(int col)
    {
        // The parameter is named col but callers pass a row index. Note that the parity test here
        // is the reverse of the one in GetTilePadding.
        return (shiftFirstRow && col % 2 != 0) || (!shiftFirstRow && (col & 1) == 0);
    }

    #endregion

    public Point GetGridPointFromTouchPosition(Vector3 hexPosition)
    {
        //In a rectangular grid we can easily determine the column
        //by diving the position by the tile-width and flooring the value.
        //for the row we can do the equivalent with the height.
        //However we need to check if we are not on the corner spot of the hex tile
        //because those 'ruin' the perfect rectangle

        int row, col;
        float width, height, relativeX, relativeY;
        Vector3 origin = GetGridParameters();

        //set the position relative to the origin
        relativeX = (hexPosition.x - origin.x + hex_width);
        // The half-hex offsets make the floor divisions below measure from a tile's corner rather
        // than from its centre.
        relativeY = (hexPosition.z - origin.z + tile_side_length);

        // width is the height of the slanted edge band (10 - 7.5 = 2.5 with side 5). height is
        // that band's slope, 2.5 / 4.33, about 0.577 (tan 30°).
        width = hex_height - tile_hypotenuse;
        height = (float)(width / hex_width);

        //get the column
        col = (int)Mathf.Floor(relativeX / hex_full_width);

        //get the row
        row = (int)Mathf.Floor(relativeY / tile_hypotenuse);

        //remove the left overs
        Vector2 adjustedMouse = new Vector2(relativeX - (col * hex_full_width), relativeY - (row * tile_hypotenuse));

        //looking at the diagonal line cutting off our adjusted mouse values
        if (IsOffset(row))
        {
            //in the offset tiles we have a row that goes -, / , -, / , -

            //take the diagonal line and set it over the smaller of the corners in a formula
            if (adjustedMouse.y < (-height * adjustedMouse.x) + width)
            { 
                // This is the lower-left corner of an offset row, so the point belongs to the
                // previous column and the previous row.
                col--;
                row--;
            }
            else if (adjustedMouse.y < (height * adjustedMouse.x) - width)
            {
                row--;
            }
        }
        else
        {
            if (adjustedMouse.x >= hex_width)
            {
                if (adjustedMouse.y < (-height * adjustedMouse.x) + (width * 2))
                {
                    row--;
                }
            }
            else
            {

                if (adjustedMouse.y < (height * adjustedMouse.x))
                {
                    row--;
                }
                else
                {
                    col--;
                }
            }
        }
       
        return new Point(col, row);      
    }

    #region Grid Initialization methods

    /// <summary>
    /// Initializes the grid.
    /// </summary>
    private void InitializeGrid()
    {
        // The float loops run from -1 to Height inclusive, and from -1 to w inclusive, which gives
        // a ring of border tiles around the real grid. In C#, -1 % 2 is -1, so row -1 counts as
        // odd.
        for (float i = -1; i <= Height; ++i)
        {
            float w = Width;
            
            if ((!shiftFirstRow && i % 2 != 0) || 
                (shiftFirstRow && i % 2 == 0))
            {
                // Shifted rows lose one tile when a full row plus the half-tile shift would be
                // wider than the grid. The defaults give 5.5 * 10 = 55 > 43.3, so the row is
                // shortened.
                if ((Width + 0.5) * gridX > grid_size_X)
                {
                    w--;
                }
            }

            for (float j = -1; j <= w; ++j)
            {
                Tile tile = new Tile((int)j, (int)i, this);
                tiles.Add(tile);

                // Border tiles and listed empty hexes are kept in the list but made impassable, so
                // neighbour lookups along the edge still find a tile.
                if (i < 0 || i >= Height ||
                    j < 0 || j >= w ||
                    emptyHexes != null && emptyHexes.Contains(tile.Location))
                {
                    tile.IsWalkable = false;
                    tile.SetActive(false);
                }
            }
        }

        // Neighbours are linked only once every tile exists, because each tile searches the
        // complete list.
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].FindNeighbours(tiles);
        }
    }
    #endregion

    #region Get Grid Functions


    public List<Tile> GetTiles()
    {
        return tiles;
    }

    /// <summary>
    /// The units standing on the grid's tiles, tile by tile.
    /// </summary>
    public List<BaseUnit> GetUnits()
    {
        List<BaseUnit> units = new List<BaseUnit>();
        for (int i = 0; i < tiles.Count; i++)
        {
            units.AddRange(tiles[i].GetUnits());
        }
        return units;
    }

    /// <summary>
    /// Gets the tile by grid position.
    /// </summary>
    /// <returns>The tile by grid position.</returns>
    /// <param name="col">Column.</param>
    /// <param name="row">Row.</param>
    public Tile GetTileByGridPosition(int col, int row)
    {
        return GetTileByGridPosition(new Point(col, row));
    }

    /// <summary>
    /// Gets the tile by grid position.
    /// </summary>
    /// <returns>The tile by grid position.</returns>
    /// <param name="point">Point.</param>
    public Tile GetTileByGridPosition(Point point)
    {
        // Find returns null when no tile has that position, for example when a touch falls outside
        // the grid.
        return tiles.Find(delegate (Tile currentTile)
        {
            return currentTile.Location == point;
        });
    }

    /// <summary>
    /// Gets the tile by touch position.
    /// </summary>
    /// <returns>The tile by touch position.</returns>
    /// <param name="touchPosition">Touch position.</param>
    public Tile GetTileByTouchPosition(Vector3 touchPosition)
    {
        return GetTileByGridPosition(GetGridPointFromTouchPosition(touchPosition));
    }

    #endregion




    #region Load the grid
    /// <summary>
    /// Loads the grid data and the units on it.
    /// </summary>
    /// <param name="data">Data</param>
    public void LoadFromTextAsset(TextAsset data)
    {
		if (data == null)
			return;
        LoadFromString(data.text);
    }

    /// <summary>
    /// Loads the grid data and the units on it from a string
    /// </summary>
    /// <param name="data">Data</param>
    public void LoadFromString(string data)
    {
        Hashtable hashtable = MiniJsonExtensions.hashtableFromJson(data);
        HexGridData hexGridData = new HexGridData(hashtable);
        LoadFromInterface(hexGridData);
    }

    public void LoadFromInterface(HexGridData data)
    {
        // Both loading flags stay set while the units below are created, and they are cleared
        // before MakeUnitsPassive runs.
        IsLoading = true;
        IsNetworkLoading = true;

        Height = data.Height;
        Width = data.Width;
        shiftFirstRow = data.shiftFirstRow;
        emptyHexes = data.EmptyTiles;
        // The tiles are built before any unit is instantiated, so the units' data can refer to
        // tiles that already exist.
        CalculateGridSizeParameters();

        foreach (HexGridItemData hexGridItemData in data.gridItems)
        {
            // A typeID of 0 or less creates nothing.
            if (hexGridItemData.typeID > 0)
            {
                string filePath = BaseUnitCacheManager.Instance.parserUnitCache(hexGridItemData.typeID).path;
                GameObject source = ResourcesHelper.LoadPrefab(hexGridItemData.Team, filePath);
                GameObject reflectedGameObject = (GameObject)GameObject.Instantiate(source);
                BaseUnit baseUnit = reflectedGameObject.GetComponent<BaseUnit>();
                baseUnit.Load_BaseUnitData(hexGridItemData);
                EventManager.TriggerEvent(EventConstants.NEW_UNIT_Created, baseUnit);
            }
        }

        IsLoading = false;
        IsNetworkLoading = false;
        BaseUnit.MakeUnitsPassive();
    }

    /// <summary>
    /// Updates the units on the grid from the data
    /// </summary>
    /// <param name="data">Data.</param>
    public void LoadUnits(HexGridData data)
    {
        foreach (HexGridItemData hexGridItemData in data.gridItems)
        {
            // This only updates units that already exist and carry a positive Id. An Id that has
            // no live unit is skipped, and nothing gets created.
            if (hexGridItemData.typeID > 0 && hexGridItemData.id > 0)
            {
                BaseUnit baseUnit = BaseUnit.FindUnitById(hexGridItemData.id);
                if (baseUnit != null)
                {
                    baseUnit.Update(hexGridItemData);
                }
            }
        }
    }

    public void NotifyGridDataChanged(string obj)
    {
    }

    /// <summary>
    /// Saves the grid and the units on it. Creates the data that can be written to a file.
    /// </summary>
    /// <returns>The grid Data Interface</returns>
    public HexGridData SaveGridData()
    {
        HexGridData data = new HexGridData();
        data.Height = Height;
        data.Width = Width;
        data.shiftFirstRow = shiftFirstRow;
        data.EmptyTiles = emptyHexes;
        data.gridItems = BaseUnit.GetAllUnitsData();
        return data;
    }
    #endregion

    #region Load from unity editor

    /// <summary>
    /// Used for loading units on this grid from Unity Editor. 
    /// Uses the grid data object instead of the data file that is used in new grid building.
    /// </summary>
    /// <param name="data">Data</param>
    public void LoadFromEditor(GridConfig data)
    {
        IsLoading = true;
        // A null config falls back to a default GridConfig, so the grid is still built.
        if (data == null)
        {
            data = new GridConfig();
        }

        // A config carries no row shift, so the grid keeps its own.
        Width = data.width;
        Height = data.high;
        emptyHexes = data.blocked;
        CalculateGridSizeParameters();

        for (int i = 0; i < data.items.Length; i++)
        {
            ReadTerrainTile(data.items[i]);
        }
        IsLoading = false;
        BaseUnit.MakeUnitsPassive();
    }

    /// <summary>
    /// Reads the data for terrain tiles that needs to be loaded.
    /// </summary>
    /// <param name="gridItem">Data</param>
    private void ReadTerrainTile(GridItem gridItem)
    {
        if (string.IsNullOrEmpty(gridItem.pattern))
        {
            DebugUtils.LogError("Grid item has empty prefab name!");
            return;
        }

        if (gridItem.size.Length == 0)
        {
            DebugUtils.LogError("Grid item has no grid reference!");
            return;
        }

        // One of the reference points is chosen at random, and the mirrored copy uses that same
        // point so the two placements stay paired.
        Point gridPoint = gridItem.size[Random.Range(0, gridItem.size.Length)];
        ReadTerrainTile(gridItem, gridPoint, false);

        if (gridItem.mirroring != Mirroring.none)
        {
            ReadTerrainTile(gridItem, gridPoint, true);
        }
    }

    private void ReadTerrainTile(GridItem item, Point gridPoint, bool reflected)
    {
        Team team = item.team;
        // A mirrored copy goes to the opposing side. NONE stays NONE.
        if (reflected && item.mirroring != Mirroring.none && team != Team.NONE)
        {
            team = team == Team.TEAM_2 ? Team.TEAM_1 : Team.TEAM_2;
        }

        GameObject source = ResourcesHelper.LoadPrefab(team, item.pattern);
        if (source == null)
        {
            DebugUtils.LogError("Prefab for file " + item.pattern + " can't be found!");
            return;
        }
        GameObject reflectedGameObject = (GameObject)GameObject.Instantiate(source);

        Point reflectedPoint = new Point(gridPoint);
        if (reflected && item.mirroring != Mirroring.none)
        {
            // Mirroring is across the vertical axis, and non-offset rows hold one tile less. With
            // Width 5, x = 0 becomes 4 on an offset row and 3 on another row.
            reflectedPoint.q = Width - (IsOffset(reflectedPoint.r) ? 1 : 2) - reflectedPoint.q;
            if (item.mirroring == Mirroring.inverted)
            {
                // Inverted mirroring also flips the row, so with Height 5, row 0 becomes row 4.
                reflectedPoint.r = Height - 1 - reflectedPoint.r;
            }
        }

        BaseUnit baseUnit = reflectedGameObject.GetComponent<BaseUnit>();
        if (baseUnit == null)
        {
            DebugUtils.LogError("The object " + reflectedGameObject.name + " placed for " + item.pattern + " doesn't have a BaseUnit script!");
            return;
        }

        baseUnit.ResetUnit();
        // Each editor-placed unit takes the next value of the shared counter, so IDs rise across
        // every load that uses it.
        baseUnit.ID = BaseUnit.lastUID = BaseUnit.lastUID + 1;
        baseUnit.team = team;
        if (item.unit != null)
        {
            // The AI data is flagged as a cache copy before LoadJsonData reads it.
            item.unit.UnitGUIDisCacheAICopy = true;
        }
        baseUnit.Load_BaseUnitData(item.unit);
        // GetTileByGridPosition returns null when the mirrored point has no tile, and that null is
        // passed to SetTile.
        baseUnit.SetTile(GetTileByGridPosition(reflectedPoint));

        if (reflected && item.mirroring != Mirroring.none)
        {
            // Mirrored units face the reflected direction, so a rotation of 30 becomes 150.
            reflectedGameObject.transform.localEulerAngles = (Vector3.up) * ((180) - item.rotation);
        }
        else
        {
            reflectedGameObject.transform.localEulerAngles = (Vector3.up) * (item.rotation);
        }

        EventManager.TriggerEvent(EventConstants.NEW_UNIT_Created, baseUnit);
    }
    #endregion

    public void RemoveAllTiles()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            List<BaseUnit> units = tiles[i].GetUnits();
            // This destroys only the units that stand on tiles. emptyHexes and the size fields are
            // kept, and the tiles are rebuilt on the next load.
            for (int j = units.Count - 1; j >= 0; j--)
            {
                GameObject.Destroy(units[j].gameObject);
            }
        }
        tiles.Clear();
    }
}


public class HexGridData : JsonInterface
{
    public int Width;
    public int Height;
    public bool shiftFirstRow;
    public Point[] EmptyTiles;

    public List<HexGridItemData> gridItems = new List<HexGridItemData>();

    public HexGridData()
    {
    }

    public HexGridData(Hashtable jsonObject)
        : base(jsonObject)
    {
    }

    public HexGridData CloneWithoutUnitControllers()
    {
        HexGridData hexGridData = new HexGridData();
        hexGridData.Width = Width;
        hexGridData.Height = Height;
        hexGridData.shiftFirstRow = shiftFirstRow;
        // The clone shares the EmptyTiles array with this object rather than copying it.
        hexGridData.EmptyTiles = EmptyTiles;

        List<HexGridItemData> list1 = new List<HexGridItemData>();
        List<HexGridItemData> list2 = new List<HexGridItemData>();
        foreach (HexGridItemData data in gridItems)
        {
			// Items whose typeID is above 9000 go first in the clone. Both groups keep their
			// original order.
			if (data.typeID > 9000)
			{
				list1.Add(data.Clone());                
			}
			else
			{
				list2.Add(data.Clone());                
			}
        }
        hexGridData.gridItems.AddRange(list1);
        hexGridData.gridItems.AddRange(list2);
        return hexGridData;
    }

    #region Json Interface Methods
    public override void FromJson(Hashtable jsonObject)
    {
        // A key that is missing leaves the field's current value unchanged.
        if (jsonObject.Contains("Width"))
        {
            Width = (int)jsonObject["Width"];
        }

        if (jsonObject.Contains("Height"))
        {
            Height = (int)jsonObject["Height"];
        }

        if (jsonObject.Contains("shiftFirstRow"))
        {
            shiftFirstRow = (bool)jsonObject["shiftFirstRow"];
        }

        if (jsonObject.Contains("EmptyTiles"))
        {
            EmptyTiles = MiniJsonExtensions.toArray<Point>((ArrayList)jsonObject["EmptyTiles"]);
        }

        if (jsonObject.Contains("gridItems"))
        {
            gridItems = MiniJsonExtensions.toList<HexGridItemData>((ArrayList)jsonObject["gridItems"]);
        }
    }

    public override void ToJsonObject(Hashtable jsonObject)
    {
        jsonObject["Width"] = Width;
        jsonObject["Height"] = Height;
        jsonObject["shiftFirstRow"] = shiftFirstRow;
        jsonObject["EmptyTiles"] = EmptyTiles;
        jsonObject["gridItems"] = gridItems;
    }

    #endregion
}
