/*
 * Animates a unit's transform scale between two vectors as a UITweener attached to the unit. Begin
 * adds or reuses the component, picks the full-size end point, and sets the direction and delay.
 * OnUpdate then interpolates the scale each frame. Up ends things early by firing the finished
 * callbacks.
 */
using UnityEngine;

/// <summary>
/// Tween the unit's scale.
/// </summary>
public class BaseUnitScaleTweener : UITweener
{
    private BaseUnit m_scaleUnit;

    public Vector3 fromScale = new Vector3(1f, 1f, 1f);
    public Vector3 toScale = new Vector3(1f, 1f, 1f);
    public bool isUp = true;

    public Vector3 Scale
    {
        get 
        { 
            return m_scaleUnit.gameObject.transform.localScale;
        }
        set
        {
            m_scaleUnit.gameObject.transform.localScale = new Vector3(value.x, value.y, value.z);
        }
    }

    void Awake()
    {
        // Caches the sibling BaseUnit; Scale reads and writes its transform, so the component must
        // sit on a BaseUnit's object.
        m_scaleUnit = GetComponent<BaseUnit>();
    }
	
    protected override void OnUpdate(float factor, bool isFinished)
    {
        Scale = Vector3.Lerp(fromScale, toScale, factor);
    }

    public static void Up(BaseUnit unit)
    {
        BaseUnitScaleTweener unitScaleFx = unit.GetComponent<BaseUnitScaleTweener>();
        if (unitScaleFx == null)
        {
            return;
        }


        Vector3 tempOldScale = Vector3.one;
        if (unit.shadow != null)
        {
            tempOldScale = unit.transform.localScale;
        }
        if (unitScaleFx.isUp)
        {
            tempOldScale = Vector3.one;
        }
        else
        {
            tempOldScale = new Vector3(0.01f, 0.01f, 0.01f);
        }

        EventDelegate.Add(unitScaleFx.onFinished, delegate()
        {
        }, true);
        // Runs the onFinished callbacks now, without waiting for the tween to end.
        EventDelegate.Execute(unitScaleFx.onFinished);
    }

    public static BaseUnitScaleTweener Begin(BaseUnit unit, float duration,float delay,bool isUpScale)
    {
        Vector3 tempOldScale = Vector3.one;
        tempOldScale = unit.transform.localScale;

        // An existing tweener may be mid-animation, so its full-size end is used instead of the
        // current scale. For example, when it is growing from 0.001 toward 1.5 and has reached
        // 0.6, the full size taken is 1.5.
        BaseUnitScaleTweener unitScaleFx = unit.GetComponent<BaseUnitScaleTweener>();
        if (unitScaleFx != null)
        {
            if (unitScaleFx.isUp)
            {
                tempOldScale = unitScaleFx.toScale;
            }
            else
            {
                tempOldScale = unitScaleFx.fromScale;
            }
        }

        BaseUnitScaleTweener t = UITweener.Begin<BaseUnitScaleTweener>(unit.gameObject, duration);
        t.isUp = isUpScale;
        if (isUpScale)
        {
            t.fromScale = new Vector3(0.001f, 0.001f, 0.001f);
            t.toScale = tempOldScale;
            // Shrinks the object at once so it does not show at full size during the delay.
            unit.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }
        else
        {
            t.toScale = new Vector3(0.001f, 0.001f, 0.001f);
            t.fromScale = tempOldScale;
        }
        t.delay = delay;
        EventDelegate.Add(t.onFinished, delegate()
        {
        }, true);

        return t;
    }




}
