/*
 * A unit event action that, when executed, sets on GameController whether units may be selected
 * and which identifiers the selection uses. Both fields round-trip through JSON under keys named
 * after them.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UnitSelection : UnitEventAction
{
    public string[] unitIdentifiers;
    public bool AllowSelection = true;

    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        GameController.Instance.AllowUnitSelection = AllowSelection;
        GameController.Instance.unitSelectionIdentifiers = unitIdentifiers;
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        // A missing key keeps the current value, so the defaults stay: true for AllowSelection and
        // null for unitIdentifiers.
        if (json.Contains("AllowSelection"))
            AllowSelection = (bool) json["AllowSelection"];
        if (json.Contains("unitIdentifiers"))
            unitIdentifiers = MiniJsonExtensions.asArray<string>((ArrayList) json["unitIdentifiers"]);
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);
        json["AllowSelection"] = AllowSelection;
        json["unitIdentifiers"] = unitIdentifiers;
    }
}
