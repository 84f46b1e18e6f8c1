using System;
using System.Collections;

/// <summary>
/// Tutorial action carrying a submesh name, which is read from and written to the "M" key.
/// </summary>
public class HideSubmesh : UnitEventAction
{
	public string mesh;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		unit.SetMeshActive(mesh, active: true);
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains((object)"M"))
		{
			mesh = (string)json[(object)"M"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		json[(object)"M"] = mesh;
	}
}
