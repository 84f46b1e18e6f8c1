/*
 * Fades a saw's blur sprite in and out with iTween color tweens. OnEnable makes it fully
 * transparent. OnShowBlurEvent tweens its color to opaque white over 0.6 seconds and
 * OnHideBlurEvent tweens it to transparent white over 0.3 seconds, each starting from the current
 * color. iTween reports each step by calling SM_OnColorUpdated by name, and that method applies
 * the value to the sprite.
 */
using System.Collections;
using UnityEngine;

public class SawController : MonoBehaviour
{
    public SpriteRenderer sawBlur;

    public void OnEnable()
    {
        Color color = this.sawBlur.color;
        color.a = 0.0f;
        this.sawBlur.color = color;
    }

    public void OnShowBlurEvent()
    {
        Color color = Color.white;
        var hashtable = new Hashtable();

        hashtable.Add((object) "from", (object) this.sawBlur.color);
        hashtable.Add((object) "to", (object) color);
        hashtable.Add((object) "time", (object) 0.6f);
        hashtable.Add((object) "onupdate", (object) "SM_OnColorUpdated");

        iTween.ValueTo(this.gameObject, hashtable);
    }

    public void OnHideBlurEvent()
    {
        Color color = Color.white;
        color.a = 0.0f;

        var hashtable = new Hashtable();

        hashtable.Add((object) "from", (object) this.sawBlur.color);
        hashtable.Add((object) "to", (object) color);
        hashtable.Add((object) "time", (object) 0.3f);
        hashtable.Add((object) "onupdate", (object) "SM_OnColorUpdated");

        iTween.ValueTo(this.gameObject, hashtable);
    }

    public void SM_OnColorUpdated(Color val)
    {
        this.sawBlur.color = val;
    }
}
