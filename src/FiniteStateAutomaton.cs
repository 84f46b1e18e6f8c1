/// <summary>
/// Runs one state at a time: Step asks the current state to process, and its result keeps it,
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
	/// Returns true only for an Unhandled result, which is logged as an error and ends the machine.
	/// </summary>
	private bool SetState(StateBase a_state, StateResult a_result)
	{
		if (a_result.Code != StateResult.Code.Unhandled)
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
			if (a_result.Code == StateResult.Code.Terminate)
			{
				// Terminate leaves the machine with no state, so Empty becomes true.
				SetState(null);
			}
			else if (a_result.Code == StateResult.Code.RunNewState)
			{
				StateBase nextState = a_result.State;

				// Init data is handed over before SetState, so the new state already has it during
				// Init and Prepare.
				if (a_result.StateInitData != null)
				{
					nextState.SetInitData(a_result.StateInitData);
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
			return _current.GetStateName();
		}
		return null;
	}

	/// <summary>
	/// Order is: old state Terminate, new state Init, swap, old state Cleanup, new state Prepare.
	/// The old state is still current while the new one runs Init.
	/// </summary>
	public void SetState(StateBase a_state)
	{
		SetRun(true);

		if (_current != null)
		{
			_current.Terminate(this);
		}

		if (a_state != null)
		{
			a_state.Init(this);
		}

		StateBase tempState = _current;
		_current = a_state;

		if (tempState != null)
		{
			tempState.Cleanup(this);
			tempState = null;
		}

		if (_current != null)
		{
			_current.Prepare(this);
		}

		// While replays are skipped, every state except idle is told to skip right after Prepare.
		if (_current != null && GameController.Instance.SkipReplay && !(_current is IdleState))
		{
			_current.Skip(this);
		}
	}

	public void Step()
	{
		if (_current != null)
		{
			StateResult result = _current.Process(this);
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
