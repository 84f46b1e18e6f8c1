/*
 * Describes one item placed on a grid: a pattern, its occupied points, unit data, id, team,
 * mirroring and rotation, converted to and from a Hashtable form for JSON.
 */
using System;
using System.Collections;

[Serializable]
public class GridItem : JsonInterface
{
	public String pattern;
	public Point[] size;
	public BaseUnitData unit;	
	public int id = 0;	
	public Team team = Team.NONE;	
	public Mirroring mirroring = Mirroring.inverted;
	public int rotation = 0;
	
	
	/// <summary>
	/// Keys absent from the table leave their fields unchanged. Team and mirroring arrive as ints
	/// and are cast to their enums.
	/// </summary>
	public override void FromJson(System.Collections.Hashtable item)
	{
		// grid
		if (item.Contains("pattern")) pattern = (string)item["pattern"];

		if (item.Contains("team")) team = (Team)(int)item["team"];

		if (item.Contains("mirroring")) mirroring = (Mirroring)(int)item["mirroring"];
		
		if (item.Contains("size")) {
			size = ((System.Collections.ArrayList)item["size"]).toArray<Point>();
		}
		
		if (item.Contains("unit")) {
			unit = ((System.Collections.Hashtable)item["unit"]).toObject<BaseUnitData>();
		}
		
		if (item.Contains("id")) {
			id = (int)item["id"];
		}
		
		if (item.Contains("rotation")) {
			rotation = (int)item["rotation"];
		}
	}
	
	/// <summary>
	/// Stores enums, arrays and the unit object as they are; their conversion is left to whatever
	/// serializes the table.
	/// </summary>
	public override void ToJsonObject(System.Collections.Hashtable item)
	{
		
		item["pattern"]=pattern;
		item["team"]=team;
		item["mirroring"]=mirroring;
		item["size"]=size;
		item["unit"]=unit;
		item["id"]=id;
		item["rotation"]=rotation;
	}
	
	
	

}
