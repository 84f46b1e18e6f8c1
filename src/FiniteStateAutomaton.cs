/// <summary>
/// Runs one state at a time: Update asks the current state to process, and its result keeps it,
/// replaces it or ends it.
/// </summary>
public class FiniteStateAutomaton
{
	StateBase _current;
	bool _wasRun;
	object _owner;

	public FiniteStateAutomaton(object a_owner)
	{
		SetRun(true);
		_current = null;
		SetOwner(a_owner);
	}

	/// <summary>
	/// Returns true only for an InternalError result (a result nobody filled in), which is logged as an error and ends the machine.
	/// </summary>
	private bool SetState(StateBase a_state, StateResult a_result)
	{
		if (a_result.ResultCode != StateResult.Code.InternalError)
		{
			return false;
		}

		DebugUtils.LogError("StateBase method must return some code");

		if (a_state != null)
		{
			DebugUtils.LogError("Unhandled state result");
		}

		return true;
	}

	private void ProcessStateResult(StateResult a_result)
	{
		if (!SetState(_current, a_result))
		{
			if (a_result.ResultCode == StateResult.Code.Terminate)
			{
				// Terminate leaves the machine with no state, so Empty becomes true.
				SetState(null);
			}
			else if (a_result.ResultCode == StateResult.Code.RunNewState)
			{
				StateBase nextState = a_result.NextState;

				// The payload is handed over before SetState, so the new state already has it during
				// OnStart and OnUpdate.
				if (a_result.Payload != null)
				{
					nextState.OnMessage(a_result.Payload);
				}

				SetState(nextState);
			}
		}
		else
		{
			SetState(null);
		}
	}

	public string GetCurrentStateName()
	{
		if (_current != null)
		{
			return _current.GetName();
		}
		return null;
	}

	/// <summary>
	/// Order is: old state RunExitCallback, new state OnStart, swap, old state RunEnterCallback, new
	/// state OnUpdate. The old state is still current while the new one runs OnStart.
	/// </summary>
	public void SetState(StateBase a_state)
	{
		SetRun(true);

		if (_current != null)
		{
			_current.RunExitCallback(this);
		}

		if (a_state != null)
		{
			a_state.OnStart(this);
		}

		StateBase tempState = _current;
		_current = a_state;

		if (tempState != null)
		{
			tempState.RunEnterCallback(this);
			tempState = null;
		}

		if (_current != null)
		{
			_current.OnUpdate(this);
		}

		// While replays are skipped, every state except idle is told to skip (Enter) right after
		// OnUpdate.
		if (_current != null && GameController.Instance.SkipReplay && !(_current is IdleState))
		{
			_current.Enter(this);
		}
	}

	public void Update()
	{
		if (_current != null)
		{
			StateResult result = _current.Run(this);
			ProcessStateResult(result);
		}
	}

	public StateBase CurrentState
	{
		get
		{
			return _current;
		}
	}

	/// <summary>
	/// True once the machine has been run and no state is left; the constructor already marks it
	/// run.
	/// </summary>
	public bool Empty
	{
		get
		{
			return IsWasRun && null == _current;
		}
	}

	public bool IsWasRun
	{
		get
		{
			return _wasRun;
		}
	}

	private void SetRun(bool a_wasRun)
	{
		_wasRun = a_wasRun;
	}

	public object Owner
	{
		get
		{
			return _owner;
		}
	}

	private void SetOwner(object a_owner)
	{
		_owner = a_owner;
	}
}
