/// <summary>
/// Pairs a preset unit's id and path with its UnitInfo and BaseUnitData for JSON loading and
/// saving. FromJson keeps each field's current value when its key is absent. ToJsonObject writes
/// every field and hands the two nested objects to the serializer whole.
/// </summary>
public class BaseUnitCache : JsonInterface
{
	// UID
	public int UID;
	public string path;

	// UnitInfo
	public UnitInfo unit = new UnitInfo();

	// BaseUnitData
	public BaseUnitData baseData = new BaseUnitData();

	public override void FromJson(System.Collections.Hashtable data)
	{
		if (data.Contains("UID"))
			UID = (int)data["UID"];
		if (data.Contains("path"))
			path = (string)data["path"];

		// UnitInfo
		if (data.Contains("unit"))
			unit = MiniJsonExtensions.toObject<UnitInfo>((System.Collections.Hashtable)data["unit"]);

		// BaseUnitData
		if (data.Contains("baseData"))
			baseData = MiniJsonExtensions.toObject<BaseUnitData>((System.Collections.Hashtable)data["baseData"]);
	}

	public override void ToJsonObject(System.Collections.Hashtable data)
	{
		data["UID"] = (int)UID;
		data["path"] = (string)path;


		data["unit"] = unit;

		data["baseData"] = baseData;
	}
}
