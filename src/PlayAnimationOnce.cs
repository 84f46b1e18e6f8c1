/*
 * A unit event action that plays a named animation once on a character, with name, speed and fade
 * time read from and written to a JSON hashtable.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayAnimationOnce : UnitEventAction
{
    public string name;
    public float speed;
    public float fadeTime;

    protected override void Execute(BaseUnit call)
    {
        base.Execute(call);
        // Only characters have an animation controller here, so other units log an error and
        // nothing plays.
        if (!(call is BaseCharacter))
        {
            DebugUtils.LogError("Action PlayAnimationOnce works only with BaseCharacter");
            return;
        }

        // A null or empty name only logs a warning.
        if (!string.IsNullOrEmpty(name))
        {
            (call as BaseCharacter).animationController.PlayAnimationOnce(name, speed, fadeTime);
        }
        else
        {
            DebugUtils.LogWarning("Animation name not defined");
        }
    }

    public override void FromJson (Hashtable json)
    {
        base.FromJson (json);

        // Absent keys leave the current field values unchanged.
        if (json.Contains("name"))
        {
            name = (string)json["name"];
        }
        if (json.Contains("speed"))
        {
            speed = json.GetFloat("speed");
        }
        if (json.Contains("fadeTime"))
        {
            fadeTime = json.GetFloat("fadeTime");
        }
    }

    public override void ToJsonObject (Hashtable json)
    {
        base.ToJsonObject(json);
        json["name"] = name;
        json["speed"] = speed;
        json["fadeTime"] = fadeTime;
    }
}
