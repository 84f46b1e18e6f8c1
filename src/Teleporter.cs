/*
 * TeleportState carries a teleporter's angular velocity, its hands, hook and hero angles, the time
 * of the teleport, and the ids of the last and next entry points. It copies these to and from
 * MiniJson hashtables. Teleporter derives from BaseCharacter and adds no members of its own.
 */
using UnityEngine;

public class TeleportState : JsonInterface
{
    public float angularVelocity;
    public float handsAngle;
    public float hookAngle;
    public float heroAngle;
    public float teleportedTime;
    /// <summary>
    /// Both ids start out empty, so ToJsonObject writes strings even when they were never set.
    /// </summary>
    public string lastEntryPointId = string.Empty;
    public string nextEntryPointId = string.Empty;

    public TeleportState()
    {
    }

    public TeleportState(System.Collections.Hashtable data) : base(data)
    {
    }

    public override void FromJson(System.Collections.Hashtable jsonData)
    {
        // Every key is optional. Missing keys leave the current value untouched, so reading
        // partial data into an existing state updates only the fields present.
        if (jsonData.Contains("angularVelocity"))
        {
            angularVelocity = MiniJsonExtensions.GetFloat(jsonData, "angularVelocity");
        }
        if (jsonData.Contains("handsAngle"))
        {
            handsAngle = MiniJsonExtensions.GetFloat(jsonData, "handsAngle");
        }
        if (jsonData.Contains("hookAngle"))
        {
            hookAngle = MiniJsonExtensions.GetFloat(jsonData, "hookAngle");
        }
        if (jsonData.Contains("heroAngle"))
        {
            heroAngle = MiniJsonExtensions.GetFloat(jsonData, "heroAngle");
        }
        if (jsonData.Contains("teleportedTime"))
        {
            teleportedTime = MiniJsonExtensions.GetFloat(jsonData, "teleportedTime");
        }
        if (jsonData.Contains("lastEntryPointId"))
        {
            // The direct cast expects a string, and any other non-null value throws
            // InvalidCastException.
            lastEntryPointId = (string)jsonData["lastEntryPointId"];
        }
        if (jsonData.Contains("nextEntryPointId"))
        {
            nextEntryPointId = (string)jsonData["nextEntryPointId"];
        }
    }

    public override void ToJsonObject(System.Collections.Hashtable jsonData)
    {
        // All seven keys are written every time, whatever values the fields hold.
        jsonData["angularVelocity"] = angularVelocity;
        jsonData["handsAngle"] = handsAngle;
        jsonData["hookAngle"] = hookAngle;
        jsonData["heroAngle"] = heroAngle;
        jsonData["teleportedTime"] = teleportedTime;
        jsonData["lastEntryPointId"] = lastEntryPointId;
        jsonData["nextEntryPointId"] = nextEntryPointId;
    }
}

public class Teleporter : BaseCharacter
{
}
