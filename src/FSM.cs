/// <summary>
/// Result a state returns from Run: what the automaton does next and, when a new state runs, which
/// state and which payload.
/// </summary>
public struct StateResult
{
	/// <summary>
	/// The numeric values do not follow the order of declaration.
	/// </summary>
	public enum Code
	{
		InternalError = 0,
		InvalidStateId = -1,
		KeepCurrentState = 1,
		RunNewState = 3,
		Terminate = 2
	}

	public Code ResultCode;

	public StateBase NextState;

	public object Payload;

	/// <summary>
	/// Shared, read-only results. Being a struct, each use gets a copy.
	/// </summary>
	public static readonly StateResult TerminateResult = new StateResult(Code.Terminate);

	public static readonly StateResult KeepCurrentStateResult = new StateResult(Code.KeepCurrentState);

	public StateResult(StateResult stateResult)
	{
		this = (StateResult)stateResult.MemberwiseClone();
	}

	public StateResult(Code _code)
	{
		ResultCode = _code;
		NextState = null;
		Payload = null;
	}

	public StateResult(Code _code, StateBase newStateToRun)
	{
		ResultCode = _code;
		NextState = newStateToRun;
		Payload = null;
	}

	public StateResult(Code _code, StateBase newStateToRun, object _argument)
	{
		ResultCode = _code;
		NextState = newStateToRun;
		Payload = _argument;
	}
}
/// <summary>
/// A state of a FiniteStateAutomaton. On a change: the old state's RunExitCallback, the new state's
/// OnStart, the swap, the old state's RunEnterCallback, the new state's OnUpdate (once), and while
/// replays are skipped Enter, which skips the state. Run is asked on every Update of the automaton.
/// </summary>
public abstract class StateBase
{
	public Callback EnterCallback;

	public Callback ExitCallback;

	public abstract string GetName();

	public abstract StateResult Run(FiniteStateAutomaton owner);

	public virtual void OnMessage(object evt)
	{
	}

	public virtual void OnStart(FiniteStateAutomaton owner)
	{
	}

	public virtual void OnUpdate(FiniteStateAutomaton owner)
	{
	}

	public virtual void OnPause(FiniteStateAutomaton owner)
	{
	}

	public virtual void OnResume(FiniteStateAutomaton owner)
	{
	}

	/// <summary>
	/// Each callback runs at most once. It is cleared afterwards, so the next entry runs it again
	/// only if it is assigned again.
	/// </summary>
	public virtual void RunEnterCallback(FiniteStateAutomaton owner)
	{
		if (EnterCallback != null)
		{
			EnterCallback();
			EnterCallback = null;
		}
	}

	public virtual void RunExitCallback(FiniteStateAutomaton owner)
	{
		if (ExitCallback != null)
		{
			ExitCallback();
			ExitCallback = null;
		}
	}

	public abstract void Enter(FiniteStateAutomaton owner);
}
