/*
 * Holds a list of effect definitions edited on the object; lookup returns the first with that
 * name, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsContainer : MonoBehaviour
{
    public List<EffectData> effects = new List<EffectData>();

    public EffectData FindDataByName(string name)
    {
        return effects.Find(x => x.name == name);
    }
}
