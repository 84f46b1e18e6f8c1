using System;
using System.Collections.Generic;
using ExpressionEvaluation;
using System.Linq;
using UnityEngine;

public class Tile : GridObject, IHasNeighbours<Tile>
{
    private bool _IsWalkable = true;
    private bool _isDirty = false;
    private HexGrid _grid;

    private BaseUnit _EntranceUnit;
    private bool containsBoostTile;
    private List<BaseUnit> _containedUnits = new List<BaseUnit>(0);
    private bool _isAttackable = true;
    private bool _isActive = true;
    private IEnumerable<Tile> _neighbours;


    public Tile(int a, int b, HexGrid g) : base(a, b)
    {
        SetEntranceUnit(null);
        SetContainsBoostTile(false);
        _grid = g;
    }

    public bool IsWalkable
    {
        get { return _IsWalkable; }
        set { _IsWalkable = value; }
    }

    public bool IsDirty
    {
        get { return _isDirty; }
        set { _isDirty = value; }
    }

    public BaseUnit EntranceUnit
    {
        get { return _EntranceUnit; }
    }

    private void SetEntranceUnit(BaseUnit value)
    {
        _EntranceUnit = value;
    }

    public bool ContainsBoostTile
    {
        get { return containsBoostTile; }
    }

    private void SetContainsBoostTile(bool value)
    {
        containsBoostTile = value;
    }

    public IEnumerable<Tile> AllNeighbours
    {
        get { return _neighbours; }
        set { _neighbours = value; }
    }

    public IEnumerable<Tile> Neighbours
    {
        get { return AllNeighbours.Where(IsWalkableTile); }
    }

    public HexGrid GetGrid()
    {
        return _grid;
    }

    public Tile GetNeighbour(int x, int y)
    {
        return GetNeighbour(new Point(x, y));
    }

    public bool IsNeighbour(Tile t)
    {
        foreach (var n in AllNeighbours)
        {
            if (n == t) return true;
        }

        return false;
    }

    public Tile GetNeighbour(Point p)
    {
        int col = p.q;
        int row = p.r;
        if (col == 0)
        {
            col = p.r;
            row = p.q;
        }
        else if (col < 0)
        {
            col = (this.GetGrid().IsOffset(Location.r) ? -1 : 0);
        }
        else if (col > 0)
        {
            col = (this.GetGrid().IsOffset(Location.r) ? 0 : 1);
        }

        var res = this.GetGrid().GetTileByGridPosition(Location + new Point(col, row));
        return res;
    }

    public void FindNeighbours(List<Tile> neighbours)
    {
        var ns = new List<Tile>();


        foreach (var p in NeighbourOffsets)
        {
            var tile = this.GetNeighbour(p);
            if (tile != null)
            {
                ns.Add(tile);
            }
        }
        AllNeighbours = ns;
    }

    public static List<Point> NeighbourOffsets
    {
        get
        {
            List<Point> rs = new List<Point>();

            //precalculated value, provide an enummerable for all of the neighbours
            rs.Add(new Point(-1, +1));

            rs.Add(new Point(01, +1));

            rs.Add(new Point(00, +1));

            rs.Add(new Point(01, -1));

            rs.Add(new Point(-1, -1));

            rs.Add(new Point(00, -1));
            return rs;
        }
    }

    public bool IsAttackable()
    {
        return _isAttackable;
    }

    public void SetAttackable(bool b)
    {
        _isAttackable = b;
    }

    /// <summary>
    /// Border tiles and the map's blocked hexes are inactive: they stay in the grid for neighbour
    /// lookups but get no view and take no taps.
    /// </summary>
    public bool IsActive()
    {
        return _isActive;
    }

    public void SetActive(bool b)
    {
        _isActive = b;
    }

    private void Refresh()
    {
        IsWalkable = true;
        IsDirty = false;
        SetEntranceUnit(null);
        SetContainsBoostTile(false);

        foreach (var u in _containedUnits)
        {
            var unit = u as EntrancePoint;
            if (unit != null)
            {
                SetEntranceUnit(unit);
            }
            else if (u is BoostUnit)
            {
                SetContainsBoostTile(true);
            }

            if (u.isObstacle)
            {
                if (u.IsAlive || u.IsImmortal)
                {
                    IsWalkable = false;
                }
            }

            if (u.IsDead)
            {
                IsDirty = true;
            }
        }
    }

    public void AddUnit(BaseUnit u)
    {
        if (u.GetTile() == this) 
        {
            return;
        }

        if (u.GetTile() != null) 
        {
            u.GetTile().RemoveUnit(u);
        }

        u.AddListener<BaseUnit>("GridObjectDirty", OnUnitDirty);
        u.AddListener<BaseUnit>("GridObjectDeath", OnUnitDeath);
        _containedUnits.Add(u);
        u.transform.position = GetPosition();

        Refresh();
    }

