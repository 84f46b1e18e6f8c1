/*
 * Fades a unit's renderers in or out through the alpha of their _TintColor, while scaling its
 * shadow between a tiny size and full size. Begin adds or reuses the component, records the full
 * alpha and shadow size, switches every material to one shader, and sets the two ranges. OnUpdate
 * interpolates both each frame. Up cuts a fade short by snapping the shadow and firing the
 * finished callbacks. m_OldAlpha persists on the component between calls, so the order of Begin
 * calls decides what full alpha means.
 */
using UnityEngine;

/// <summary>
/// Tween the unit's alpha and shadow scale.
/// </summary>
public class BaseUnitTweener : UITweener
{   
    private Shader m_OldShader;
    private BaseUnit m_TweenUnit;
    /// <summary>
    /// Full alpha that a fade-in returns to; it is kept across Begin calls so an interrupted
    /// fade-out can fade back to it.
    /// </summary>
    private float m_OldAlpha = 1.0f;
    /// <summary>
    /// Gate for capturing m_OldShader and m_OldAlpha in Begin; only the five-argument Begin changes
    /// it.
    /// </summary>
    private bool m_IsSaveOldShader = true;

    public bool isUp = true;
    public float fromAlpha = 1.0f;
    public float toAlpha = 1.0f;
    public Vector3 fromScaleShadow = new Vector3(1f, 1f, 1f);
    public Vector3 toScaleShadow = new Vector3(1f, 1f, 1f);

    public Vector3 shadowScale
    {
        get
        {
            if (m_TweenUnit.shadow != null)
            {
                return m_TweenUnit.shadow.transform.localScale;
            }
            return Vector3.zero;
        }
        set
        {
            if (m_TweenUnit.shadow != null)
            {
                // z is pinned to 1 whatever the interpolated value holds.
                m_TweenUnit.shadow.transform.localScale = new Vector3(value.x,value.y,1f);
            }
        }
    }

    /// <summary>
    /// Reads alpha from the main renderer's first material only, but writes it to every material of
    /// the main renderer and of each extra renderer, keeping their RGB.
    /// </summary>
    public float unitAlpha
    {
        get
        {
            return m_TweenUnit.mainRenderer.material.GetColor("_TintColor").a;
        }
        set
        {
            for (int i = 0; i < m_TweenUnit.mainRenderer.materials.Length; i++)
            {
                Color tempColor = m_TweenUnit.mainRenderer.materials[i].GetColor("_TintColor");
                tempColor.a = value;
                m_TweenUnit.mainRenderer.materials[i].SetColor("_TintColor", tempColor);
            }

            foreach (Renderer rend in m_TweenUnit.renderers)
            {
                for (int i = 0; i < rend.materials.Length; i++)
                {
                    Color tempColor = rend.materials[i].GetColor("_TintColor");
                    tempColor.a = value;
                    rend.materials[i].SetColor("_TintColor", tempColor);
                }
            }
        }
    }

    void Awake()
    {
        m_TweenUnit = GetComponent<BaseUnit>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        unitAlpha = Mathf.Lerp(fromAlpha, toAlpha, factor);
        shadowScale = Vector3.Lerp(fromScaleShadow, toScaleShadow, factor);
    }

    public static void Up(BaseUnit unit)
    {
        BaseUnitTweener unitFx = unit.GetComponent<BaseUnitTweener>();
        if (unitFx == null)
        {
            return;
        }


        Vector3 tempOldScaleShadow = Vector3.one;
        if (unit.shadow != null)
        {
            tempOldScaleShadow = unit.shadow.transform.localScale;
        }
        // The shadow value read above is replaced here. A component that was fading in snaps the
        // shadow to full size (one); one that was fading out snaps it to 0.01 by 0.01.
        if (unitFx.isUp)
        {
            tempOldScaleShadow = Vector3.one;
        }
        else
        {
            tempOldScaleShadow = new Vector3(0.01f, 0.01f, 1f);
        }

        EventDelegate.Add(unitFx.onFinished, delegate()
        {
            if (unit.shadow != null)
            {
                unit.shadow.transform.localScale = tempOldScaleShadow;
            }
        }, true);
        // Fires the callbacks immediately, so the shadow snaps now rather than at the tween's end.
        EventDelegate.Execute(unitFx.onFinished);
    }

