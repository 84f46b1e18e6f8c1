/*
 * Applies the same effect-and-pointer marking as UnitPointer to any given unit from outside it.
 * The effect goes into that unit's EffectManager, and the pointer follows that unit's balloon
 * target.
 */
using System;
using UnityEngine;

public class UnitPointerMeneger {
    public GameObject pointerOnUnit;

    bool hasPointer;
    GameObject pointer;
    Camera camera;


    /// <summary>
    /// One manager tracks one pointer. A second call for a different unit is ignored until
    /// RemoveUnitArrows runs.
    /// </summary>
    public void UsePointerOnUnit(BaseUnit unit)
    {
        if (hasPointer)
            return;

        EffectData effectInf = new EffectData();
        effectInf.name = "unitPointer";
        effectInf.prefabPath = "Scenes/PvE/Particles/UFX - Diabolical- fire ball (prefab with effects)";
        effectInf.isLocal = true;
        unit.EffectManager.Add(effectInf);

        pointer = NGUITools.AddChild(HUDRoot.pointersOnUnitsContainer, ResourcesHelper.Load("Scenes/PvE/Info/PointerOnUnitPrefab") as GameObject);
        pointer.GetComponent<UIFollow2>().target = unit.BalloonTarget;
        pointer.GetComponent<UIFollow2>().NeedZoom = true;
        hasPointer = true;
    }

    /// <summary>
    /// Pass the unit marked earlier: the effect is removed from this unit's EffectManager by name,
    /// while the pointer destroyed is whichever one this manager holds.
    /// </summary>
    public void RemoveUnitArrows(BaseUnit unit)
    {
        unit.EffectManager.Remove("unitPointer");
        UnityEngine.Object.Destroy(pointer);
        hasPointer = false;
    }
}
