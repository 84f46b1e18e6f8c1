using UnityEngine;


public class UseAbilityCommand : GameCommand
{

    /// <summary>
    /// Neither direction has anything to load, so both continue at once.
    /// </summary>
    protected override void executeCommand(Callback callback)
    {
        callback.Invoke();
    }

    protected override void undoCommand(Callback callback)
    {
        callback.Invoke();
    }
}
