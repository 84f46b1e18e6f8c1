/*
 * Marks this unit for the player. On Start it adds a local fire-ball effect named "unitPointer"
 * and a HUD pointer that follows its balloon target with zoom; on disable it removes both.
 */
using UnityEngine;

public class UnitPointer :BaseUnit {

    // Name of the unit prefab that carries this component; the tutorial creates pointers by it.
    public const string UNIT_POINTER = "UnitPointer";

    public GameObject pointerOnUnit;
    /// <summary>
    /// Stops a second Start-time call from adding another effect and pointer.
    /// </summary>
    bool hasPointer;
    GameObject pointer;
    Camera camera;


    public void UsePointerOnUnit()
    {
        if (hasPointer)
            return;

        EffectData effectInf = new EffectData();
        effectInf.name = "unitPointer";
        effectInf.prefabPath = "Scenes/PvE/Particles/UFX - Diabolical- fire ball (prefab with effects)";
        effectInf.isLocal = true;
        EffectManager.Add(effectInf);

        pointer = NGUITools.AddChild(HUDRoot.pointersOnUnitsContainer, ResourcesHelper.Load("Scenes/PvE/Info/PointerOnUnitPrefab") as GameObject);
        pointer.GetComponent<UIFollow2>().target = BalloonTarget;
        pointer.GetComponent<UIFollow2>().NeedZoom = true;
        hasPointer = true;
    }

    /// <summary>
    /// Removes the effect by name and destroys the pointer; OnDisable calls it after the base
    /// handler.
    /// </summary>
    public void StopUsePointerOnUnit()
    {
        EffectManager.Remove("unitPointer");
        Destroy(pointer);
        hasPointer = false;
    }



    void Start () {
        UsePointerOnUnit();
	}


    protected override void OnDisable()
    {
        base.OnDisable();
        StopUsePointerOnUnit();
    }

    public static bool IsUnitPointer(BaseUnit unit)
    {
        return unit is UnitPointer;
    }
}
