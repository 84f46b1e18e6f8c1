using System.Collections.Generic;
using UnityEngine;

public class BaseCharacter : BaseUnit
{
    public CharacterAnimation animationController;

    protected FiniteStateAutomaton stateMachine;

    public AudioClip spawnSound;

    public string spawnEffect = string.Empty;
    public float spawnDelay = 0.4f;
    public float spawnTweenTime = 0.2f;

    public readonly StateBase stateAttack = new AttackState();
    public AttackState stateSpecialAttack = new AttackState();
    public readonly StateBase stateDie = new DieState();
	public readonly StateBase stateHit = new HitState();
	public readonly StateBase stateIdle = new IdleState();
	public readonly StateBase stateSpawn = new SpawnState();
	public readonly StateBase stateWalk = new WalkState();
	public readonly StateBase stateKnockBack = new KnockBackState();
	public readonly StateBase stateSpecialStomp = new SpecialStompState();

	private bool mActiveOnSpawn = false;

	/// <summary>
	/// The character's state events: a state sent through them is heard by this character's listeners of its name.
	/// </summary>
	public BaseMessenger SCEvents { get { return this; } }
	
	public float removeDelay;
    public float removeTweenTime;
    public bool useRemoveScaleEffect;

    protected void Awake()
	{
		if(animationController == null)
		{
            animationController = GetComponent<CharacterAnimation>();
		}

		// The state machine must exist before base.Awake runs, because Start and OnEnable read it.
		stateMachine = new FiniteStateAutomaton(this);

		base.Awake();
		IsSelectable = true;
	}

