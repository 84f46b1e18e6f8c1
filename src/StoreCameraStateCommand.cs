using UnityEngine;

/// <summary>
/// Moves the in-game camera on execute and back on undo, passing itself as the stored transform.
/// </summary>
public class StoreCameraStateCommand : GameCommand
{
    public Vector3 cueSourcePosition;
    public Quaternion cueSourceRotation;
    public Vector3 cueSourceScale;

    protected override void Execute(Callback aCallback)
    {
        InGameCamera.Instance.Goto(this);

        // The callback runs synchronously right after the camera call, so the command never waits
        // on the camera.
        aCallback();
    }

    protected override void UnExecute(Callback aCallback)
    {
        InGameCamera.Instance.Back(this);

        aCallback();
    }
}
