using UnityEngine;

/// <summary>
/// A game command that hands a variable to a callback; executing passes newValue and undoing
/// passes the earlier value.
/// </summary>
public class SetCustomVariable : GameCommand
{
    public string variable;
    public object value;
    public object newValue;

    public Callback<string, object> onVariableSet;

    public void SetOnVariableSetCallback(Callback<string, object> callback)
    {
        onVariableSet = callback;
    }

    protected override void executeCommand(Callback callback)
    {
        if (onVariableSet != null)
        {
            onVariableSet(variable, newValue);
        }
        // callback runs whether or not a handler is set, so the command sequence always moves on.
        callback();
    }

    protected override void undoCommand(Callback callback)
    {
        if (onVariableSet != null)
        {
            onVariableSet(variable, value);
        }
        callback();
    }
}
