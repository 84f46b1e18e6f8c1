/*
 * Undoable command that moves the in-game camera to its stored pose, and back again on undo,
 * calling the callback right after each move.
 */
using UnityEngine;

public class StoreCameraStateCommand : GameCommand
{
    public Vector3 cameraPosition;
    public Quaternion cameraRotation;
    public Vector3 targetPosition;

    protected override void executeCommand(Callback aCallback)
    {
        InGameCamera.Instance.Goto(this);

        aCallback();
    }

    protected override void undoCommand(Callback aCallback)
    {
        InGameCamera.Instance.Back(this);

        aCallback();
    }
}
