/*
 * Holds a position, a scale and a metadata value, and maps them to and from a Hashtable under the
 * keys "point", "diagonal" and "curve". Clone copies the position and the metadata through their
 * own copy calls.
 */
using System.Collections;

public class AreaCell : JsonInterface
{
	public Point Position;
	public float Scale;
	public ApplicationValue Metadata = new ApplicationValue();

	public AreaCell()
	{
	}

	public AreaCell Clone()
	{
		AreaCell res = new AreaCell();
		res.Position = new Point(Position);
		res.Metadata = Metadata.Clone();
		res.Scale = Scale;
		return res;
	}

	/// <summary>
	/// A key missing from src leaves its field unchanged.
	/// </summary>
	override public void FromJson(Hashtable src)
	{
		if (src.Contains("point"))
		{
			Position = ((Hashtable) src["point"]).toObject<Point>();
		}
		if (src.Contains("diagonal"))
		{
			Metadata = new ApplicationValue((Hashtable) src["diagonal"]);
		}
		if (src.Contains("curve"))
		{
			Scale = (float)src.GetFloat("curve");
		}
	}

	override public void ToJsonObject(Hashtable dst)
	{
		dst["point"] = Position;
		dst["diagonal"] = Metadata;
		dst["curve"] = Scale;
	}
}
