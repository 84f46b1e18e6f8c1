/// <summary>
/// Brings the match camera to a character for the action it plays, and back. With camera
/// following switched off in the settings, while a replay is skipped, or without a match camera,
/// the action runs at once and nothing is followed.
/// </summary>
public static class CameraFollow
{
	/// <summary>
	/// The action followed ("attack", "walk" …); InGameCamera takes the zoom time of that name.
	/// </summary>
	public static string IdFollowing = string.Empty;

	private static StateBase _focusedState;

	private static bool _killingBlow;

	public static bool IsCameraFollow
	{
		get { return _focusedState != null; }
	}

	/// <summary>
	/// True while the camera follows an attack, heal or custom action, when idle poses wait.
	/// </summary>
	public static bool IsSelectBasy
	{
		get { return _focusedState is ApplicableState; }
	}

	/// <summary>
	/// True when the followed attack takes a target down; the camera then zooms out before the
	/// action goes on.
	/// </summary>
	public static bool CurrentKillingBlowAnimation()
	{
		return _killingBlow;
	}

	public static void Clear()
	{
		_focusedState = null;
		_killingBlow = false;
		IdFollowing = string.Empty;
	}

	private static bool CanFollow(BaseUnit unit)
	{
		return unit != null && InGameCamera.Instance != null && GameSettings.Instance.isCameraFollowingActionsActive
			&& !GameController.Instance.SkipReplay && !InGameCamera.Instance.IsCameraFollowing();
	}

	/// <summary>
	/// onFocused runs once the camera is on the unit, or at once when it does not follow.
	/// </summary>
	private static void Focus(string id, StateBase state, BaseUnit unit, Callback onFocused)
	{
		if (!CanFollow(unit))
		{
			if (onFocused != null)
			{
				onFocused();
			}
			return;
		}
		IdFollowing = id;
		_focusedState = state;
		InGameCamera.Instance.RegisterFollowCamera(unit.gameObject, delegate
		{
			if (onFocused != null)
			{
				onFocused();
			}
		});
	}

	/// <summary>
	/// The unit plays the state once the camera is on it; focusCallback runs when the state has
	/// finished, and releases the focus.
	/// </summary>
	private static void FocusAction(string id, ApplicableState state, BaseCharacter unit, Callback focusCallback)
	{
		state.ExitCallback = focusCallback;
		Focus(id, state, unit, delegate { unit.SetState(state); });
	}

	public static void FocusAttack(ApplicableState state, BaseCharacter unit, Callback focusCallback)
	{
		_killingBlow = IsKillingBlow(state.effectTargets);
		FocusAction("attack", state, unit, focusCallback);
	}

	public static void FocusHeal(ApplicableState state, BaseCharacter unit, Callback focusCallback)
	{
		FocusAction("heal", state, unit, focusCallback);
	}

	public static void FocusCustomAction(ApplicableState state, BaseCharacter unit, Callback focusCallback)
	{
		FocusAction("customAction", state, unit, focusCallback);
	}

	/// <summary>
	/// For a walk or a teleport focusCallback starts the state once the camera is there; the
	/// state's completion calls Unfocus….
	/// </summary>
	public static void FocusWalk(WalkState state, BaseCharacter unit, Callback focusCallback)
	{
		Focus("walk", state, unit, focusCallback);
	}

	public static void UnfocusWalk(WalkState state, BaseCharacter unit)
	{
		RemoveFocus(state);
	}

	public static void FocusTeleport(TeleportingState state, BaseCharacter unit, Callback focusCallback)
	{
		Focus("teleport", state, unit, focusCallback);
	}

	public static void UnfocusTeleport(TeleportingState state, BaseCharacter unit)
	{
		RemoveFocus(state);
	}

	/// <summary>
	/// The spawn state runs already; the camera comes back when it ends.
	/// </summary>
	public static void FocusSpawn(SpawnState state, BaseCharacter unit)
	{
		state.ExitCallback = delegate { RemoveFocus(state); };
		Focus("spawn", state, unit, null);
	}

	/// <summary>
	/// Only the followed state releases the camera.
	/// </summary>
	public static void RemoveFocus(StateBase state)
	{
		if (state == null || state != _focusedState)
		{
			return;
		}
		_focusedState = null;
		if (InGameCamera.Instance != null)
		{
			InGameCamera.Instance.RegisterUnfollowCamera(delegate { _killingBlow = false; });
		}
	}

	private static bool IsKillingBlow(EffectTargets targets)
	{
		for (int i = 0; targets != null && i < targets.size; i++)
		{
			ApplicationValue value = targets[i].obj as ApplicationValue;
			BaseUnit unit = targets[i].unit;
			if (unit != null && value != null && unit.CanTakeDamage(null) && value.Value >= unit.CurrentHealth)
			{
				return true;
			}
		}
		return false;
	}
}
