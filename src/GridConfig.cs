/*
 * Converts a grid's size, hex flag, placed items and blocked points to and from a Hashtable form
 * for JSON.
 */
using System;


[Serializable]
public class GridConfig : JsonInterface
{

	public int width = 11;
	public int high = 9;
	public GridItem[] items;
	public Point[] blocked;
	public bool hex = true;
	
	
	
	/// <summary>
	/// Reads only the keys present in the table; missing keys keep their current values, so width
	/// 11, high 9 and hex true remain the defaults.
	/// </summary>
	public override void FromJson(System.Collections.Hashtable item)
	{
		// grid
		if (item.Contains("width")) width = (int)item["width"];

		if (item.Contains("high")) high = (int)item["high"];

		if (item.Contains("hex")) hex = (bool)item["hex"];
		
		if (item.Contains("items")) {
			items = ((System.Collections.ArrayList)item["items"]).toArray<GridItem>();
		}
		
		if (item.Contains("blocked")) {
			blocked = ((System.Collections.ArrayList)item["blocked"]).toArray<Point>();
		}
	}
	
	public override void ToJsonObject(System.Collections.Hashtable item)
	{
		item["width"]=width;
		item["high"]=high;
		item["hex"]=hex;
		item["items"]=items;
		item["blocked"]=blocked;
	}
}
