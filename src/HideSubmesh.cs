using System;
using System.Collections;

/// <summary>
/// Tutorial action that hides one named submesh on the unit; the name is read from and written to
/// the "M" key.
/// </summary>
public class HideSubmesh : UnitEventAction
{
	public string mesh;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		unit.RotationSubMesh(mesh, false);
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