    public static BaseUnitTweener Begin(BaseUnit unit,float duration,float delay,bool isUpAlpha)
    {
        Vector3 tempOldScaleShadow = Vector3.one;
        if (unit.shadow != null)
        {
            tempOldScaleShadow = unit.shadow.transform.localScale;
        }

        BaseUnitTweener unitFx = unit.GetComponent<BaseUnitTweener>();
        // Read before this component is reconfigured. During a fade-out the material's alpha is
        // partway to 0, so it is not re-saved as full alpha. For example, with full alpha 1.0 and
        // a fade-out that has reached 0.3, a new fade-in still ends at 1.0, not 0.3.
        bool wasFadingOut = unitFx != null && !unitFx.isUp;
        if (unitFx != null)
        {
            // Uses the running tween's full-size end rather than the shadow's current mid-tween
            // scale.
            if (unitFx.isUp)
            {
                tempOldScaleShadow = unitFx.toScaleShadow;
            }
            else
            {
                tempOldScaleShadow = unitFx.fromScaleShadow;
            }
        }
        
        BaseUnitTweener t = UITweener.Begin<BaseUnitTweener>(unit.gameObject, duration);
        t.isUp = isUpAlpha;
        if (t.m_IsSaveOldShader)
        {
            t.m_OldShader = unit.mainRenderer.material.shader;
            if (!wasFadingOut)
            {
                t.m_OldAlpha = unit.mainRenderer.material.GetColor("_TintColor").a;
            }
        }


        foreach (Material mat in unit.mainRenderer.materials)
        {
            // Every material of the main and extra renderers gets the same shader, loaded once per
            // material; m_OldShader keeps the main material's previous shader.
            mat.shader = ResourcesHelper.Load("Shaders/Bright_Day-Night") as Shader;
        }

        foreach (Renderer rend in unit.renderers)
        {
            foreach (Material mat in rend.materials)
            {
                mat.shader = ResourcesHelper.Load("Shaders/Bright_Day-Night") as Shader;
            }
        }

        // Fade-in: alpha and shadow start at zero and tiny now, before any delay, then rise to the
        // saved alpha and shadow size.
        if (isUpAlpha)
        {
            t.fromAlpha = 0f;
            t.toAlpha = t.m_OldAlpha;
            t.fromScaleShadow = new Vector3(0.001f, 0.001f, 1f);
            t.toScaleShadow = tempOldScaleShadow;

            Color tempColor = unit.mainRenderer.material.GetColor("_TintColor");
            tempColor.a = 0f;
            unit.mainRenderer.material.SetColor("_TintColor", tempColor);

            foreach (Renderer rend in unit.renderers)
            {
                tempColor = rend.material.GetColor("_TintColor");
                tempColor.a = 0f;
                rend.material.SetColor("_TintColor", tempColor);
            }

            if (unit.shadow != null)
            {
                unit.shadow.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
            }
        }
        else
        {
            // Fade-out starts from the saved full alpha, not the current one. After an interrupted
            // fade-in, m_OldAlpha was just re-read, so a fade-in stopped at 0.3 fades out from
            // 0.3.
            t.toAlpha = 0f;
            t.fromAlpha = t.m_OldAlpha;
            t.toScaleShadow = new Vector3(0.001f, 0.001f, 1f);
            t.fromScaleShadow = tempOldScaleShadow;
        }
        t.delay = delay;
        EventDelegate.Add(t.onFinished, delegate()
        {
        }, true);

        return t;
    }

    public static BaseUnitTweener Begin(BaseUnit unit, float duration, float delay, bool isUpAlpha, bool isSaveOldShader)
    {
        Vector3 tempOldScaleShadow = Vector3.one;
        if (unit.shadow != null)
        {
            tempOldScaleShadow = unit.shadow.transform.localScale;
        }

        BaseUnitTweener unitFx = unit.GetComponent<BaseUnitTweener>();
        if (unitFx != null)
        {
            if (unitFx.isUp)
            {
                tempOldScaleShadow = unitFx.toScaleShadow;
            }
            else
            {
                tempOldScaleShadow = unitFx.fromScaleShadow;
            }
        }

        BaseUnitTweener t = UITweener.Begin<BaseUnitTweener>(unit.gameObject, duration);
        t.isUp = isUpAlpha;
        if (t.m_IsSaveOldShader)
        {
            t.m_OldShader = unit.mainRenderer.material.shader;
            // Unlike the four-argument Begin, alpha is re-read even during a fade-out, so a
            // fade-in started then ends at the partial alpha.
            t.m_OldAlpha = unit.mainRenderer.material.GetColor("_TintColor").a;
        }


        foreach (Material mat in unit.mainRenderer.materials)
        {
            mat.shader = ResourcesHelper.Load("Shaders/Bright_Day-Night") as Shader;
        }

        foreach (Renderer rend in unit.renderers)
        {
            foreach (Material mat in rend.materials)
            {
                mat.shader = ResourcesHelper.Load("Shaders/Bright_Day-Night") as Shader;
            }
        }

        if (isUpAlpha)
        {
            t.fromAlpha = 0f;
            t.toAlpha = t.m_OldAlpha;
            t.fromScaleShadow = new Vector3(0.001f, 0.001f, 1f);
            t.toScaleShadow = tempOldScaleShadow;

            Color tempColor = unit.mainRenderer.material.GetColor("_TintColor");
            tempColor.a = 0f;
            unit.mainRenderer.material.SetColor("_TintColor", tempColor);

            foreach (Renderer rend in unit.renderers)
            {
                tempColor = rend.material.GetColor("_TintColor");
                tempColor.a = 0f;
                rend.material.SetColor("_TintColor", tempColor);
            }

            if (unit.shadow != null)
            {
                unit.shadow.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
            }
        }
        else
        {
            t.toAlpha = 0f;
            t.fromAlpha = t.m_OldAlpha;
            t.toScaleShadow = new Vector3(0.001f, 0.001f, 1f);
            t.fromScaleShadow = tempOldScaleShadow;
        }
        t.delay = delay;
        // Set after the capture above, so false only stops later Begin calls on this object from
        // capturing the shader and alpha again.
        t.m_IsSaveOldShader = isSaveOldShader;
        EventDelegate.Add(t.onFinished, delegate()
        {
        }, true);

        return t;
    }


}
