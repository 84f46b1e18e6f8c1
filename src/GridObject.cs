public abstract class GridObject
{
    /// <summary>
    /// Public mutable field; changing it also changes X, Y and ToString.
    /// </summary>
    public Point Point;
    public GridObject(Point aPoint)
    {
        Point = aPoint;
    }

    public GridObject(int aX, int aY) : this(new Point(aX, aY)) { }

    public int X { get { return Point.X; } }
    public int Y { get { return Point.Y; } }

    public override string ToString()
    {
        return string.Format("[{0}, {1}]", X, Y);
    }

    
}
