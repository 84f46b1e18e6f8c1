/*
 * A unit event action that copies its settings into a new EffectData and hands it to the calling
 * unit's effect manager; the same settings round-trip through a JSON hashtable.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayEffect : UnitEventAction
{
    public string effectId;
    public string prefabPath = string.Empty;
    public bool isLocal;
    public string socket = string.Empty;
    public float delay;
    /// <summary>
    /// A definition with no duration key keeps float.MaxValue.
    /// </summary>
    public float duration = float.MaxValue;
    public bool immortal;

    protected override void Execute(BaseUnit call)
    {
        base.Execute(call);
        // A fresh EffectData is built on each call, so every execution adds its own entry.
        EffectData data = new EffectData();
        data.name = effectId;
        data.prefabPath = prefabPath;
        data.socket = socket;
        data.delay = delay;
        data.duration = duration;
        data.isLocal = isLocal;
        data.immortal = immortal;
        call.EffectManager.Add(data);
    }

    public override void FromJson (Hashtable json)
    {
        base.FromJson (json);

        // Absent keys leave fields at their defaults, such as the empty prefab path and socket;
        // the bool casts throw if a value is stored as another type.
        if (json.Contains("effectId"))
        {
            effectId = (string)json["effectId"];
        }
        if (json.Contains("prefabPath"))
        {
            prefabPath = (string)json["prefabPath"];
        }
        if (json.Contains("isLocal"))
        {
            isLocal = (bool)json["isLocal"];
        }
        if (json.Contains("socket"))
        {
            socket = (string)json["socket"];
        }
        if (json.Contains("delay"))
        {
            delay = json.GetFloat("delay");
        }
        if (json.Contains("duration"))
        {
            duration = json.GetFloat("duration");
        }
        if (json.Contains("immortal"))
        {
            immortal = (bool)json["immortal"];
        }
    }

    /// <summary>
    /// Writes every field, defaults included, under the same keys FromJson reads.
    /// </summary>
    public override void ToJsonObject (Hashtable json)
    {
        base.ToJsonObject(json);
        json["effectId"] = effectId;
        json["prefabPath"] = prefabPath;
        json["isLocal"] = isLocal;
        json["socket"] = socket;
        json["delay"] = delay;
        json["duration"] = duration;
        json["immortal"] = immortal;
    }
}