    public void RemoveUnit(BaseUnit u)
    {
        if (u.GetTile() == this && _containedUnits.Contains(u))
        {
            u.RemoveListener<BaseUnit>("GridObjectDirty", OnUnitDirty);
            u.RemoveListener<BaseUnit>("GridObjectDeath", OnUnitDeath);
            _containedUnits.Remove(u);
            Refresh();
        }
    }

    public List<BaseUnit> GetUnits()
    {
        return _containedUnits;
    }

    public List<BaseUnit> GetUnits(Predicate<BaseUnit> predicate)
    {
        return _containedUnits.FindAll(predicate).ToList();
    }

    public BaseUnit GetUnit()
    {
        return _containedUnits.Find(BaseUnit.IsNotEmpty);
    }

    public bool ContainsUnit(Predicate<BaseUnit> predicate)
    {
        return _containedUnits.Find(predicate) != null;
    }

    private void OnUnitDirty(BaseUnit u)
    {
        Refresh();
    }

    private void OnUnitDeath(BaseUnit u)
    {
        Refresh();
    }

    public int GetAngle(Tile a)
    {
        return GetAngle(a, Vector3.right);
    }

    public int GetAngle(Tile a, Vector3 n)
    {
        Vector3 directionToA = GetDirection(a);
        directionToA.Normalize();
        int angle = (int) (Vector3.Angle(directionToA, n) + 0.5f);
        if (directionToA.z < 0)
            angle = -angle;

        return angle;
    }

    public Vector3 GetPosition()
    {
        if (_grid != null)
            return _grid.GetTilePadding(this);
        return Vector3.zero;
    }

    public Vector3 GetDirection(Tile t)
    {
        return t.GetPosition() - GetPosition();
    }

    public bool CanAttack(Tile end, BaseUnit unit,
        BooleanCallback<Tile, BaseUnit, BaseUnit, BaseUnit, int> blockingTest)
    {
        Tile outBlockingTile = null;
        return CanAttackWithBlocker(end, unit, blockingTest, ref outBlockingTile);
    }

    public bool CanAttackWithBlocker(Tile end, BaseUnit unit,
        BooleanCallback<Tile, BaseUnit, BaseUnit, BaseUnit, int> blockingTest,
        ref Tile outBlockingTile)
    {
        if (end == this)
        {
            return true;
        }

        int x, y;
        var initCol = end.Location.q -
                      Location.q;
        if (GetGrid().ShiftFirstRow)
        {
            initCol = 2*
                            (end.Location.q -
                             Location.q) +
                        Math.Abs(Location.r%2) -
                        Math.Abs(end.Location.r%2);
        }
        else
        {
            initCol = 2*(end.Location.q -
                         Location.q) +
                      Math.Abs(end.Location.r%2) -
                      Math.Abs(Location.r%2);
        }
        int initRow = end.Location.r -
                      Location.r;
        int nx = (initCol >= 0 ? 1 : -1);
        int ny = (initRow >= 0 ? 1 : -1);
        int absInitRow = Math.Abs(initRow);
        int absInitCol = Math.Abs(initCol);
        bool attackExact = ((System.Math.Abs(GetAngle(end)) + 30)%60 == 0);

        Tile prevTile = null;
        Tile nextTile = this;
        outBlockingTile = null;
        Tile tile = null;
        x = -2*absInitCol;
        while (nextTile != end)
        {
            if (x >= 0)
            {
                tile = nextTile.GetNeighbour(-nx, ny);

                x = x - 3*absInitRow - 3*absInitCol;
            }
            else
            {
                x += 3*absInitRow;
                if (x > -absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, ny);
                    x -= 3*absInitCol;
                }
                else if (x < -3*absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, -ny);
                    x += 3*absInitCol;
                }
                else
                {
                    tile = nextTile.GetNeighbour(0, nx);
                    x += 3*absInitRow;
                }
            }

            if (tile == null)
            {
                outBlockingTile = nextTile;
                return false;
            }

