/*
 * Models a configurable unit ability: FromJson loads its settings, Initialize prepares its check
 * and line-of-sight tests (a static method found by reflection, or else an expression), and
 * setting attachedUnit subscribes it to the events its frequencyType names. When such an event
 * fires, Resolve picks a destination tile, validates it through IsAbilityValidForDest and
 * IsApplicable, then runs the effects one at a time, each effect's completion starting the next.
 * Temporal abilities count down per finished run and remove themselves at zero. Initialize must
 * run before any validation, because the compiled expressions are created there. All instances
 * share one static argument buffer for reflected calls and the IsPlayingAbility list of abilities
 * mid-run.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using ExpressionEvaluation;

public class Ability : JsonInterface {
    /// <summary>
    /// Baseline for ToJsonObject, which writes only the fields whose values differ from this
    /// freshly constructed instance.
    /// </summary>
    public static readonly Ability DEFAULT = new Ability();

	public int UID;

	public string name = string.Empty;

	public AbilityType type = AbilityType.Other;

	public int costActionPoints = -1;

	public int costEnergyPoints = int.MaxValue;

	/// <summary>
	/// Lower bound that Range must satisfy in IsAbilityValidForDest, checked together with
	/// rangeMax.
	/// </summary>
	public int rangeMin;

	/// <summary>
	/// Upper bound on Range, also used as the radius of the HexTrigger that PerTrigger abilities
	/// create.
	/// </summary>
	public int rangeMax;

	/// <summary>
	/// Expression text compiled into checkEval by InitializeCheck; it is used only when
	/// checkFunction names no method that can be found.
	/// </summary>
	public string check = string.Empty;

    /// <summary>
    /// Name of a static method on the type named by Const.EFFECT_CLOSURE_SHORT_NAME; when
    /// Initialize finds it, it replaces the check expression.
    /// </summary>
    private string checkFunction;
    private ExpressionEval checkEval;
    /// <summary>
    /// Number of runs a Temporal ability lasts; Initialize copies it into counter and forces it to
    /// 1 for Instant abilities.
    /// </summary>
    public int duration = 1;

    /// <summary>
    /// Runs remaining: decremented after each complete effect chain of a Temporal ability, with
    /// Terminate at zero or below. For example, duration 3 gives three full runs before removal.
    /// </summary>
    public int counter = 1;

    public AbilityDuration durationType;

    /// <summary>
    /// Flag set; CreateTrigger registers OnEnter and OnExit only for the flags present here.
    /// </summary>
    public GridTriggerEvent triggerEvent = GridTriggerEvent.Enter;

    public ExecutionFrequency frequencyType;

    /// <summary>
    /// HexTrigger component on the attached unit's GameObject, present only while a PerTrigger
    /// ability is attached and Resolved.
    /// </summary>
    private HexTrigger trigger;

    public int envAmplitude = 50;

    public string envCustomEvent;

    /// <summary>
    /// When false, IsAbilityValidForDest skips the line-of-sight test, and moving Special abilities
    /// measure range with the flag passed as true to the path estimate.
    /// </summary>
    public bool useDirectView = true; 

    public string directView = string.Empty;

    /// <summary>
    /// Built by Initialize from directView only when no directViewFunction method was found; until
    /// then it is null.
    /// </summary>
    public ExpressionEval directViewExpression {
        get;
        protected set;
    }

    private string directViewFunction;

    public List<AbilityEffect> effects = new List<AbilityEffect>();

    public List<ExcludeAbility> excludeAbilities = new List<ExcludeAbility>();

    public bool hasEnvEffect;

    /// <summary>
    /// ID of the owning unit; a value above 0 with no linked ownerUnit makes AbilityOwnerChanged
    /// look the unit up or wait for it.
    /// </summary>
    public int owner = -1;
    /// <summary>
    /// Setting a different unit also copies its ID into owner, so the two stay in step.
    /// </summary>
    public BaseUnit ownerUnit
    {
        get { return _ownerUnit; }
        set
        {
            if (_ownerUnit != value)
            {
                _ownerUnit = value;
                owner = _ownerUnit.ID; 
            }
        }
    }

    public bool infinite;

    public ApplicationTarget target;

    public bool hideSymbolForExcluded;

    public int Range
    {
        get { return _range; }
        protected set { _range = value; }
    }

    private BaseUnit _ownerUnit;

    /// <summary>
    /// True while this ability is subscribed to the global unit events and waiting for its owner to
    /// appear.
    /// </summary>
    private bool _haveToRetryOwnerInitialization;

    private BaseUnit _attachedUnit;
    /// <summary>
    /// Changing the unit first unhooks the old one through AbilityOwnerCleared and then hooks the
    /// new one, so subscriptions never pile up; assigning the same unit again does nothing, and
    /// assigning null only unhooks.
    /// </summary>
    public BaseUnit attachedUnit
    {
        get { return _attachedUnit; }
        set
        {
            if (_attachedUnit != value)
            {
                if (_attachedUnit != null)
                {
                    AbilityOwnerCleared(_attachedUnit);
                }
                _attachedUnit = value;
                if (value != null)
                {
                    AbilityOwnerChanged(_attachedUnit);
                }
            }
        }
    }

    /// <summary>
    /// Unit that last entered or left the trigger; the check reads it as argument 3 or as relation
    /// facts.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public BaseUnit triggerTarget;

    public RefVal refVal;

    /// <summary>
    /// Tile the current run applies to; it is set when validation passes and cleared once the
    /// effect chain finishes.
    /// </summary>
    private Tile _lastAppliedDest; 
    private int _range;
    /// <summary>
    /// Count of effects already started in the current run, so effects[_effectIndex - 1] is the one
    /// executing.
    /// </summary>
    private int _effectIndex;
    private Callback _callback;

    private bool _resolved = true;
    /// <summary>
    /// Turning on sets the field before ResolveFrequency, and turning off tears down before
    /// clearing it. While false, Resolve finishes at once and IsAbilityValidForDest returns false.
    /// </summary>
    public bool Resolved
    {
        get { return _resolved;  }
        set
        {
            if(_resolved != value)
            {
                if (value) //switching needs to resolve
                {
                    _resolved = value;
                    ResolveFrequency(); 
                }
                else
                {
                    UnresolveFrequency();
                    _resolved = value; 
                }
            }
        }
    }

    public Ability()
    {
    }

    public Ability(Hashtable node) : base(node)
    {
    }

    //Unit changes...
    protected virtual void AbilityOwnerChanged(BaseUnit unitAdded)
    {
        //Do extra initialization...
        if(ownerUnit == null && owner > 0)
        {
            // The owner ID is known but the unit is not linked; if the unit does not exist yet,
            // listen globally and retry in OnAbilityOwnerAvailableOrUpdated.
            BaseUnit o = BaseUnit.FindUnitById(owner);
            if(o != null)
            {
                ownerUnit = o;
            }
            else
            {
                _haveToRetryOwnerInitialization = true;

                EventManager.AddCB<BaseUnit>(BaseUnit.UNIT_INITIALIZED_EVENT, OnAbilityOwnerAvailable);
                EventManager.AddCB<BaseUnit>(BaseUnit.UNIT_ENVIRONMENT_CHANGED, OnAbilityOwnerUpdate);
            }
        }

        // An environment ability ends when its owner is destroyed; if the owner is still
        // unresolved, this listener is added later by the retry handler.
        if(hasEnvEffect && ownerUnit != null)
        {
            ownerUnit.AddListener<BaseUnit>(BaseUnit.UNIT_DESTROYED_EVENT, OnEnvAbilityExpires); 
        }

        // Each subscription here has a matching removal in AbilityOwnerCleared; a change to one
        // needs the same change to the other.
        switch(frequencyType)
        {
            case ExecutionFrequency.PerAnyAction: EventManager.AddCB<GameAction>("GameAction.ActionFinished", OnGameAction); break; 
            case ExecutionFrequency.PerTrigger: 
                // If the ability is not Resolved yet, the Resolved setter creates the trigger when
                // it turns on.
                if(Resolved)
                {
                    CreateTrigger();
                }
                break;
            case ExecutionFrequency.PerAttack: 
                unitAdded.AddCallback<Tile, Tile>(BaseUnit.UNIT_ATTACK_TILE_RESOLVED, OnAbilityOwnerAttack); 
                break; 
            case ExecutionFrequency.PreAttack: 
                unitAdded.AddCallback<Tile, Tile>(BaseUnit.UNIT_ATTACK_TILE, OnAbilityOwnerAttack); 
                break;
            case ExecutionFrequency.CustomEvent: 
                if (!string.IsNullOrEmpty(envCustomEvent))
                {
                    unitAdded.AddListener<BaseUnit>(envCustomEvent , OnAbilityOwnerEnvChanged);
                }
                else
                {
                    DebugUtils.LogError("ENV event is not defined!"); 
                }
                break;
        }

        //Just...care about the effects...
        int numEffects = effects.Count;
        // IsAbilityValidForDest rejects the ability unless effects[0].Executor is the attached
        // unit, so this assignment is what makes it usable.
        for (int i = 0; i < numEffects; i++ )
        {
            effects[i].Executor = unitAdded; 
        }
    }

    /// <summary>
    /// Undoes AbilityOwnerChanged for the unit being detached, and sets every effect's Executor
    /// back to null.
    /// </summary>
    protected virtual void AbilityOwnerCleared(BaseUnit unitRemoved)
    {
        if (hasEnvEffect && ownerUnit != null)
        {
            ownerUnit.RemoveListener<BaseUnit>(BaseUnit.UNIT_DESTROYED_EVENT, OnEnvAbilityExpires); 
        }

        // Drop the pending owner-retry subscriptions so a detached ability no longer reacts to
        // other units appearing.
        if (ownerUnit == null && owner > 0 && _haveToRetryOwnerInitialization)
        {
            _haveToRetryOwnerInitialization = false;
            EventManager.RemoveCB<BaseUnit>(BaseUnit.UNIT_INITIALIZED_EVENT, OnAbilityOwnerAvailable);
            EventManager.RemoveCB<BaseUnit>(BaseUnit.UNIT_ENVIRONMENT_CHANGED, OnAbilityOwnerUpdate);
        }

        switch (frequencyType)
        {
            case ExecutionFrequency.PerAnyAction: EventManager.RemoveCB<GameAction>("GameAction.ActionFinished", OnGameAction); break;
            case ExecutionFrequency.PerTrigger: DestroyTrigger(); break;
            case ExecutionFrequency.PerAttack: unitRemoved.RemoveCallback<Tile, Tile>(BaseUnit.UNIT_ATTACK_TILE_RESOLVED, OnAbilityOwnerAttack); break;
            case ExecutionFrequency.PreAttack: unitRemoved.RemoveCallback<Tile, Tile>(BaseUnit.UNIT_ATTACK_TILE, OnAbilityOwnerAttack); break;
            case ExecutionFrequency.CustomEvent: 
                if(!string.IsNullOrEmpty(envCustomEvent))
                {
                    unitRemoved.RemoveListener<BaseUnit>(envCustomEvent, OnAbilityOwnerEnvChanged); 
                }
                break;
        }

        //Just...care about the effects...
        int numEffects = effects.Count;
        for (int i = 0; i < numEffects; i++)
        {
            effects[i].Executor = null;
        }
    }

    /// <summary>
    /// Normalizes the duration, resolves the reflection methods, compiles the expressions and then
    /// initializes every effect; it must run before the ability is validated or resolved.
    /// </summary>
    public void Initialize()
    {
        // Instant becomes a Temporal ability with duration 1, so it runs once and then terminates.
        if (durationType == AbilityDuration.Instant)
        {
            durationType = AbilityDuration.Temporal;
            duration = 1;
        }

        counter = duration;

        // Null entries are removed so IsApplicable can read each exclusion without null checks.
        excludeAbilities.RemoveAll(e => e == null);

        System.Type type = System.Type.GetType(Const.EFFECT_CLOSURE_SHORT_NAME);

        // A method counts only if the name is non-empty, the type exists and a public method with
        // that name is found; otherwise the expression path is used.
        _hasCheckMethod = !string.IsNullOrEmpty(checkFunction) && type != null && type.GetMethod(checkFunction) != null;
        checkMethod = _hasCheckMethod ? type.GetMethod(checkFunction) : null;
        _hasDirectViewMethod = !string.IsNullOrEmpty(directViewFunction) && type != null && type.GetMethod(directViewFunction) != null;
        directViewMethod = _hasDirectViewMethod ? type.GetMethod(directViewFunction) : null;

        InitializeCheck();

        if (!_hasDirectViewMethod)
        {
            // An empty or whitespace direct-view expression becomes SYMBOL_TRUE, so line of sight
            // never blocks by default.
            if (string.IsNullOrEmpty(directView.Trim()))
            {
                directView = ExpressionEvalUtils.SYMBOL_TRUE;
            }
            directViewExpression = new ExpressionEval(directView);
            ExpressionEvalUtils.ApplyDefaults(directViewExpression);
            directViewExpression.GenerateBlocks();
        }

        //Inner effects, too....
        int numEffects = effects.Count;
        for (int i = 0; i < numEffects; i++)
        {
            effects[i].InitAbility(this);
        }
    }

    /// <summary>
    /// Compiles the check expression unless a reflected check method replaces it.
    /// </summary>
    public void InitializeCheck()
    {
        if (_hasCheckMethod)
            return;

        checkEval = new ExpressionEval(check);
        ExpressionEvalUtils.ApplyDefaults(checkEval);
        checkEval.GenerateBlocks();
    }

    private void ResolveFrequency()
    {
        if (frequencyType == ExecutionFrequency.PerTrigger)
        {
            CreateTrigger();
        }
    }

    private void UnresolveFrequency()
    {
        if (frequencyType == ExecutionFrequency.PerTrigger)
        {
            DestroyTrigger();
        }
    }

    /// <summary>
    /// Does nothing if a trigger already exists, so repeated calls from AbilityOwnerChanged and
    /// Resolved create only one; callbacks are added before trigger.Initialize runs.
    /// </summary>
    private void CreateTrigger()
    {
        if (trigger != null)
            return;

        HexTrigger tempTrigger = attachedUnit.gameObject.AddComponent<HexTrigger>();
        tempTrigger.Owner = attachedUnit;
        tempTrigger.radius = rangeMax;

        if(Utils.HasAnyFlag(triggerEvent, GridTriggerEvent.Enter))
        {
            tempTrigger.AddCallback<HexTrigger, BaseUnit>(
                HexTrigger.ON_ENTER, 
                OnEnter
            ); 
        }

        if (Utils.HasAnyFlag(triggerEvent, GridTriggerEvent.Exit))
        {
            tempTrigger.AddCallback<HexTrigger, BaseUnit>(
                HexTrigger.ON_EXIT, 
                OnExit
            ); 
        }

        trigger = tempTrigger; 
        trigger.Initialize(); 
    }

    /// <summary>
    /// Clears the trigger's Owner before destroying the component, and nulls the field so
    /// CreateTrigger can build a new one.
    /// </summary>
    private void DestroyTrigger()
    {
        if(trigger == null)
            return;

        trigger.Owner = null;
        UnityEngine.Object.Destroy(trigger);
        trigger = null;
    }

    /// <summary>
    /// Decides whether one unit may receive the ability: exclusions first, then the check method or
    /// expression.
    /// </summary>
    private bool IsApplicable(BaseUnit dest)
    {
        //Safe check for exceptions of abilities
        if (dest == null)
            return false;

        for(int i = 0; i < excludeAbilities.Count; ++i)
        {
            // An enabled exclusion looks its Note up on dest with attachedUnit passed along, and
            // is skipped when there is no attached unit; a disabled one looks the Note up without
            // it.
            if(excludeAbilities[i].IsEnabled)
            {
                if (attachedUnit != null && dest.GetAbilityByIdentifier(excludeAbilities[i].Note, attachedUnit) != null)
                {
                    return false; 
                }
            }
            else if (dest.GetAbilityByIdentifier(excludeAbilities[i].Note) != null)
            {
                return false; 
            }
        }

        // Argument 4 is Range as last stored by IsAbilityValidForDest; when called from OnExit or
        // Resolve(BaseUnit...) it holds that earlier value.
        if (_hasCheckMethod)
        {
            _defaultFunctionParams[0] = dest.GetTile();
            _defaultFunctionParams[1] = attachedUnit;
            _defaultFunctionParams[2] = dest;
            _defaultFunctionParams[3] = frequencyType == ExecutionFrequency.PerTrigger ? triggerTarget : null;
            _defaultFunctionParams[4] = Range;
            return (bool) checkMethod.Invoke(null, _defaultFunctionParams);
        }

        // Unit facts are added on top of the tile facts that IsAbilityValidForDest put into
        // checkEval just before.
        ExpressionEvalUtils.AddUnitFacts(checkEval, dest, attachedUnit);
        if (frequencyType == ExecutionFrequency.PerTrigger)
        {
            ExpressionEvalUtils.AddRelationFacts(checkEval, dest, triggerTarget);
        }
        return checkEval.EvaluateBool(); 
    }

    public virtual bool IsAbilityValidForDest(Tile dest) 
    {
        return IsAbilityValidForDest(dest, false); 
    }

    /// <summary>
    /// Checks in order: resolved, has effects, first effect's Executor is the attached unit, online
    /// turn bounds, range, line of sight, and finally the check against units on the tile or
    /// against the empty tile.
    /// </summary>
    public virtual bool IsAbilityValidForDest(Tile dest, bool ignoreRange) {
        if (!_resolved)
            return false;

        if (effects.Count == 0)
        {
            return false;
        }

        if (attachedUnit != effects[0].Executor)
        {
            return false;
        }

        if (GameController.IsInOnlineMode() && !Utils.IsBetween(GameController.Instance.numberCurrentTurn, costActionPoints, costEnergyPoints))
        {
            return false;
        }

        // Reset so that when range is not measured (ignoreRange, no unit, or PerTrigger) the check
        // receives int.MaxValue.
        Range = int.MaxValue;

        if (attachedUnit != null && !ignoreRange)
        {
            if (!ignoreRange && frequencyType != ExecutionFrequency.PerTrigger)
            {
                // Moving Special abilities use a path distance estimate; all others use the
                // straight tile distance. For example, with rangeMin 1 and rangeMax 3, a tile 4
                // away is rejected.
                if (type == AbilityType.Special && HasMovingEffect())
                {
                    this.Range = PathFinder.GetDistanceEstimate(attachedUnit.GetTile(), dest, true, !useDirectView);
                }
                else
                {
                    this.Range = attachedUnit.GetTile().GetDistance(dest);
                }
                if (!Utils.IsBetween(Range, rangeMin, rangeMax))
                {
                    return false;
                }
            }

            // Line of sight goes through CanAttack, using IsUnitExcluded when a reflected method
            // exists and the compiled expression otherwise.
            if (_hasDirectViewMethod)
            {
                if (useDirectView && !attachedUnit.GetTile().CanAttack(dest, attachedUnit, IsUnitExcluded))
                {
                    return false;
                }
            }
            else if (useDirectView && !attachedUnit.GetTile().CanAttack(dest, attachedUnit, directViewExpression))
            {
                return false;
            }
        }

        // Defaults are reapplied so the facts of an earlier tile do not carry over into this
        // evaluation.
        if (!_hasCheckMethod)
        {
            ExpressionEvalUtils.ApplyDefaults(checkEval);
            ExpressionEvalUtils.AddTileFacts(checkEval, dest, attachedUnit, Range);
        }

        // An occupied tile is valid when at least one unit on it passes IsApplicable; an empty
        // tile is judged by the check with null for both the unit and the trigger target.
        if (dest.GetUnits().Count > 0)
        {
            if (dest.ContainsUnit(IsApplicableUnit))
            {
                return true;
            }
        }
        else
        {
            if (_hasCheckMethod)
            {
                _defaultFunctionParams[0] = dest;
                _defaultFunctionParams[1] = attachedUnit;
                _defaultFunctionParams[2] = null;
                _defaultFunctionParams[3] = null;
                _defaultFunctionParams[4] = Range;
                return (bool)checkMethod.Invoke(null, _defaultFunctionParams);
            }
            return checkEval.EvaluateBool(); 
        }
        return false;
    }

    /// <summary>
    /// Adapter that lets CanAttack call the reflected direct-view method; it fills the same shared
    /// argument buffer as the check.
    /// </summary>
    private bool IsUnitExcluded(Tile t, BaseUnit owner, BaseUnit unit, BaseUnit target, int range)
    {
        _defaultFunctionParams[0] = t;
        _defaultFunctionParams[1] = owner;
        _defaultFunctionParams[2] = unit;
        _defaultFunctionParams[3] = target;
        _defaultFunctionParams[4] = range;
        return (bool)directViewMethod.Invoke(null, _defaultFunctionParams);
    }

	/// <summary>
	/// Runs the ability on every finished GameAction while attached, from the action's source to
	/// its destination.
	/// </summary>
	private void OnGameAction(GameAction action)
    {
        if(frequencyType == ExecutionFrequency.PerAnyAction && attachedUnit != null)
        {
            Resolve(action.SourceTile, action.DestinationTile);
        }
    }

    /// <summary>
    /// Ignores events from a trigger other than the current one and Enter events the flags do not
    /// include; entering units are not filtered by IsApplicable here.
    /// </summary>
    private void OnEnter(HexTrigger trigger, BaseUnit entered)
    {
        if (frequencyType != ExecutionFrequency.PerTrigger || trigger != this.trigger || !Utils.HasAnyFlag(triggerEvent, GridTriggerEvent.Enter))
        {
            return;
        }

        triggerTarget = entered;

        Resolve(attachedUnit.GetTile(), entered.GetTile());
    }

    /// <summary>
    /// Exits are filtered by IsApplicable before triggerTarget is updated, so that check still sees
    /// the previous trigger target.
    /// </summary>
    private void OnExit(HexTrigger trigger, BaseUnit exited)
    {
        if (frequencyType != ExecutionFrequency.PerTrigger || trigger != this.trigger || !Utils.HasAnyFlag(triggerEvent, GridTriggerEvent.Exit) || !IsApplicable(exited))
        {
            return;
        }

        triggerTarget = exited;

        Resolve(attachedUnit.GetTile(), exited.GetTile());
    }

    /// <summary>
    /// Used for both PerAttack and PreAttack, with the tiles the unit's attack event supplies.
    /// </summary>
    private void OnAbilityOwnerAttack(Tile source, Tile dest)
    {
        Resolve(source, dest); 
    }

    private void Resolve(Tile source, Tile dest)
    {
        Resolve(source, dest, (Callback)null);
    }

    private void Resolve(BaseUnit source, BaseUnit dest)
    {
        Resolve(source, dest, (Callback)null);
    }

    /// <summary>
    /// When the source passes IsApplicable and the target is Owner, resolves from the source's
    /// tile; otherwise from the attached unit's tile.
    /// </summary>
    public void Resolve(BaseUnit source, BaseUnit dest, Callback callback) 
    {
        if (IsApplicable(source) && target == ApplicationTarget.Owner)
        {
            Resolve(source.GetTile(), dest.GetTile(), callback);
        }
        else
        {
            Resolve(attachedUnit.GetTile(), dest.GetTile(), callback);    
        }
    }

    /// <summary>
    /// Every path ends in OnAbilityApplyFinished, which balances the IsPlayingAbility.Add made
    /// first and invokes the callback.
    /// </summary>
    public void Resolve(Tile source, Tile dest, Callback callback)
    {
        OnAbilityApplyStarted();
        _callback = callback;

        if(!_resolved)
        {
            OnAbilityApplyFinished();
            return;
        }

        // Owner applies to the source tile and Self to the attached unit's tile, each falling back
        // to dest when unavailable. For example, Self with an attached unit ignores dest entirely.
        Tile chosenTile = dest;
        if(target == ApplicationTarget.Owner)
        {
            if(source != null)
                chosenTile = source;
        }
        else if(target == ApplicationTarget.Self)
        {
            if(attachedUnit != null)
                chosenTile = attachedUnit.GetTile();  
        }

        // Restarting at index 0 is required because ResolveFirstEffect walks the list through this
        // shared counter.
        _effectIndex = 0;
        _callback = callback; 

        if(chosenTile != null && IsAbilityValidForDest(chosenTile))
        {
            _lastAppliedDest = chosenTile; 
            ResolveFirstEffect();
        }
        else 
        {
            OnAbilityApplyFinished();
        }
    }

    private void OnAbilityApplyStarted()
    {
        IsPlayingAbility.Add(this);
    }

    /// <summary>
    /// Starts the next effect and passes ResolveNextEffect as its completion, so effects run
    /// strictly one after another. With two effects: the first call starts effects[0] and sets the
    /// index to 1, its completion starts effects[1] and sets it to 2, and the next call finishes.
    /// </summary>
    private void ResolveFirstEffect()
    {
        if(_effectIndex < effects.Count)
        {
            // The index is advanced before Execute so that a completion firing synchronously moves
            // on to the next effect rather than repeating this one.
            _effectIndex++;
            effects[_effectIndex - 1].Execute(_lastAppliedDest, ResolveNextEffect);
        }
        else
        {
            OnAbilityApplyFinished();
            _lastAppliedDest = null;

            // Only a complete chain counts down; a run rejected in Resolve leaves counter
            // unchanged.
            if (durationType == AbilityDuration.Temporal)
            {
                counter--;
                if(counter <= 0)
                    Terminate(); 
            }
        }
    }

    /// <summary>
    /// Removes the ability through its attached unit; with no unit attached it does nothing.
    /// </summary>
    public void Terminate()
    {
        if(attachedUnit != null)
        {
            attachedUnit.RemoveAbilityForUnit(this);     
        }
    }

    /// <summary>
    /// Callback runs last, after this ability has left IsPlayingAbility.
    /// </summary>
    private void OnAbilityApplyFinished()
    {
        refVal = null;
        IsPlayingAbility.Remove(this);
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// Ends environment abilities when the destroyed unit is their owner.
    /// </summary>
    private void OnEnvAbilityExpires(BaseUnit exiting)
    {
        if (hasEnvEffect && ownerUnit != null && ownerUnit == exiting)
        {
            Terminate();
        }
    }

    /// <summary>
    /// Runs from the attached unit's tile to the tile of the unit that raised envCustomEvent.
    /// </summary>
    private void OnAbilityOwnerEnvChanged(BaseUnit unit)
    {
        if(frequencyType != ExecutionFrequency.CustomEvent)
            return;

        Resolve(attachedUnit.GetTile(), unit.GetTile()); 
    }

    private void ResolveNextEffect()
    {
        ResolveFirstEffect(); 
    }

    /// <summary>
    /// Returns a new list of the top-level effects of that type, in order; nested SubEffects are
    /// not searched.
    /// </summary>
    public List<AbilityEffect> GetAllEffectsOfType(AbilityEffectType type)
    {
        List<AbilityEffect> l = new List<AbilityEffect>();
        int count = effects.Count;
        for(int i = 0; i < count; ++i)
        {
            if(effects[i].Type == type)
            {
                l.Add(effects[i]);
            }
        }
        return l;
    }

    /// <summary>
    /// Tile distance from the attached unit to the tile being applied; 0 outside a run.
    /// </summary>
    public int TargetDistanceFromOwner()
    {
        if(attachedUnit != null && _lastAppliedDest != null)
        {
            return attachedUnit.GetTile().GetDistance(_lastAppliedDest);
        }
        return 0;
    }

    private void OnAbilityOwnerAvailable(BaseUnit available)
    {
        OnAbilityOwnerAvailableOrUpdated(available); 
    }

    private void OnAbilityOwnerUpdate(BaseUnit updated)
    {
        OnAbilityOwnerAvailableOrUpdated(updated); 
    }

    /// <summary>
    /// Acts only for an ability still waiting whose owner ID matches the event's unit; it links the
    /// owner, unsubscribes both global events and adds the destroy listener that
    /// AbilityOwnerChanged could not add.
    /// </summary>
    private void OnAbilityOwnerAvailableOrUpdated(BaseUnit affected)
    {
        //Checks if this specific object actually need retry...
        if(_haveToRetryOwnerInitialization && ownerUnit == null && owner > 0 && owner == affected.ID)
        {
            _haveToRetryOwnerInitialization = false; 

            ownerUnit = affected;

            EventManager.RemoveCB<BaseUnit>(BaseUnit.UNIT_INITIALIZED_EVENT, OnAbilityOwnerAvailable); 
            EventManager.RemoveCB<BaseUnit>(BaseUnit.UNIT_ENVIRONMENT_CHANGED, OnAbilityOwnerUpdate);

            if (hasEnvEffect && ownerUnit != null)
            {
                ownerUnit.AddListener<BaseUnit>(BaseUnit.UNIT_DESTROYED_EVENT, OnEnvAbilityExpires);
            }
        }
    }

    private bool HasMovingEffect()
    {
        foreach(AbilityEffect effect in effects)
        {
            if(effect.Type == AbilityEffectType.Move)
                return true; 
        }
        return false; 
    }

    /// <summary>
    /// The result holds the Ability of every AddAbility effect at any depth, in depth-first order;
    /// this ability itself is not added.
    /// </summary>
    public List<Ability> FindAllEnabledAbilities()
    {
        List<Ability> abilties = new List<Ability>();
        //Add the current one without cloning it...
        FindAllEnabledAbilities(ref abilties, ref effects);
        return abilties; 
    }

    /// <summary>
    /// Walks each effect's SubEffects recursively, appending to the same list.
    /// </summary>
    private void FindAllEnabledAbilities(ref List<Ability> abilities, ref List<AbilityEffect> effects)
    {
        foreach (var effect in effects)
        {
            if (effect.Type == AbilityEffectType.AddAbility)
            {
                abilities.Add(effect.Ability);
            }
            FindAllEnabledAbilities(ref abilities, ref effect.SubEffects);
        }
    }

    /// <summary>
    /// Saves only UID, counter and owner; Construct rebuilds the rest from the cached ability with
    /// that UID.
    /// </summary>
    public AbilityData ToData()
    {
        AbilityData data = new AbilityData();

		data.UID = UID;
        data.counter = counter;
        data.owner = owner;
        return data; 
    }

	#region Caching techniques
    /// <summary>
    /// One argument array shared by all instances for the reflected calls: tile, attached unit,
    /// unit, trigger target, range. Its contents hold only for the duration of a single call.
    /// </summary>
    private static object[] _defaultFunctionParams = new object[5];
    /// <summary>
    /// Abilities between OnAbilityApplyStarted and OnAbilityApplyFinished; Clear empties it.
    /// </summary>
    public static List<Ability> IsPlayingAbility = new List<Ability>();

    bool _hasCheckMethod;
    System.Reflection.MethodInfo checkMethod;
    bool _hasDirectViewMethod;
    System.Reflection.MethodInfo directViewMethod;
    #endregion

    #region overrides
    /// <summary>
    /// Copies the configuration and deep-clones exclusions and effects; runtime state such as
    /// attachedUnit, trigger, Resolved and the compiled expressions is not copied, so the clone
    /// needs its own Initialize.
    /// </summary>
    public Ability Clone() 
    {
		Ability ability = new Ability();
		ability.UID = UID;

		ability.name = name;
		ability.type = type;
        ability.rangeMin = rangeMin; 
        ability.rangeMax = rangeMax; 
		ability.check = check;
		ability.checkFunction = checkFunction;
		ability.durationType = durationType;
		ability.duration = duration;

        ability.counter = counter;
		ability.frequencyType = frequencyType;
        ability.triggerEvent = triggerEvent;
        ability.envCustomEvent = envCustomEvent;
        ability.envAmplitude = envAmplitude;
        ability.useDirectView = useDirectView; 
        ability.directView = directView;
        ability.directViewFunction = directViewFunction;
        ability.hasEnvEffect = hasEnvEffect;
        ability.owner = owner;
        ability.infinite = infinite;
        ability.target = target;
        ability.hideSymbolForExcluded = hideSymbolForExcluded;
        ability.costActionPoints = costActionPoints;
        ability.costEnergyPoints = costEnergyPoints;
        ability.priority = priority;

        foreach (ExcludeAbility excludeAbility in excludeAbilities)
        {
            ability.excludeAbilities.Add(excludeAbility.Clone()); 
        }

        foreach(AbilityEffect effect in effects)
        {
            ability.effects.Add(effect.Clone()); 
        }

		return ability; 
	}

    //Needs a clone...
    public static Ability Construct(AbilityData data)
	{
		// Returns null when the cache has no ability with this UID; otherwise it clones the cached
		// ability before restoring the saved counter and owner, so the cached instance stays
		// untouched.
		Ability ability = AbilityCacheManager.Instance.GetAbility(data.UID);

        if(ability == null)
        {
            return null;
        }
            
		ability = ability.Clone();
        ability.counter = data.counter;
        ability.owner = data.owner;

		return ability;
	}

	/// <summary>
	/// Empties the shared in-progress list.
	/// </summary>
	public static void Clear()
	{
        IsPlayingAbility.Clear(); 
    }

	/// <summary>
	/// True as soon as any effect reports it can execute on the tile; false when there are no
	/// effects.
	/// </summary>
	public bool HasEnabledEffect(Tile targetTile)
	{
		var count = effects.Count;
		for(int i = 0; i < count; ++i)
		{
			if (effects[i].IsExecutableOnTile(targetTile))
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Only keys present overwrite fields, so missing ones keep their current values; enum fields
    /// are read as boxed ints and cast, and the effect and exclusion lists are replaced whole.
    /// </summary>
    public override void FromJson(Hashtable node)
    {
        if (node.Contains(KEY_ABILITY_UID))
            UID = (int)node[KEY_ABILITY_UID];

        if (node.Contains(KEY_ABILITY_NAME))
            name = (string)node[KEY_ABILITY_NAME];

        if (node.Contains(KEY_ABILITY_TYPE))
            type = (AbilityType)(int)node[KEY_ABILITY_TYPE];

        if (node.Contains(KEY_ABILITY_RANGEMIN))
            rangeMin = (int)node[KEY_ABILITY_RANGEMIN];

        if (node.Contains(KEY_ABILITY_RANGEMAX))
            rangeMax = (int)node[KEY_ABILITY_RANGEMAX];

        if (node.Contains(KEY_ABILITY_CHECK))
            check = (string)node[KEY_ABILITY_CHECK];

        if (node.Contains(KEY_ABILITY_CHECKFUNCTION))
            checkFunction = (string)node[KEY_ABILITY_CHECKFUNCTION];

        if (node.Contains(KEY_ABILITY_DURATIONTYPE))
            durationType = (AbilityDuration)(int)node[KEY_ABILITY_DURATIONTYPE];

        if (node.Contains(KEY_ABILITY_DURATION))
            duration = (int)node[KEY_ABILITY_DURATION];

        if (node.Contains(KEY_ABILITY_COUNTER))
            counter = (int)node[KEY_ABILITY_COUNTER];

        if (node.Contains(KEY_ABILITY_FREQUENCYTYPE))
            frequencyType = (ExecutionFrequency)(int)node[KEY_ABILITY_FREQUENCYTYPE];

        if (node.Contains(KEY_ABILITY_TRIGGEREVENT))
            triggerEvent = (GridTriggerEvent)(int)node[KEY_ABILITY_TRIGGEREVENT];

        if (node.Contains(KEY_ABILITY_ENVCUSTOMEVENT))
            envCustomEvent = (string)node[KEY_ABILITY_ENVCUSTOMEVENT];

        if (node.Contains(KEY_ABILITY_ENVAMPLITUDE))
            envAmplitude = (int)node[KEY_ABILITY_ENVAMPLITUDE];

        if (node.Contains(KEY_ABILITY_USEDIRECTVIEW))
            useDirectView = (bool)node[KEY_ABILITY_USEDIRECTVIEW];

        if (node.Contains(KEY_ABILITY_DIRECTVIEW))
            directView = (string)node[KEY_ABILITY_DIRECTVIEW];

        if (node.Contains(KEY_ABILITY_DIRECTVIEWFUNCTION))
            directViewFunction = (string)node[KEY_ABILITY_DIRECTVIEWFUNCTION];

        if (node.Contains(KEY_ABILITY_HASENVEFFECT))
            hasEnvEffect = (bool)node[KEY_ABILITY_HASENVEFFECT];

        if (node.Contains(KEY_ABILITY_EFFECTS))
            effects = MiniJsonExtensions.toList<AbilityEffect>((ArrayList)node[KEY_ABILITY_EFFECTS]);

        if (node.Contains(KEY_ABILITY_EXCLUDEABILITIES))
            excludeAbilities = MiniJsonExtensions.toList<ExcludeAbility>((ArrayList)node[KEY_ABILITY_EXCLUDEABILITIES]);

        if (node.Contains(KEY_ABILITY_INFINITE))
            infinite = (bool)node[KEY_ABILITY_INFINITE];

        if (node.Contains(KEY_ABILITY_TARGET))
            target = (ApplicationTarget)(int)node[KEY_ABILITY_TARGET];

        if (node.Contains(KEY_ABILITY_HIDESYMBOLFOREXCLUDED))
            hideSymbolForExcluded = (bool)node[KEY_ABILITY_HIDESYMBOLFOREXCLUDED];

        if (node.Contains(KEY_ABILITY_OWNER))
            owner = (int)node[KEY_ABILITY_OWNER];

        if (node.Contains(KEY_ABILITY_COSTACTIONPOINTS))
            costActionPoints = (int)node[KEY_ABILITY_COSTACTIONPOINTS];

        if (node.Contains(KEY_ABILITY_COSTENERGYPOINTS))
            costEnergyPoints = (int)node[KEY_ABILITY_COSTENERGYPOINTS];

        if (node.Contains(KEY_ABILITY_PRIORITY))
            priority = (int)node[KEY_ABILITY_PRIORITY];
    }

    /// <summary>
    /// Writes a key only when the field differs from DEFAULT, so default values are omitted from
    /// the output.
    /// </summary>
    public override void ToJsonObject(Hashtable node)
    {
        if (UID != DEFAULT.UID)
            node[KEY_ABILITY_UID] = UID;

        if (name != DEFAULT.name)
            node[KEY_ABILITY_NAME] = name;

        if (type != DEFAULT.type)
            node[KEY_ABILITY_TYPE] = type;

        if (rangeMin != DEFAULT.rangeMin)
            node[KEY_ABILITY_RANGEMIN] = rangeMin;

        if (rangeMax != DEFAULT.rangeMax)
            node[KEY_ABILITY_RANGEMAX] = rangeMax;

        if (check != DEFAULT.check)
            node[KEY_ABILITY_CHECK] = check;

        if (checkFunction != DEFAULT.checkFunction)
            node[KEY_ABILITY_CHECKFUNCTION] = checkFunction;

        if (durationType != DEFAULT.durationType)
            node[KEY_ABILITY_DURATIONTYPE] = durationType;

        if (duration != DEFAULT.duration)
            node[KEY_ABILITY_DURATION] = duration;

        if (counter != DEFAULT.counter)
            node[KEY_ABILITY_COUNTER] = counter;

        if (frequencyType != DEFAULT.frequencyType)
            node[KEY_ABILITY_FREQUENCYTYPE] = frequencyType;

        if (triggerEvent != DEFAULT.triggerEvent)
            node[KEY_ABILITY_TRIGGEREVENT] = triggerEvent;

        if (envCustomEvent != DEFAULT.envCustomEvent)
            node[KEY_ABILITY_ENVCUSTOMEVENT] = envCustomEvent;

        if (envAmplitude != DEFAULT.envAmplitude)
            node[KEY_ABILITY_ENVAMPLITUDE] = envAmplitude;

        if (useDirectView != DEFAULT.useDirectView)
            node[KEY_ABILITY_USEDIRECTVIEW] = useDirectView;

        if (directView != DEFAULT.directView)
            node[KEY_ABILITY_DIRECTVIEW] = directView;

        if (directViewFunction != DEFAULT.directViewFunction)
            node[KEY_ABILITY_DIRECTVIEWFUNCTION] = directViewFunction;

        if (hasEnvEffect != DEFAULT.hasEnvEffect)
            node[KEY_ABILITY_HASENVEFFECT] = hasEnvEffect;

        // Lists are compared by reference, and every instance creates its own lists, so effects
        // and exclusions are written for every ability except DEFAULT itself.
        if ((object)effects != (object)DEFAULT.effects)
            node[KEY_ABILITY_EFFECTS] = effects;

        if ((object)excludeAbilities != (object)DEFAULT.excludeAbilities)
            node[KEY_ABILITY_EXCLUDEABILITIES] = excludeAbilities;

        if (infinite != DEFAULT.infinite)
            node[KEY_ABILITY_INFINITE] = infinite;

        if (target != DEFAULT.target)
            node[KEY_ABILITY_TARGET] = target;

        if (hideSymbolForExcluded != DEFAULT.hideSymbolForExcluded)
            node[KEY_ABILITY_HIDESYMBOLFOREXCLUDED] = hideSymbolForExcluded;

        if (owner != DEFAULT.owner)
            node[KEY_ABILITY_OWNER] = owner;

        if (costActionPoints != DEFAULT.costActionPoints)
            node[KEY_ABILITY_COSTACTIONPOINTS] = costActionPoints;

        if (costEnergyPoints != DEFAULT.costEnergyPoints)
            node[KEY_ABILITY_COSTENERGYPOINTS] = costEnergyPoints;

        if (priority != DEFAULT.priority)
            node[KEY_ABILITY_PRIORITY] = priority;
    }
	#endregion

    /// <summary>
    /// Method-group form of IsApplicable, passed to Tile.ContainsUnit as the unit predicate.
    /// </summary>
    private bool IsApplicableUnit(BaseUnit unit)
    {
        return IsApplicable(unit);
    }

    #region JSON keys
    /// <summary>
    /// Each key string equals its constant's name; FromJson and ToJsonObject must use the same
    /// constant for a field.
    /// </summary>
    public const string KEY_ABILITY_UID = "KEY_ABILITY_UID";
    public const string KEY_ABILITY_NAME = "KEY_ABILITY_NAME";
    public const string KEY_ABILITY_TYPE = "KEY_ABILITY_TYPE";
    public const string KEY_ABILITY_RANGEMIN = "KEY_ABILITY_RANGEMIN";
    public const string KEY_ABILITY_RANGEMAX = "KEY_ABILITY_RANGEMAX";
    public const string KEY_ABILITY_CHECK = "KEY_ABILITY_CHECK";
    public const string KEY_ABILITY_CHECKFUNCTION = "KEY_ABILITY_CHECKFUNCTION";
    public const string KEY_ABILITY_DURATIONTYPE = "KEY_ABILITY_DURATIONTYPE";
    public const string KEY_ABILITY_DURATION = "KEY_ABILITY_DURATION";
    public const string KEY_ABILITY_COUNTER = "KEY_ABILITY_COUNTER";
    public const string KEY_ABILITY_FREQUENCYTYPE = "KEY_ABILITY_FREQUENCYTYPE";
    public const string KEY_ABILITY_TRIGGEREVENT = "KEY_ABILITY_TRIGGEREVENT";
    public const string KEY_ABILITY_ENVCUSTOMEVENT = "KEY_ABILITY_ENVCUSTOMEVENT";
    public const string KEY_ABILITY_ENVAMPLITUDE = "KEY_ABILITY_ENVAMPLITUDE";
    public const string KEY_ABILITY_USEDIRECTVIEW = "KEY_ABILITY_USEDIRECTVIEW";
    public const string KEY_ABILITY_DIRECTVIEW = "KEY_ABILITY_DIRECTVIEW";
    public const string KEY_ABILITY_DIRECTVIEWFUNCTION = "KEY_ABILITY_DIRECTVIEWFUNCTION";
    public const string KEY_ABILITY_HASENVEFFECT = "KEY_ABILITY_HASENVEFFECT";
    public const string KEY_ABILITY_EFFECTS = "KEY_ABILITY_EFFECTS";
    public const string KEY_ABILITY_EXCLUDEABILITIES = "KEY_ABILITY_EXCLUDEABILITIES";
    public const string KEY_ABILITY_INFINITE = "KEY_ABILITY_INFINITE";
    public const string KEY_ABILITY_TARGET = "KEY_ABILITY_TARGET";
    public const string KEY_ABILITY_HIDESYMBOLFOREXCLUDED = "KEY_ABILITY_HIDESYMBOLFOREXCLUDED";
    public const string KEY_ABILITY_OWNER = "KEY_ABILITY_OWNER";
    public const string KEY_ABILITY_COSTACTIONPOINTS = "KEY_ABILITY_COSTACTIONPOINTS";
    public const string KEY_ABILITY_COSTENERGYPOINTS = "KEY_ABILITY_COSTENERGYPOINTS";
    public const string KEY_ABILITY_PRIORITY = "KEY_ABILITY_PRIORITY";
    #endregion

    /// <summary>
    /// The angle in degrees, as Tile.GetAngle measures it, from the attached unit's tile toward the
    /// tile the ability is being applied to; 0 while either is unknown.
    /// </summary>
    public int GetDirection()
    {
        if (attachedUnit != null && attachedUnit.GetTile() != null && _lastAppliedDest != null)
        {
            return attachedUnit.GetTile().GetAngle(_lastAppliedDest);
        }
        return 0;
    }

    /// <summary>
    /// Whether the ability runs when its frequency comes: a unit's death switches its abilities
    /// off, except those that show at death, and its revival on again.
    /// </summary>
    public bool isAbilityActive = true;

    public bool showAtDeath;

    /// <summary>
    /// The ability's rank when a list of abilities is sorted (IListExtensions.Sort): higher first.
    /// </summary>
    public int priority;
}
