/*
 * Holds a grid coordinate as q and r, with rf and zf derived from r whenever r is set. Points
 * compare and hash by q and r only, read and write JSON under those keys, and add component-wise.
 * PointByAngle turns the point's world offset from the origin tile by a grid-fitted angle, keeping
 * its length.
 */
using System;
using System.Collections;
using UnityEngine;

public class Point : JsonInterface
{
	public int q;
	
	public Point()
	{
	}
	
	public Point(Point p)
		:this()
	{
		this.q = p.q;
		this.r = p.r;
	}
	
	public Point(int q, int r)
		:this()
	{
		this.q = q;
		this.r = r;
		
	}
	
	
	public Point(Hashtable hashtable) : base (hashtable)
	{
	}
	
	int _r;
	/// <summary>
	/// Setting r also recomputes rf and zf, so r must be changed through this property, not through
	/// _r.
	/// </summary>
	public int r
	{
		get{return _r;}
		set
		{
			_r = value;
			rf = MathUtils.CalculateXFromQR (_r);
			zf = MathUtils.CalculateZFromR (_r);
		}
	}
	
	public int rf;
	public int zf;
	
	/// <summary>
	/// Half the row r rounded down (toward negative infinity), as the offset-row distance uses it.
	/// </summary>
	public int HalfRowFloor
	{
		// Dividing by 2.0 avoids integer division, which truncates toward zero: for r = -3 this
		// gives -2, where -3 / 2 would give -1.
		get{return (int)Math.Floor(_r / 2.0);}
	}
	
	/// <summary>
	/// Half the row r rounded up (toward positive infinity).
	/// </summary>
	public int HalfRowCeil
	{
		get{return (int)Math.Ceiling(_r / 2.0);}
	}
	
	#region
	
	public override string ToString ()
	{
		return string.Format ("[Point: q={0}, r={1}]", q, r);
	}
	
	public Vector3 PointByAngle(int angle)
	{
		if (this == Point.origoPoint) {
			return Vector3.zero;
		}
		angle = Utils.FitAngleByGridType(angle);
		
		// On offset rows of a grid with a shifted first row the point is moved by SecondPoint
		// before it is placed.
		Vector3 fromOrigoVector = GridManager.Instance.Grid.GetTilePadding(
			GridManager.Instance.Grid.IsOffset(r) && GridManager.Instance.Grid.ShiftFirstRow ? 
			this + Point.SecondPoint : this) - GridManager.Instance.Grid.GetTilePadding (origoPoint);		
		
		// Vector3.Angle is unsigned; the z sign makes it signed, and adding 0.5 before truncating
		// rounds it, so 44.6 becomes 45, before the turn is added.
		angle += (int)(Vector3.Angle(fromOrigoVector, Vector3.right) + 0.5f) * (fromOrigoVector.z < 0 ? -1 : 1);
		
		return new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), 0, Mathf.Sin(Mathf.Deg2Rad * angle)) * fromOrigoVector.magnitude;
	}
	
	public override bool Equals(object p)
	{
		if (System.Object.ReferenceEquals(p, null)) {
			return false;
		}
		var nonNullP = p as Point;
		if (System.Object.ReferenceEquals (nonNullP, null)) {
			return false;
		} else {
			return q == nonNullP.q && r == nonNullP.r;
		}
	}
	
	public bool Equals(Point p)
	{
		if (System.Object.ReferenceEquals(p, null)) {
			return false;
		}
		return q == p.q && r == p.r;
	}
	
	public override int GetHashCode ()
	{
		// Equal points always hash alike; (1, 2) and (2, 1) also share hash 3.
		return q ^ r;
	}
	
	public static Point origoPoint {
		get {
			return new Point (0, 0);
		}
	}
	
	public static Point SecondPoint {
		get{
			return new Point (1, 0);
		}
	}
	
	#endregion
    #region JSON
    public override void FromJson(Hashtable json)
    {
    	if (json.Contains ("q")) {
        	q = (int)json["q"];
    	}
    	if (json.Contains ("r")) {
        	r = (int)json["r"];
    	}
    }
    
    public override void ToJsonObject(Hashtable json)
    {
    	json["q"] = q;
    	json["r"] = r;
    }
    #endregion
	#region Operators
	
	public static Point operator +(Point a, Point b){ return new Point(a.q + b.q, a.r + b.r);}
	/// <summary>
	/// Both operands are dereferenced, so neither may be null here; Equals handles null.
	/// </summary>
	public static bool operator ==(Point a, Point b){ return a.q == b.q && a.r == b.r;}
	public static bool operator !=(Point a, Point b){ return a.q != b.q || a.r != b.r;}
	
	#endregion
}