	protected void Start()
	{
		base.Start();

		// A state that is already set, for example a spawn started earlier, is kept; idle is only
		// the fallback when nothing is running.
		if(stateMachine.Empty)
		{
			if(IsAlive || IsImmortal)
			{
				stateMachine.SetState(stateIdle);
			}
		}

		// A unit that is already down at start in Challenge mode starts its knockout count one
		// turn ahead.
		if(GameController.gameMode == GameMode.Challenge && IsDead && CanHardReset())
		{
			knockoutDeathTurnCounter++;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if(IsAlive || IsImmortal)
		{
			// mActiveOnSpawn is never set in this class, so re-enabling does not reset to idle
			// unless something else sets it.
			if(mActiveOnSpawn)
			{
				stateMachine.SetState(stateIdle);
			}
		}

		EventManager.AddObserver(EventId.OnTurnStarted, HandleOnTurnStarted);
		EventManager.AddObserver<GameState>(EventId.OnGameStateChanged, HandleOnGameStateChanged);
		EventManager.AddObserver<GameSubmitState.SubmitStatus>(EventId.OnGameSubmitStatusChanged, HandleOnGameSubmitStatus);
		// Turn end and turn switch only check the knockout threshold, so the knockout counter
		// advances once per turn cycle.
		EventManager.AddObserver(EventId.OnTurnEnded, HandleOnMineDestroyed);
		EventManager.AddObserver(EventId.OnTurnSwitched, HandleOnMineDestroyed);
		EventManager.AddObserver(EventId.OnMineDestroyed, HandleOnMineDestroyed);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		EventManager.RemoveObserver(EventId.OnTurnStarted, HandleOnTurnStarted);
		EventManager.RemoveObserver<GameState>(EventId.OnGameStateChanged, HandleOnGameStateChanged);
		EventManager.RemoveObserver<GameSubmitState.SubmitStatus>(EventId.OnGameSubmitStatusChanged, HandleOnGameSubmitStatus);
		EventManager.RemoveObserver(EventId.OnTurnEnded, HandleOnMineDestroyed);
		EventManager.RemoveObserver(EventId.OnTurnSwitched, HandleOnMineDestroyed);
		EventManager.RemoveObserver(EventId.OnMineDestroyed, HandleOnMineDestroyed);
	}

	private void HandleOnMineDestroyed()
	{
		if(knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
		{
			Kill(null, null);
		}
	}

	private void HandleOnTurnStarted()
	{
		// Check the threshold before incrementing, so a unit that reaches the threshold during
		// this call is only killed on the next event.
		if(knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
		{
			Kill(null, null);
		}
		// Occurs after turn has started, check if the player has been knocked out and prepare for death on next turn
		if(IsDead && CanHardReset())
		{
			knockoutDeathTurnCounter++;
		}
	}

	override public void MoveToTile(Tile destination, bool temporaryMove, Callback callback)
	{
		RunMoveToState(destination, temporaryMove, callback);
	}

	private void RunMoveToState(Tile destination, bool temporaryMove, Callback callback)
	{
		// Calculate distance
		int stepsCount = GetTile().GetDistance(destination);
		AchievementsController.Instance.OnMove(this, stepsCount);

		// WalkTo action
		WalkState moveState = (WalkState)stateWalk;
		moveState.speed = walkSpeed;
		moveState.fromTile = GetTile();
		moveState.tile = destination;
		// The callback order is fixed: observers are notified, then the caller's callback runs,
		// and only then is the camera unfocused, so ability handlers act while the camera is still
		// on the unit.
		moveState.callback = delegate {
			// BaseCharacter has reached destination
			// Trigger observers
			EventManager.Send<BaseCharacter>(EventId.OnUsersMoved, this);
			EventManager.PostNotification<BaseUnit, BaseUnit>(EventId.OnMineSentToDestruction, this, this);
			// Let's give ability handlers the chance to handle execution frequency before the camera removes focus
			callback();

			CameraFollow.UnfocusWalk(moveState, this);
		};

		// A temporary move is flagged as the last move of the walk.
		moveState.IsLastMove = temporaryMove;
		Callback focusCallback = delegate
		{
			// Computing rotation
			// Check if rotation is necessary
			float angle = ComputeDirection(moveState.GetEnd());
			// Turns of one degree or less are skipped, so a unit already facing the target walks
			// at once instead of running a tiny rotate state first.
			if(Mathf.Abs(angle) > 1f)
			{
				// Rotate to face direction then walk
				StateRotate(angle, moveState);
			}
			else
			{
				// Run walk state only
				stateMachine.SetState(moveState);
			}
		};

		CameraFollow.FocusWalk(moveState, this, focusCallback);
	}


	protected void Update()
    {
		if(GameController.IsNetworkGame())
		{
			return;
		}

		base.Update();
		stateMachine.Update();
    }

    #region Attacks

    protected override void AttackCallback(BaseUnit dd)
    {
        base.AttackCallback(dd);
		// Check if powered up
		if(GetTileMap() != null && dd.autoStomp)
		{
			List<BaseUnit> targets = GetTileMap().GetUnits();
			for(int i = 0; i < targets.Count; i++)
			{
				BaseUnit unit = targets[i];
				if(unit == this)
				{
					continue;
				}
				
				if(unit is BaseCharacter && unit.IsDead)
				{
					unit.ReportAboutMyDeath(this);
				}
			}
		}
	}

	protected override void OnUnitStep(BaseUnit unit)
	{
		base.OnUnitStep(unit);
		// Each of these movement hooks makes a moved character finish off all knocked-out
		// characters on the map. Unlike AttackCallback, this loop does not skip this unit.
		if(unit == this && GetTileMap() != null)
		{
			List<BaseUnit> targets = GetTileMap().GetUnits();
            for (int i = 0; i < targets.Count; i++)
            {
                BaseUnit target = targets[i];
                if (target is BaseCharacter && target.IsDead)
                {
                    target.ReportAboutMyDeath(this);
                }
            }
        }
	}
	protected override void OnUnitKnockback(BaseUnit unit, Tile origin, Tile destination)
	{
		base.OnUnitKnockback(unit, origin, destination);
        if (unit == this && GetTileMap() != null)
        {
            List<BaseUnit> targets = GetTileMap().GetUnits();
            for (int i = 0; i < targets.Count; i++)
            {
                BaseUnit target = targets[i];
                if (target is BaseCharacter && target.IsDead)
                {
                    target.ReportAboutMyDeath(this);
                }
            }
        }
    }
    protected override void OnUnitBeforeTeleport(BaseUnit unit, Tile origin, Tile destination)
    {
        base.OnUnitBeforeTeleport(unit, origin, destination);
        if (unit == this && GetTileMap() != null)
        {
            List<BaseUnit> targets = GetTileMap().GetUnits();
            for (int i = 0; i < targets.Count; i++)
            {
                BaseUnit target = targets[i];
                if (target is BaseCharacter && target.IsDead)
                {
                    target.ReportAboutMyDeath(this);
                }
            }
        }
    }
    #endregion

    #region Single attacks

    public override void AttackTo(EffectTargets targets, AttackType type, Callback callback)
	{
		AttackTo(targets, type, this, callback);
	}
	public override void AttackTo(EffectTargets targets, AttackType type, BaseUnit source, Callback callback)
    {
        // When the unit cannot attack, the callback still runs at once, so the caller's action
        // chain goes on. This is the only place that checks the callback for null; the other paths
        // call it directly.
        if (!canAttack)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        AttackState attackState = (AttackState)stateAttack;
        attackState.nextState = stateIdle;
        attackState.CurrentTile = targets.target;
        attackState.effectTargets = targets;
        attackState.OnComplete = delegate
        {
            // BaseCharacter's attack animation is complete
            // Let's give ability handlers the chance to handle execution frequency before the camera removes focus
            callback();
        };
        // Damage is applied by the base class only when the animation reaches its hit point, not
        // when the attack begins. The caller hears the end through OnComplete alone, so the base
        // class (here and in the attacks and heal below) gets no callback.
        attackState.OnTriggerDamageCallback = delegate
        {
            base.AttackTo(targets, type, source, null);
        };

        Callback focusCallback = delegate
        {
            // Execution frequencies are counted when the camera is done focusing, before the focus
            // is released.
            ExecutionCounter.Instance.OnAbilityExecuted(targets, AttackCallback, ExecutionFrequency.PerAttack, ExecutionFrequency.PerAnyAction);
            CameraFollow.RemoveFocus(attackState);
        };

        CameraFollow.FocusAttack(attackState, source as BaseCharacter, focusCallback);
	}

    public override void AttackRandomTo(EffectTargets targets, AttackType type, Callback callback)
    {
        AttackRandomTo(targets, type, this, callback);
    }

    public override void AttackRandomTo(EffectTargets targets, AttackType type, BaseUnit source, Callback callback)
    {
        if (!canAttack)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }


        // The special attack uses its own public state instance, so a subclass can swap in a
        // different AttackState.
        stateSpecialAttack.nextState = stateIdle;
        stateSpecialAttack.CurrentTile = targets.target;
        stateSpecialAttack.effectTargets = targets;
        stateSpecialAttack.OnComplete = delegate
        {
            // BaseCharacter's attack animation is complete
            // Let's give ability handlers the chance to handle execution frequency before the camera removes focus
            callback();
        };

        stateSpecialAttack.OnTriggerDamageCallback = delegate
        {
            base.AttackRandomTo(targets, type, source, null);
        };

        Callback focusCallback = delegate
        {
            ExecutionCounter.Instance.OnAbilityExecuted(targets, AttackCallback, ExecutionFrequency.PerAttack, ExecutionFrequency.PerAnyAction);
            CameraFollow.RemoveFocus(stateSpecialAttack);
        };

        CameraFollow.FocusAttack(stateSpecialAttack, source as BaseCharacter, focusCallback);
    }

    #endregion Single attacks

    #region group attacks

    public override void AttackOperation(EffectTargets targets, Callback callback)
	{
		SpecialStompState stompState = (SpecialStompState)stateSpecialStomp;
		stompState.nextState = stateIdle;
		stompState.CurrentTile = targets.target;
		stompState.effectTargets = targets;
        stompState.OnComplete = delegate
        {
            // animation is complete
            callback();
        };
        stompState.OnTriggerDamageCallback = delegate
        {
            base.AttackOperation(targets, null);
        };

        // The stomp does not move the camera. It rotates toward the target first when the turn is
        // more than one degree.
        float angle = ComputeDirection(stompState.effectTargets.target);
		if(Mathf.Abs(angle) > 1f)
		{
            StateRotate(angle, stompState);
        }
		else
		{
			stateMachine.SetState(stompState);
        }
	}

	public override void PowerHealth(EffectTargets targets, ModifierOperation operation, Callback callback)
	{
		// A new heal state is made for each call, so heals that overlap do not share callbacks.
		HealState healState = new HealState();
		healState.nextState = stateIdle;
		healState.CurrentTile = targets.target;
		healState.effectTargets = targets;
		healState.OnComplete = delegate {

            // animation is complete
            callback();
		};

        healState.OnTriggerDamageCallback = delegate
        {
            base.PowerHealth(targets, operation, null);
        };

        Callback focusCallback = delegate {
            // player and enemy characters look at resolve values while they are being healed
            ExecutionCounter.Instance.OnAbilityExecuted(this, AttackCallback, ExecutionFrequency.OnResolveChanged);
            CameraFollow.RemoveFocus(healState);
        };

        CameraFollow.FocusHeal(healState, this, focusCallback);
	}

	public void ApplyModifier(EffectTargets targets, ModifierOperation operation, Callback callback)
	{
		// Applies the modifier at once through the base class, with no animation and no camera
		// focus.
		base.PowerHealth(targets, operation, callback);
	}

	public override void CustomAction(EffectTargets target, Callback callback, Callback<EffectTarget> targetCallback)
	{
		CustomActionState actionState = new CustomActionState();
		actionState.nextState = stateIdle;
		actionState.CurrentTile = target.target;
		actionState.effectTargets = target;
		// Completion reports a neutral all-zero target to targetCallback. The plain callback is
		// handed only to the base action.
		actionState.OnComplete = delegate {
            // animation is complete
            targetCallback(new EffectTarget());

        };
		actionState.OnTriggerDamageCallback = delegate
		{
			base.CustomAction(target, callback, targetCallback);
		};

        Callback focusCallback = delegate
        {
            ExecutionCounter.Instance.OnAbilityExecuted(this, AttackCallback, ExecutionFrequency.PerAnyAction, ExecutionFrequency.PerOwnerAction);
            CameraFollow.RemoveFocus(actionState);
        };

        CameraFollow.FocusCustomAction(actionState, this, focusCallback);
	}

    public override void Teleport(Tile destination, Callback callback, TeleportState from)
    {
        TeleportingState teleportState = new TeleportingState();
        teleportState.Destination = destination;
        teleportState.CurrentTile = GetTile();
        teleportState.OnComplete = delegate
        {
            // Teleport abilities run before the camera is unfocused.
            OnExecute(ExecutionFrequency.OnTeleported, callback);
            CameraFollow.UnfocusTeleport(teleportState, this);
        };
        teleportState.From = from;

        Callback focusCallback = delegate
        {
            stateMachine.SetState(teleportState);
        };

        CameraFollow.FocusTeleport(teleportState, this, focusCallback);

    }
	#endregion group attacks

	public override void Spawn(Callback onComplete)
	{
		SpawnState spawnState = (SpawnState)stateSpawn;
		spawnState.Finished = delegate
		{
            base.Spawn(onComplete);
		};

		// The state runs before the camera focuses, so the spawn animation starts even while the
		// camera is still moving.
		stateMachine.SetState(stateSpawn);
		CameraFollow.FocusSpawn(spawnState, this);
	}

	override protected void _OnDead(bool isKnockout)
	{
        // Damage that takes the unit down is an attack; a load or a re-enable of a dead unit is not.
        ((DieState) stateDie).FromAttack = !isKnockout;
        stateMachine.SetState(stateDie);
	}

	override protected void _OnAlive1()
	{
		stateMachine.SetState(stateIdle);
	}
	
	protected override void OnDamage(BaseUnit attacker, RefVal attackStrength)
	{
		// The hit animation plays only for a living unit, but base hit handling always runs.
		if(IsAlive)
			stateMachine.SetState(stateHit);

		base.OnDamage(attacker, attackStrength);
	}

    public void LowerUnitHP(bool bLethal)
    {
        if (IsAlive)
        {
            // A non-lethal hit does not restart a hit animation that is already playing; a lethal
            // hit always restarts it.
            if (bLethal || !(stateMachine.CurrentState is HitState))
            {
                stateMachine.SetState(stateHit);
            }
        }
    }

	public override void DoKnockBack(EffectTargets targets, Callback callback)
	{
		// A knockback plays only from idle or from no state. If the unit is busy, it goes to the
		// counter-attack path.
		if(stateMachine.Empty || stateMachine.CurrentState == stateIdle)
		{
			// Knock back
			((KnockBackState)stateKnockBack).nextState = stateIdle;
			((KnockBackState)stateKnockBack).OnComplete = callback;
			((KnockBackState)stateKnockBack).effectTargets = targets;
			((KnockBackState)stateKnockBack).OnTriggerDamageCallback = delegate {
				base.DoKnockBack(targets, null);
				ExecutionCounter.Instance.OnAbilityExecuted(targets, AttackCallback, ExecutionFrequency.PerAnyAction, ExecutionFrequency.OnKnockedback);
			};
			stateMachine.SetState(stateKnockBack);
		}
		else
		{
            KnockbackCounterAttackState(targets, callback);
        }
	}

	/// <summary>
	/// A unit busy with another state takes the knock-back at once, without its animation.
	/// </summary>
	private void KnockbackCounterAttackState(EffectTargets targets, Callback callback)
	{
		base.DoKnockBack(targets, callback);
	}

    private float ComputeDirection(Tile destination)
    {
        return ComputeDirection(destination.GetPosition());
    }

    /// <summary>
    /// Returns a signed angle in degrees between the unit's forward vector and the target
    /// direction, in the range -180 to 180. The sign comes from the y component of the cross
    /// product, so targets on either side give opposite signs. Example: a target straight to one
    /// side gives about 90 or -90, one straight behind gives 180.
    /// </summary>
    private float ComputeDirection(Vector3 destination)
    {
        // If the target is at the unit's own position, the direction is zero-length and
        // normalizing would give no usable angle, so zero is returned and no rotation happens.
        if (destination == this.transform.position) return 0;
        Vector3 targetDir = destination - this.transform.position;
        targetDir.Normalize();
        float angle = Vector3.Angle(targetDir, transform.forward);
        angle *= Mathf.Sign(Vector3.Cross(transform.forward, targetDir).y);
        return angle;
    }

    private void StateRotate(float angle, StateBase onFinish)
	{
        RotateState rotateState = new RotateState();
		if(speedRotate > 0) {
			rotateState.rotationSpeed = speedRotate;
        }

        rotateState.nextState = onFinish;
		rotateState.rotation = angle;
		stateMachine.SetState(rotateState);
	}

	public static void KillUnits()
	{
        List<BaseUnit> units = BaseUnit._allUnits;
        BaseCharacter unit;
        // Iterate backwards, since Kill may remove units from the shared list.
        for (int i = units.Count - 1; i >= 0; i--)
        {
            unit = units[i] as BaseCharacter;
            if (unit != null && unit.knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
            {
                unit.Kill(null, null);
            }
        }
	}

    public static int TotalDeadUnits()
    {
        return BaseUnit._allUnits.FindAll(delegate(BaseUnit item) {
            // Counts characters whose knockout counter has reached the threshold, that is, those
            // that KillUnits would kill.
            if (item is BaseCharacter && !((item as BaseCharacter).knockoutDeathTurnCounter < BaseUnit.knockoutDeathThreshold)) return true;
            else return false;
        }).Count;
    }

    public void OnHitApplicable()
    {
        if (stateMachine.CurrentState is ApplicableState)
        {
            (stateMachine.CurrentState as ApplicableState).OnHitApplicable();
        }
    }

    public void OnFinishSpecialAttack(bool showCounter)
    {
        if (stateMachine.CurrentState is SpecialAttackState)
        {
            (stateMachine.CurrentState as SpecialAttackState).SetSpecialActive(showCounter);
        }
    }

    public StateBase CurrentState { get { return stateMachine.CurrentState; } }

    /// <summary>
    /// Runs the state on the character's own state machine.
    /// </summary>
    public void SetState(StateBase state)
    {
        stateMachine.SetState(state);
    }
    #region Animations

    public override void OnAbilityExecuted(AbilityEffect effect)
    {
        base.OnAbilityExecuted(effect);
        foreach (AbilityEffectAnimation ani in effect.VisualAnimation)
        {
            if (!string.IsNullOrEmpty(ani.animName))
            {
                animationController.AddStackAnimation(ani.WrapMode, ani.animName);
            }
        }
    }
    public override void OnAbilityRemoved(AbilityEffect effect)
    {
        base.OnAbilityRemoved(effect);

        foreach (AbilityEffectAnimation ani in effect.VisualAnimation)
        {
            if (!string.IsNullOrEmpty(ani.animName))
            {
                animationController.RemoveStackAnimation(ani.WrapMode, ani.animName);
            }
        }
    }

    #endregion

    private void HandleOnGameSubmitStatus(GameSubmitState.SubmitStatus status)
    {
        // Results are only applied after a successful submit, and only for characters still
        // standing.
        if (status != GameSubmitState.SubmitStatus.Success || IsDead) return;

        CheckGameResults();
    }

    private void HandleOnGameStateChanged(GameState state)
	{
		// Check for PvE mode
		if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			if(!IsDead)
			{
				CheckGameResults();
			}
		}
		
        // Outside PvE this is the only check; in PvE the results can be applied twice in one
        // event.
        if (GameController.Instance.GetActiveAnimationsCount() != 0 || IsDead || GameController.IsTutorialMove()) return;

        CheckGameResults();
	}

    private void CheckGameResults()
    {
        GameState state = GameController.Instance.CurrentGameState;
        StateBase postponed = null;
        // In any game state other than Playing, Lost or Won, postponed stays null and nothing
        // changes.
        if (state == GameState.Playing)
        {
            postponed = stateIdle;
        }
        else if (state == GameState.Lost)
        {
            if (GameController.Instance.OwnTeam == team)
            {
                postponed = new LostState();
            }
            else
            {
                postponed = new WinState();
            }
        }
        else if (state == GameState.Won)
        {
            if (GameController.Instance.OwnTeam != team)
            {
                postponed = new LostState();
            }
            else
            {
                postponed = new WinState();
            }
        }

        if (postponed != null)
        {
            // An action that is still playing is not cut off. The win, loss or idle pose is queued
            // as its next state.
            if (stateMachine.CurrentState is ApplicableState)
            {
                (stateMachine.CurrentState as ApplicableState).nextState = postponed;
            }
            else
            {
                stateMachine.SetState(postponed);
            }
        }
    }


    #region Animation events

    /// <summary>
    /// The model's socket attacks and projectiles leave from.
    /// </summary>
    private const string AP_SENSOR_SOCKET = "APSensor";

    /// <summary>
    /// The strike of the playing action lands: its effect is applied now rather than when the
    /// state ends.
    /// </summary>
    public void DoStrikeStart()
    {
        OnHitApplicable();
    }

    /// <summary>
    /// Switches the weapon hitboxes: the colliders below the model, not the unit's own.
    /// </summary>
    public void EnableHitbox(bool enable)
    {
        foreach (Collider hitbox in GetComponentsInChildren<Collider>(true))
        {
            if (hitbox.gameObject != gameObject)
            {
                hitbox.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Where attacks leave from: the model's AP sensor socket, else the character itself.
    /// </summary>
    public Vector3 GetAPSensor()
    {
        return ObjectSocketSystem != null ? ObjectSocketSystem.GetSocketPosition(AP_SENSOR_SOCKET) : transform.position;
    }

    private WeaponTrailData GetTrailData(string trailName)
    {
        CharacterAnimationEventHandler handler = GetComponentInChildren<CharacterAnimationEventHandler>();
        if (handler == null || handler.weaponTrailsContainer == null)
        {
            return null;
        }
        return handler.weaponTrailsContainer.GetByName(trailName);
    }

    /// <summary>
    /// Starts laying the named weapon trail; with clear, the points laid before are dropped.
    /// </summary>
    public void TurnOnTrail(string trailName, bool clear)
    {
        WeaponTrailData data = GetTrailData(trailName);
        if (data == null)
        {
            return;
        }
        if (clear)
        {
            animationController.clearAllTails(data);
        }
        animationController.activateTrail(data);
    }

    /// <summary>
    /// Stops laying the named weapon trail; the laid points fade, or with clear go at once.
    /// </summary>
    public void TurnOffTrail(string trailName, bool clear)
    {
        WeaponTrailData data = GetTrailData(trailName);
        if (data == null)
        {
            return;
        }
        animationController.deactivateTail(data);
        if (clear)
        {
            animationController.clearAllTails(data);
        }
    }

    /// <summary>
    /// The animation lets the playing action go on (or holds it): a held action finishes once it
    /// is let go.
    /// </summary>
    public void EnableAction(bool enable)
    {
        ApplicableState state = stateMachine.CurrentState as ApplicableState;
        if (state == null)
        {
            return;
        }
        state.isHeld = !enable;
        if (enable)
        {
            state.TryFinish();
        }
    }

    #endregion

    /// <summary>
    /// A knocked-out character counts its turns toward final death unless it is immortal or
    /// already being removed.
    /// </summary>
    private bool CanHardReset()
    {
        return !IsImmortal && !IsMarkedAsRemoved;
    }

    /// <summary>
    /// The health packs a game uses: one for each of the player's own characters down.
    /// </summary>
    public static int GetHpUsagePerGame()
    {
        return _allUnits.FindAll(unit => unit is BaseCharacter && unit.IsDead && unit.team == GameController.Instance.OwnTeam).Count;
    }

    /// <summary>
    /// After a submitted turn the random picks of the next one (the random-target attacks) start
    /// again from the map's seed and unit count, so both sides of a game draw the same sequence.
    /// </summary>
    public static void ResetCardRandom()
    {
        Map map = GameController.Instance.CurrentMap;
        Random.InitState(map != null ? map.seed + lastUID : lastUID);
    }
}
