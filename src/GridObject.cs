/// <summary>
/// Base for anything placed on the grid: it holds a Point, exposes its q and r as X and Y, and
/// prints them as "[X, Y]".
/// </summary>
public abstract class GridObject
{
    public Point Location;
    public GridObject(Point aPoint)
    {
        Location = aPoint;
    }

    public GridObject(int aX, int aY) : this(new Point(aX, aY)) { }

    public int X { get { return Location.q; } }
    public int Y { get { return Location.r; } }

    public override string ToString()
    {
        return string.Format("[{0}, {1}]", X, Y);
    }

    
}
