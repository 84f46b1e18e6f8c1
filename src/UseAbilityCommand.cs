using UnityEngine;


public class UseAbilityCommand : GameCommand
{

    /// <summary>
    /// The source and target caches need no loading, so both continue at once.
    /// </summary>
    protected override void OnSourceCache(Callback callback)
    {
        callback.Invoke();
    }

    protected override void OnTargetCache(Callback callback)
    {
        callback.Invoke();
    }
}
