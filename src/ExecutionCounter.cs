/// <summary>
/// Once a character's action is done, runs the abilities of the units it reached that are due at
/// the given execution frequencies, then hands each unit to the callback.
/// </summary>
public class ExecutionCounter
{
	private static readonly ExecutionCounter _instance = new ExecutionCounter();

	public static ExecutionCounter Instance
	{
		get { return _instance; }
	}

	public void OnAbilityExecuted(EffectTargets targets, Callback<BaseUnit> callback, params ExecutionFrequency[] frequencies)
	{
		for (int i = 0; targets != null && i < targets.size; i++)
		{
			if (targets[i].unit != null)
			{
				OnAbilityExecuted(targets[i].unit, callback, frequencies);
			}
		}
	}

	public void OnAbilityExecuted(BaseUnit unit, Callback<BaseUnit> callback, params ExecutionFrequency[] frequencies)
	{
		foreach (ExecutionFrequency frequency in frequencies)
		{
			unit.OnExecute(frequency, (Callback)null);
		}
		if (callback != null)
		{
			callback(unit);
		}
	}
}