            if (tile != end)
            {
                var blockedByFriendly =
                    blockingTest(tile, unit, null, null, default(int))
                    ||
                    tile.GetUnits(delegate(BaseUnit u) { return u.isUntargettable; }).Count > 0
                    ||
                    !tile.IsAttackable();
                if (attackExact)
                {
                    if (prevTile != null)
                    {
                        var prevBlockedByFriendly =
                            blockingTest(nextTile, unit, null, null, default(int))
                            ||
                            nextTile.GetUnits(delegate(BaseUnit u) { return u.isUntargettable; })
                                .Count > 0
                            || !nextTile.IsAttackable();
                        if (prevTile.IsNeighbour(nextTile) && prevTile.IsNeighbour(tile))
                        {
                            if (!prevBlockedByFriendly && !blockedByFriendly)
                            {
                                outBlockingTile = prevTile;
                                return false;
                            }
                        }
                        else
                        {
                            if (!prevBlockedByFriendly)
                            {
                                outBlockingTile = prevTile;
                                return false;
                            }
                            else if (!blockedByFriendly)
                            {
                                outBlockingTile = nextTile;
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    if (!blockedByFriendly)
                    {
                        outBlockingTile = nextTile;
                        return false;
                    }
                }
            }

            prevTile = nextTile;
            nextTile = tile;
            tile = null;
        }

        outBlockingTile = end;
        return true;
    }

    public bool CanAttack(Tile end, BaseUnit unit,
        ExpressionEval blockingTest)
    {
        Tile outBlockingTile = null;
        return CanAttackWithBlocker(end, unit, blockingTest, ref outBlockingTile);
    }

    public bool CanAttackWithBlocker(Tile end, BaseUnit unit,
        ExpressionEval blockingTest,
        ref Tile outBlockingTile)
    {
        if (end == this)
        {
            return true;
        }

        Tile tile;
        int x, y;
        var initCol = end.Location.q -
                      Location.q;
        if (GetGrid().ShiftFirstRow)
        {
            initCol = 2*
                            (end.Location.q -
                             Location.q) +
                        Math.Abs(Location.r%2) -
                        Math.Abs(end.Location.r%2);
        }
        else
        {
            initCol = 2*(end.Location.q -
                         Location.q) +
                      Math.Abs(end.Location.r%2) -
                      Math.Abs(Location.r%2);
        }
        int initRow = end.Location.r -
                      Location.r;
        int nx = (initCol >= 0 ? 1 : -1);
        int ny = (initRow >= 0 ? 1 : -1);
        int absInitRow = Math.Abs(initRow);
        int absInitCol = Math.Abs(initCol);
        bool attackExact = ((Math.Abs(GetAngle(end)) + 30)%60 == 0);

        Tile prevTile = null;
        Tile nextTile = this;
        outBlockingTile = null;
        tile = null;
        x = -2*absInitCol;
        while (nextTile != end)
        {
            if (x >= 0)
            {
                tile = nextTile.GetNeighbour(-nx, ny);

                x = x - 3*absInitRow - 3*absInitCol;
            }
            else
            {
                x += 3*absInitRow;
                if (x > -absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, ny);
                    x -= 3*absInitCol;
                }
                else if (x < -3*absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, -ny);
                    x += 3*absInitCol;
                }
                else
                {
                    tile = nextTile.GetNeighbour(0, nx);
                    x += 3*absInitRow;
                }
            }

            if (tile == null)
            {
                outBlockingTile = nextTile;
                return false;
            }

            if (tile != end)
            {
                blockingTest.ApplyDefaults();
                blockingTest.AddTileFacts(tile, unit, 0);
                var blockedByFriendly =
                    blockingTest.EvaluateBool()
                    ||
                    tile.GetUnits(delegate(BaseUnit u) { return u.isUntargettable; }).Count > 0
                    ||
                    !tile.IsAttackable();
                if (attackExact)
                {
                    if (prevTile != null)
                    {
                        blockingTest.ApplyDefaults();
                        blockingTest.AddTileFacts(nextTile, unit, 0);
                        var prevBlockedByFriendly =
                            blockingTest.EvaluateBool()
                            ||
                            nextTile.GetUnits(delegate(BaseUnit u) { return u.isUntargettable; })
                                .Count > 0
                            || !nextTile.IsAttackable();
                        if (prevTile.IsNeighbour(nextTile) &&
                            prevTile.IsNeighbour(tile))
                        {
                            if (!prevBlockedByFriendly && !blockedByFriendly)
                            {
                                outBlockingTile = prevTile;
                                return false;
                            }
                        }
                        else
                        {
                            if (!prevBlockedByFriendly)
                            {
                                outBlockingTile = prevTile;
                                return false;
                            }
                            else if (!blockedByFriendly)
                            {
                                outBlockingTile = nextTile;
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    if (!blockedByFriendly)
                    {
                        outBlockingTile = nextTile;
                        return false;
                    }
                }
            }

            prevTile = nextTile;
            nextTile = tile;
            tile = null;
        }

        outBlockingTile = end;
        return true;
    }

    private bool IsPassable(Tile t, BaseUnit unit)
    {
        var g = t._IsWalkable;
        var b = false;
        t.GetUnits().ForEach(delegate(BaseUnit i)
        {
            if (i.isUntargettable
#if UNITY_EDITOR
                &&!unit.IsDebugControlled()
#endif
                )
            {
                b = true;
            }
        });

        return g && !b;
    }

    public bool HasLineOfSight(Tile end, BaseUnit unit, ref Tile outBlockingTile)
    {
        if (end == this)
        {
            return true;
        }

        int x, y;
        var initCol = end.Location.q -
                      Location.q;
        if (GetGrid().ShiftFirstRow)
        {
            initCol = 2*
                            (end.Location.q -
                             Location.q) +
                        Math.Abs(Location.r%2) -
                        Math.Abs(end.Location.r%2);
        }
        else
        {
            initCol = 2*
                            (end.Location.q -
                             Location.q) +
                        Math.Abs(end.Location.r%2) -
                        Math.Abs(Location.r%2);
        }
        int initRow = end.Location.r -
                      Location.r;
        int nx = (initCol >= 0 ? 1 : -1);
        int ny = (initRow >= 0 ? 1 : -1);
        int absInitRow = Math.Abs(initRow);
        int absInitCol = Math.Abs(initCol);
        bool attackExact = ((Math.Abs(GetAngle(end)) + 30)%60 == 0);

        Tile nextTile, tile = null;
        Tile prevTile = null;
        nextTile = this;
        bool b;
        x = -2*absInitCol;
        while (nextTile != end)
        {
            if (x >= 0)
            {
                tile = nextTile.GetNeighbour(-nx, ny);

                x = x - 3*absInitRow - 3*absInitCol;
            }
            else
            {
                x += 3*absInitRow;
                if (x > -absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, ny);
                    x -= 3*absInitCol;
                }
                else if (x < -3*absInitCol)
                {
                    tile = nextTile.GetNeighbour(nx, -ny);
                    x += 3*absInitCol;
                }
                else
                {
                    tile = nextTile.GetNeighbour(0, nx);
                    x += 3*absInitRow;
                }
            }

            if (tile == null)
            {
                outBlockingTile = nextTile;
                return false;
            }

            b = tile == end || IsPassable(tile, unit);
            if (attackExact)
            {
                if (prevTile != null)
                {
                    var prevBlockedByFriendly = IsPassable(nextTile, unit);
                    if (prevTile.IsNeighbour(nextTile) &&
                        prevTile.IsNeighbour(tile))
                    {
                        if (!prevBlockedByFriendly && !b)
                        {
                            outBlockingTile = prevTile;
                            return false;
                        }
                    }
                    else
                    {
                        if (!prevBlockedByFriendly)
                        {
                            outBlockingTile = prevTile;
                            return false;
                        }
                        else if (!b)
                        {
                            outBlockingTile = nextTile;
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (!b)
                {
                    outBlockingTile = nextTile;
                    return false;
                }
            }

            prevTile = nextTile;
            nextTile = tile;
            tile = null;
        }

        outBlockingTile = end;
        return true;
    }

    public int GetDistance(Tile to)
    {
        int dy, dx;
        // The rows GetTilePadding shifts right are odd ones without ShiftFirstRow, even ones with
        // it; their half-row rounding differs accordingly.
        if (!GetGrid().ShiftFirstRow)
        {
            dy = to.Location.q -
                 to.Location.HalfRowFloor -
                 (Location.q - Location.HalfRowFloor);
            dx = to.Location.q +
                 to.Location.HalfRowCeil -
                 (Location.q +
                  Location.HalfRowCeil);
        }
        else
        {
            dy = to.Location.q -
                 to.Location.HalfRowCeil -
                 (Location.q -
                  Location.HalfRowCeil);
            dx = to.Location.q +
                 to.Location.HalfRowFloor -
                 (Location.q +
                  Location.HalfRowFloor);
        }

        if ((dy == 0 && dx == 0) || (dy > 0 && dx > 0) || (dy < 0 && dx < 0))
        {
            dy = dy <= 0 ? -dy : dy;
            dx = dx <= 0 ? -dx : dx;
            return dy <= dx ? dx : dy;
        }
        else
        {
            dy = dy <= 0 ? -dy : dy;
            dx = dx <= 0 ? -dx : dx;
            return dy + dx;
        }
    }

    private static bool IsWalkableTile(Tile t)
    {
        return t.IsWalkable;
    }

    /// <summary>
    /// True when the tile lies in the grid's bottom-left quarter: left of its middle column and
    /// below its middle row (row 0 is nearest the camera's bottom edge).
    /// </summary>
    public bool IsBottomLeft
    {
        get { return _grid != null && X * 2 < _grid.Width && Y * 2 < _grid.Height; }
    }

    /// <summary>
    /// The rows and columns of the grid the tile belongs to.
    /// </summary>
    public Area GetArea()
    {
        return _grid != null ? new Area(_grid.Width, _grid.Height) : new Area(0, 0);
    }

    public struct Area
    {
        public readonly int Width;
        public readonly int Height;

        public Area(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// True when the row lies on the grid.
        /// </summary>
        public bool Has(int row)
        {
            return row >= 0 && row < Height;
        }
    }
}
