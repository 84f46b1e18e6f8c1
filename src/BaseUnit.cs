/*
 * Models one game unit as a Unity component: its base stats and health, team, tile, abilities and
 * HUD. Awake builds the stat modifiers and loads cached BaseUnitData over defaults, Start creates
 * the health text and bar, and a unit can be reloaded from or saved to HexGridItemData. Abilities
 * drive the derived stats: adding or removing one recomputes the range stats for its type, and
 * effects rebuild ModifierData that the damage, health, speed and range properties fold into their
 * base values on each read. Damage, healing, tile, ability and counter changes go through
 * GameController.ExecuteCommand with a setter callback rather than being written in place, and
 * OnExecute runs the abilities of an ExecutionFrequency with a countdown callback. A static list
 * of enabled units, kept by OnEnable and OnDisable, serves turn notifications, lookups, saving and
 * removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BaseUnit : BaseMessenger
{
    #region FIELDS

    /// <summary>
    /// When set, its parent object is what the visibility property and Start switch off and on, and
    /// the team color goes to its materials; when it is null, mainWidget gets the team color
    /// instead.
    /// </summary>
    public Renderer mainRenderer; //Renderer(skinned or mesh) of the unit (for changing color)
    public Renderer[] renderers; //Renderer(skinned or mesh) of the unit's parts (for changing color)
    public UIWidget mainWidget;
    public SubMeshController subMeshController;
    public GameObject hudTextPrefab; //Prefab of HUD Text
    public Transform hudTextTarget; //Position of damage/heal text
    protected HUDText damageHealthText = null; //Label for showing damage/heal text
    /// <summary>
    /// Seconds the healthbar stays shown after a health change before IM_HideMiniInfo runs; one
    /// value shared by every unit.
    /// </summary>
    public static float miniInfoLifetime = 1.5f;
    public GameObject
        hudHealthbarPrefab; //Prefab of HUD Healthbar
    public Transform hudHealthbarTarget; //Position of healthbar

    /// <summary>
    /// Created in Start only when hudHealthbarPrefab is set; it stays null otherwise, and every use
    /// below checks for that.
    /// </summary>
    protected HUDHealthbar healthbar = null;

    public float walkSpeed = 2.0f; //Default walk speed
    public string identifier = String.Empty; //Unique unit identifier
    public AudioClip selectedSound; //Clip that sound as if unit is selected
    public string selectedEffect = string.Empty; // Effect that play as unit is selected
    public int speedRotate;
    [HideInInspector] public List<Ability> abilities = new List<Ability>(0); //Lists of abilities for this unit
    [HideInInspector] public string path = String.Empty;
    public bool isObstacle = true; //If set true - AI will avoid this unit at finding path
    /// <summary>
    /// Upper bound of the two-argument CalcModifierInt, so it caps MaxHealth, Speed, AttackRange
    /// and AttackRangeMin, but not the damage stats, which use the unclamped overload.
    /// </summary>
    public int healthLimit = int.MaxValue; //Maximum health for this unit

    public Boolean canAttack = true;

    public Boolean isKnockbackable = true;

    public Boolean isPullable = true;

    public Boolean canBeUpgraded = true;
    
    public GameObject BalloonPrefab; //Boss's balloon Prefab
    public Transform BalloonTarget; //Balloon's Target for displaying
    public UIAtlas BalloonAtlas; //Atlas for balloon
    /// <summary>
    /// Only switched on and off by ShowBalloon and HideBalloon, both of which skip a null balloon.
    /// </summary>
    protected BalloonFiller _MBalloon;

    /// <summary>
    /// Stays -1 until assigned; the ID getter throws during play while it is 0 or below.
    /// </summary>
    private int _id = -1;
    /// <summary>
    /// Colors of the floating health text: green for gains, red for losses and for the "H" marker
    /// of a hit that left health unchanged.
    /// </summary>
    private Color32 green = new Color32(67, 255, 67, 255);
    private Color32 red = new Color32(252, 54, 22, 255);

    public bool isEmpty;
    public bool ignoreTrigger = false;
    public bool preventLoss = false;
    public bool autoStomp = false;
    public UnitInfo info;
		
	public UITexture shadow;
	public int helpPriority = 0;

	private UnitPointerMeneger _unitPointer;

    public bool immortal = false; //Is this unit killable or not
    /// <summary>
    /// These base stats are written only through their properties, which pass each value through
    /// Utils.EncodeValue, and are read back through Utils.DecodeValue; reading or writing the raw
    /// fields skips that pairing.
    /// </summary>
    private int _physicalDamageBase; //Base phys damage 
    private int _magicalDamageBase; //Base mag damage
    private int _attackRangeBase; //Base attack range
    private int _attackRangeBaseMin; //Base attack range
    private int _speedBase; //Base speed
    private int _healthBase; //Max health base (not modified)
    private int _specialRangeBase; //Special attack range
    private int _currentHealth; //Current health

    private bool _isVisibleForOpponent = true;
    /// <summary>
    /// Starts as Team.NONE, which IsNeutral treats as having no team.
    /// </summary>
    private Team _team = Team.NONE; //Unit team e.g. controller

    /// <summary>
    /// Filled while loading BaseUnitData by cloning each handler and subscribing it with this unit;
    /// drained by UnsubscribeFromEvents when the unit is destroyed.
    /// </summary>
    public System.Collections.Generic.List<UnitEventHandler> eventHandlers = new System.Collections.Generic.List<UnitEventHandler>();

    /// <summary>
    /// Invoked by OnUnitCreated once the creation abilities have been started.
    /// </summary>
    public Callback Started;
    /// <summary>
    /// Key used by Init_BaseUnitDataCash to look up cached data, and saved as typeID by
    /// GetHexGridItemData.
    /// </summary>
    public int UID;
    public int targetRank;
    /// <summary>
    /// 0 means no rank was loaded; AttackerRank then falls back to the larger damage stat.
    /// </summary>
    private int _attackerRank_cache;

    private Tile _tile;
    private bool _isSelected = false;
    /// <summary>
    /// Set by TriggerUnitCreated; when it is already set by the time Start runs, Start does not run
    /// the creation abilities a second time.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Set by MarkAsCreated; it suppresses the global onSmthCreated event in OnUnitCreated.
    /// </summary>
    private bool created;
    /// <summary>
    /// Off unless SetRegisterHealingStats turns it on; it gates the stats and achievements calls in
    /// Heal.
    /// </summary>
    private bool _registerHealingStats;

    /// <summary>
    /// Written by _OnAddAbility from the Move abilities; unlike the base stats, these two are
    /// stored as plain values.
    /// </summary>
    private int _moveRange;
    private int _flyRange;

    /// <summary>
    /// Invoked by DoKnockBack after the move command, and only for knockbackable units.
    /// </summary>
    public OnKnockBackDelegate knockBackDelegate;

    public BetterList<AbilityEffectIcon> abilityEffectIcons = new BetterList<AbilityEffectIcon>();

    #endregion FIELDS

    #region STATIC FIELDS

    /// <summary>
    /// Every enabled unit: OnEnable adds and OnDisable removes, so disabling a unit drops it from
    /// turn notifications, lookups, HUD toggles and saving.
    /// </summary>
    protected static List<BaseUnit> _allUnits = new List<BaseUnit>();
    /// <summary>
    /// Units waiting for DestroyMarkedUnits; each appears at most once, because the
    /// IsMarkedAsRemoved setter checks before adding.
    /// </summary>
    private static List<BaseUnit> _markedAsRemoved = new List<BaseUnit>();

    public static int knockoutDeathThreshold = 1;
    /// <summary>
    /// Both counters are reset to 0 by ClearAllUnits.
    /// </summary>
    public static int lastUID = 0;
    public static int uidCounter = 0;

    #endregion

    #region PROPERTIES

    public BalloonFiller MBalloon
    {
	    get { return _MBalloon; }
    }
	
	public UnitPointerMeneger UnitPointer
	{
		get { return _unitPointer; }
	}

    public int PhysicalDamageBase
    {
        get { return Utils.DecodeValue(_physicalDamageBase); }
        protected set { _physicalDamageBase = Utils.EncodeValue(value); }
    }

    public int MagicalDamageBase
    {
        get { return Utils.DecodeValue(_magicalDamageBase); }
        protected set { _magicalDamageBase = Utils.EncodeValue(value); }
    }

    public int AttackRangeBase
    {
        get { return Utils.DecodeValue(_attackRangeBase); }
        protected set { _attackRangeBase = Utils.EncodeValue(value); }
    }

    public int AttackRangeBaseMin
    {
        get { return Utils.DecodeValue(_attackRangeBaseMin); }
        protected set { _attackRangeBaseMin = Utils.EncodeValue(value); }
    }

    public int SpeedBase
    {
        get { return Utils.DecodeValue(_speedBase); }
        protected set { _speedBase = Utils.EncodeValue(value); }
    }

    /// <summary>
    /// Unlike the other base stats, its setter is public; MaxHealth is derived from it on each
    /// read.
    /// </summary>
    public int HealthBase
    {
        get { return Utils.DecodeValue(_healthBase); }
        set { _healthBase = Utils.EncodeValue(value); }
    }

    public int SpecialRangeBase
    {
        get { return Utils.DecodeValue(_specialRangeBase); }
        protected set { _specialRangeBase = Utils.EncodeValue(value); }
    }

    /// <summary>
    /// Recomputed on each read and clamped to 0..healthLimit; e.g. HealthBase 40 with int_base 10,
    /// int_mult1 0, int_mult2 1 and int_final 0 gives 50.
    /// </summary>
    public int MaxHealth
    {
        get { return CalcModifierInt(HealthBase, HealthModifier); }
    }

    public int CurrentHealth
    {
        get { return Utils.DecodeValue(_currentHealth); }
        protected set { _currentHealth = Utils.EncodeValue(value); }
    }

    /// <summary>
    /// This is floating-point division, so a MaxHealth of 0 gives NaN or infinity instead of
    /// throwing.
    /// </summary>
    public double CurrentHealthNormilized
    {
        get { return (double) CurrentHealth/(double) MaxHealth; }
    }

    /// <summary>
    /// Truncates: 37 of 50 gives 0.74, so 74; immortal units report 100 whatever their health.
    /// </summary>
    public int CurrentHealthPercents
    {
        get { return immortal ? 100 : (int) (CurrentHealthNormilized*100); }
    }

    public ModifierData PhysicalDamageModifier { get; protected set; }

    public ModifierData PhysicalDefenceModifier { get; protected set; }

    public ModifierData MagicalDamageModifier { get; protected set; }

    public ModifierData MagicalDefenceModifier { get; protected set; }

    public ModifierData AttackRangeModifier { get; protected set; }

    public ModifierData SpeedModifier { get; protected set; }

    public ModifierData HealthModifier { get; protected set; }

    public bool isVisibleForOpponent
    {
        get { return _isVisibleForOpponent; }
        // Ignored entirely for neutral units, units of the player's own team and units without
        // mainRenderer: even the stored flag stays as it was. Otherwise it hides or shows the
        // renderer's parent object and the shadow.
        set
        {
            if (team != Team.NONE && team != GameController.Instance.OwnTeam && mainRenderer != null)
			{
				_isVisibleForOpponent = value;
				if(mainRenderer != null)
					mainRenderer.transform.parent.gameObject.SetActive(value);
				if(shadow != null) shadow.gameObject.SetActive(value);
			}
        }
    }

    /// <summary>
    /// True for any visible unit, and for a hidden one when it belongs to the player's own team.
    /// </summary>
    public bool IsVisibleNow
    {
        get { return isVisibleForOpponent || (!isVisibleForOpponent && team == GameController.Instance.OwnTeam); }
    }

    public int Speed //Speed for moving or jumping
    {
        get { return CalcModifierInt(SpeedBase, SpeedModifier); }
    }

    public int MoveRange
    {
        get { return _moveRange; }
        protected set { _moveRange = value; }
    }

    public int FlyRange
    {
        get { return _flyRange; }
        protected set { _flyRange = value; }
    }

    public int AttackRange
    {
        get { return CalcModifierInt(AttackRangeBase, AttackRangeModifier); }
    }

    public int AttackRangeMin
    {
        get { return CalcModifierInt(AttackRangeBaseMin, AttackRangeModifier); }
    }

    /// <summary>
    /// Reads the base value directly; no modifier applies to the special range.
    /// </summary>
    public int SpecialRange
    {
        get { return SpecialRangeBase; }
    }

    /// <summary>
    /// Uses the three-argument overload with 1 as the scale factor, so scaled modifier terms count
    /// once and the result is not clamped to healthLimit.
    /// </summary>
    public int PhysicalDamage
    {
        get { return CalcModifierInt(PhysicalDamageBase, PhysicalDamageModifier, 1); }
    }

    public int MagicalDamage
    {
        get { return CalcModifierInt(MagicalDamageBase, MagicalDamageModifier, 1); }
    }

    public Team team
    {
        get { return _team; }
        // Recolors only on an actual change, so assigning the same team again does no material
        // work.
        set
        {
            if (_team != value)
            {
                _team = value;
                UpdateTeamColor();
            }
        }
    }

    private bool _selectable;

    public bool IsSelectable
    {
        get { return _selectable; }
        protected set { _selectable = value; }
    }

    public EffectManager EffectManager { get; protected set; }

    public int ID
    {
        get
        {
            if (_id <= 0 && Application.isPlaying)
            {
                throw new Exception("id is not correctly set");
            }
            else
            {
                return _id;
            }
        }
        // Sends unitUGotId on the global bus only when the value changes, so loading the same id
        // again stays silent.
        set
        {
            if (_id != value)
            {
                _id = value;
                EventBus.Global.Send<BaseUnit>("unitUGotId", this);
            }
        }
    }

    private int _knockoutDeathTurnCounter; //knockout counter

    public int knockoutDeathTurnCounter
    {
        get { return _knockoutDeathTurnCounter; }
        // The field is not written here: the change goes through an IntPropertyChangeCommand whose
        // setter, OnKnockoutDeathTurnCounterChanged, stores the value, so it passes through
        // GameController's command handling. No command is made when the value is unchanged.
        set
        {
            if (_knockoutDeathTurnCounter != value)
            {
                var command = new IntPropertyChangeCommand();
                command.Previous = _knockoutDeathTurnCounter;
                command.Current = value;
                command.Setter(OnKnockoutDeathTurnCounterChanged);
                GameController.Instance.ExecuteCommand(command);
            }
        }
    }

    private ObjectSocketSystem _objectSocketSystem;
    private bool _isLoading;

    public ObjectSocketSystem ObjectSocketSystem
    {
        get { return _objectSocketSystem; }
        private set { _objectSocketSystem = value; }
    }

	public bool IsLoading
    {
        get { return _isLoading; }
        protected set { _isLoading = value; }
    }

    /// <summary>
    /// E.g. PhysicalDamage 7 and MagicalDamage 12 give 12 when no rank was loaded; a loaded rank is
    /// returned as is.
    /// </summary>
    public int AttackerRank
    {
        get
        {
            if(_attackerRank_cache == 0)
                return Mathf.Max(PhysicalDamage, MagicalDamage);
            else
                return _attackerRank_cache;
        }
    }

	public HighlightableObject HighlightableComponent { get; private set; }

    #endregion

    #region METHODS

    #region Unity's messages

    /// <summary>
    /// The modifiers are created before Init_BaseUnitDataCash, because MaxHealth, Speed and the
    /// other derived stats read them. Setting knockoutDeathTurnCounter to 0 issues no command, as
    /// the field already starts at 0 and its setter only acts on a change.
    /// </summary>
    protected void Awake()
    {
        IsLoading = false;
        EffectManager = new EffectManager(this);
        ObjectSocketSystem = this.GetComponent<ObjectSocketSystem>();
        IsSelectable = false;
        knockoutDeathTurnCounter = 0;

        MoveRange = 0;
        FlyRange = 0;
        PhysicalDamageBase = 0;
        MagicalDamageBase = 0;
        AttackRangeBase = 0;
        AttackRangeBaseMin = 0;
        SpeedBase = 0;
        SpecialRangeBase = 0;

        PhysicalDamageModifier = new ModifierData();
        PhysicalDefenceModifier = new ModifierData();
        MagicalDamageModifier = new ModifierData();
        MagicalDefenceModifier = new ModifierData();
        AttackRangeModifier = new ModifierData();
        SpeedModifier = new ModifierData();
        HealthModifier = new ModifierData();

        Init_BaseUnitDataCash();

        GridManager.Instance.BindUnit(this);
		_unitPointer = new UnitPointerMeneger();
        // Added at runtime; RebuildSubMeshes reinitialises its materials after a mesh rebuild.
        HighlightableComponent = gameObject.AddComponent<HighlightableObject>();
        HighlightableComponent.OccluderOn();
	}

    /// <summary>
    /// Runs after Awake's data load, so the healthbar is first filled from the loaded health.
    /// </summary>
    protected void Start()
    {
        //Create damage/heal indicator
        if (HUDRoot.RootObject != null && hudTextPrefab != null && hudTextTarget != null)
        {
            // The text object is created under the HUD root, not under the unit, and
            // UIFollowTarget keeps it over hudTextTarget.
            GameObject obj = NGUITools.AddChild(HUDRoot.RootObject, hudTextPrefab);
            damageHealthText = obj.GetComponentInChildren<HUDText>();
            UIFollowTarget follow = obj.AddComponent<UIFollowTarget>();
            follow.target = hudTextTarget;
        }

        //Create healthbar indicator
        if (hudHealthbarPrefab != null)
        {
            GameObject target = gameObject; //Select target
            if (hudHealthbarTarget != null)
                target = hudHealthbarTarget.gameObject;

            // The healthbar is parented under the unit itself or under hudHealthbarTarget, so it
            // moves with the unit without a follow component.
            GameObject obj = NGUITools.AddChild(target, hudHealthbarPrefab);
            healthbar = obj.GetComponentInChildren<HUDHealthbar>();
			healthbar.Value = (float)CurrentHealthNormilized;
        }
		// The bar starts hidden; ShowMiniInfo reveals it on health changes.
		IM_HideMiniInfo();

        // TriggerUnitCreated sets isLoaded, so a unit triggered before Start does not run its
        // creation abilities twice.
        if (isLoaded == false)
            OnExecute(ExecutionFrequency.OnUnitCreated, OnUnitCreated);

        //hide unit that is not visible for this player
        if ((this.team != Team.NONE) && (this.IsVisibleNow == false)&& (mainRenderer != null))
        {
			if(mainRenderer != null)
				mainRenderer.transform.parent.gameObject.SetActive(false);
			if(shadow != null) shadow.gameObject.SetActive(false);
            // A hidden enemy unit loses its healthbar for good: the prefab reference is cleared as
            // well as the instance destroyed.
            if (hudHealthbarPrefab != null)
            {
                hudHealthbarPrefab = null;
                if (healthbar != null) Destroy(healthbar.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs the creation abilities now instead of waiting for Start; the flag is set only after the
    /// call.
    /// </summary>
    public void TriggerUnitCreated()
    {
        OnExecute(ExecutionFrequency.OnUnitCreated, OnUnitCreated);
        isLoaded = true;
    }

    private void OnUnitCreated()
    {
		// The global event is skipped for units marked by MarkAsCreated, while Started still runs.
		if(!created) EventBus.Global.Send<BaseUnit, BaseUnit>("onSmthCreated", null, this);
		if (Started != null)
			Started();
    }

    /// <summary>
    /// Effect timers do not advance while the game is paused, because no delta is handed to
    /// EffectManager then.
    /// </summary>
    protected void Update()
    {
        if (GameController.IsPauseStatic())
            return;

        float dtime = Time.deltaTime;

        EffectManager.Update(dtime);
    }

    private void UpdateTeamColor()
    {
        if (mainRenderer != null)
        {
            UpdateRendererColors(mainRenderer);
        }
		else if(mainWidget != null)
		{
			mainWidget.color = TeamHelper.GetTeamColor(team);
		}

        foreach (var renderer in renderers)
        {
            UpdateRendererColors(renderer);
        }
    }

    /// <summary>
    /// Reading Renderer.materials gives this renderer its own material instances, so tinting one
    /// unit leaves other units that share the asset untouched. Materials with a
    /// _SmoothnessTextureChannel color take the team color there and keep that property's alpha;
    /// the rest get it as their main color.
    /// </summary>
    private void UpdateRendererColors(Renderer rend)
    {
        for (int i = 0; i < rend.materials.Length; i++)
        {
            Material m = rend.materials[i];
            if (m.HasProperty("_SmoothnessTextureChannel"))
            {
                Color c = TeamHelper.GetTeamColor(team);
                c.a = m.GetColor("_SmoothnessTextureChannel").a;
                m.SetColor("_SmoothnessTextureChannel", c);
            }
            else
            {
                m.color = TeamHelper.GetTeamColor(team);
            }
        }
    }

    /// <summary>
    /// Each step here is undone in OnDisable, so the two must stay paired; the unit joins _allUnits
    /// and the local bus each time it is enabled. A unit enabled while dead runs OnDead(true) again
    /// to deactivate its abilities.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (subMeshController != null)
            subMeshController.onChanged += SubMeshLoadFinish;
        EventBus.Local.Subscribe<BaseUnit>("unitStep", OnUnitStep);
        EventBus.Local.Subscribe<BaseUnit, Tile, Tile>("unitOnKnockback", OnUnitKnockback);
        EventBus.Local.Subscribe<BaseUnit, Tile, Tile>("unitBeforeTeleport", OnUnitBeforeTeleport);
        EventBus.Local.Subscribe<BaseUnit, Tile, Tile>("unitBeforeKnockback", OnUnitBeforeKnockback);
        _allUnits.Add(this);
        UpdateTeamColor();

        foreach (var ability in abilities)
            ability.attachedUnit = this;
        if (IsDead)
            OnDead(true);
    }

    /// <summary>
    /// SetTile(null) detaches the unit from its tile and sends unitStep, so a disabled unit no
    /// longer occupies the grid.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (subMeshController != null)
            subMeshController.onChanged -= SubMeshLoadFinish;
        EventBus.Local.Unsubscribe<BaseUnit>("unitStep", OnUnitStep);
        EventBus.Local.Unsubscribe<BaseUnit, Tile, Tile>("unitOnKnockback", OnUnitKnockback);
        EventBus.Local.Unsubscribe<BaseUnit, Tile, Tile>("unitBeforeTeleport", OnUnitBeforeTeleport);
        EventBus.Local.Unsubscribe<BaseUnit, Tile, Tile>("unitBeforeKnockback", OnUnitBeforeKnockback);
        _allUnits.Remove(this);
        foreach (var ability in abilities)
            ability.attachedUnit = null;
        SetTile(null);
        _unitPointer.RemoveUnitArrows(this);
    }

    /// <summary>
    /// The damage text lives under the HUD root rather than under the unit, so it has to be
    /// destroyed explicitly here.
    /// </summary>
    private void OnDestroy()
    {
        if (damageHealthText != null)
            NGUITools.Destroy(damageHealthText.gameObject);
        UnsubscribeFromEvents();
    }

    #endregion

    /// <summary>
    /// An immortal unit is neither alive nor dead by these checks, whatever its health.
    /// </summary>
    public bool IsAlive
    {
        get { return !immortal && CurrentHealth > 0; }
    }

    public bool IsDead
    {
        get { return !immortal && !(CurrentHealth > 0); }
    }

    public bool IsImmortal
    {
        get { return immortal; }
    }

    /// <summary>
    /// Checking the owner unit with the other (us and enemy, for example).
    /// if other unit is 'null' then unit will be compared to the current team
    /// </summary>
    /// <param name="unit">Target unit</param>
    /// <returns>Is same team or is not</returns>
    public bool isSameTeam(BaseUnit unit)
    {
        if (unit == null)
        {
            return team != Team.NONE && GameController.Instance.CurrentTeam == team;
        }

        // A neutral caller is never same-team here, and isDifferentTeam returns false for it too.
        // Against a neutral other, the answer is whether GameController's CurrentTeam is this
        // unit's team.
        if (IsNeutral)
            return false;
        if (unit.IsNeutral)
            return GameController.Instance.CurrentTeam == team;
        return team == unit.team;
    }

    /// <summary>
    /// Mirrors isSameTeam; with a null unit, a unit on team A counts as different whenever
    /// CurrentTeam is not A.
    /// </summary>
    public bool isDifferentTeam(BaseUnit unit)
    {
        if (unit == null)
        {
            return team != Team.NONE && GameController.Instance.CurrentTeam != team;
        }

        if (IsNeutral)
            return false;
        if (unit.IsNeutral)
            return GameController.Instance.CurrentTeam != team;
        return team != unit.team;
    }

    public bool IsNeutral
    {
        get { return team == Team.NONE; }
    }

    /// <summary>
    /// Adds the ability to the unit and make all neccessary changes
    /// </summary>
    /// <param name="ability">Ability to add</param>
    private void OnAbilityAdd(Ability ability)
    {
        if (ability == null)
            return;

        // A duplicate is ignored. A dead unit receives the ability already inactive unless
        // showAtDeath is set, matching what OnDead does to the abilities it already has. The list
        // is re-sorted before Initialize runs, and AbilityAdded then recomputes the range stats
        // for the ability's type.
        if (!abilities.Contains(ability))
        {
            if (IsDead && !ability.showAtDeath)
                ability.isAbilityActive = false;
            abilities.Add(ability);
            IListExtensions.Sort(abilities);
            ability.Initialize();
            ability.attachedUnit = this;
            StatsController.Instance.TrackAbilityUse(ability);
            AbilityAdded(ability);
        }
    }

    /// <summary>
    /// Removes the ability from the unit and make all neccessary changes
    /// </summary>
    /// <param name="ability">Ability to remove</param>
    private void OnAbilityRemove(Ability ability)
    {
        if (ability == null)
            return;

        // Removal recomputes the same range stats as adding, through AbilityRemoved, so a unit
        // losing its last Move ability ends with MoveRange and FlyRange 0.
        if (abilities.Contains(ability))
        {
            abilities.Remove(ability);
            ability.attachedUnit = null;
            AbilityRemoved(ability);
        }
    }

    /// <summary>
    /// An unknown UID resolves to null, which the other overload ignores.
    /// </summary>
    private void OnAbilityRemove(int abilityUID)
    {
        OnAbilityRemove(GetAbilityByUID(abilityUID));
    }

    /// <summary>
    /// Goes through a command instead of calling OnAbilityAdd directly; the command is handed both
    /// OnAbilityAdd and OnAbilityRemove, and RemoveAbilityForUnit passes the same pair.
    /// </summary>
    public void AddAbilityForUnit(Ability ability)
    {
        AddAbilityCommand command = new AddAbilityCommand();
        command.OnExecuteCallback(OnAbilityAdd, OnAbilityRemove);
        command.unit = this;
        command.ability = ability;
        GameController.Instance.ExecuteCommand(command);
    }

    public void RemoveAbilityForUnit(Ability ability)
    {
        RemoveAbilityCommand command = new RemoveAbilityCommand();
        command.OnExecuteCallback(OnAbilityAdd, OnAbilityRemove);
        command.unit = this;
        command.ability = ability;
        GameController.Instance.ExecuteCommand(command);
    }

    /// <summary>
    /// Each handler is told to subscribe to null before it is dropped, front first, until the list
    /// is empty.
    /// </summary>
    private void UnsubscribeFromEvents()
    {
        //Unsubscribe all events
        while (eventHandlers.Count > 0)
        {
            eventHandlers[0].SubscribeAll(null);
            eventHandlers.Remove(eventHandlers[0]);
        }
    }

    /// <summary>
    /// Each pass removes the first entry through OnAbilityRemove, so the range stats are recomputed
    /// after every single removal.
    /// </summary>
    private void UnsubscribeFromAllAbilities()
    {
        while (abilities.Count > 0)
        {
            OnAbilityRemove(abilities[0]);
        }
    }

    private void AbilityAdded(Ability ability)
    {
        if (!string.IsNullOrEmpty(ability.name))
        {
            EventBus.Local.Send<BaseUnit>("unitGot_" + ability.name + "_ability", this);
            EventBus.Global.Send<BaseUnit>("unitGot_" + ability.name + "_ability", this);
        }

        _OnAddAbility(ability.type);
    }

    private void AbilityRemoved(Ability ability)
    {
        if (!string.IsNullOrEmpty(ability.name))
        {
            EventBus.Local.Send<BaseUnit>("unitGot_" + ability.name + "_ability", this);
        }

        _OnAddAbility(ability.type);
    }

    /// <summary>
    /// Only the stats tied to the given type are recomputed; other ability types change nothing
    /// here. For Move, FlyRange leaves out PerTrigger abilities while MoveRange counts them all.
    /// </summary>
    private void _OnAddAbility(AbilityType type)
    {
        if (type == AbilityType.Move)
        {
            MoveRange = MaximumOnGround(type);
            FlyRange = MaximumOnGround(type, true);
        }
        else if (type == AbilityType.Attack)
        {
            AttackRangeBase = MaximumOnGround(type);
            AttackRangeBaseMin = MinimumIfExists(type);
        }
        else if (type == AbilityType.Special)
        {
            SpecialRangeBase = MaximumOnGround(type);
        }
    }

    private int MaximumOnGround(AbilityType type)
    {
        return MaximumOnGround(type, false);
    }

    /// <summary>
    /// Largest rangeMax among abilities of the type, active or not; e.g. ranges 2 and 4 give 4, and
    /// no match gives 0.
    /// </summary>
    private int MaximumOnGround(AbilityType type, bool excludingFlights)
    {
        int result = 0;
        foreach (var ability in abilities)
        {
            if (type == ability.type)
            {
                if (!excludingFlights || ability.frequencyType != ExecutionFrequency.PerTrigger)
                    result = Mathf.Max(result, ability.rangeMax);
            }
        }
        return result;
    }

    private int MinimumOfAll(AbilityType type)
    {
        if (abilities.Count > 0)
        {
            int result = int.MaxValue;
            foreach (var ability in abilities)
            {
                if (type == ability.type)
                    result = Mathf.Min(result, ability.rangeMin);
            }
            return result;
        }

        return 0;
    }

    /// <summary>
    /// Smallest rangeMin among abilities of the type that carry a damage effect; e.g. 1 and 3 give
    /// 1. An empty list gives 0, while a non-empty list with no such ability leaves int.MaxValue.
    /// </summary>
    private int MinimumIfExists(AbilityType type)
    {
        if (abilities.Count > 0)
        {
            int result = int.MaxValue;
            foreach (var ability in abilities)
            {
                if (type == ability.type && ability.effects.Find(IsDamageEffect) != null)
                {
                    result = Mathf.Min(result, ability.rangeMin);
                }
            }
            return result;
        }

        return 0;
    }

    private static bool IsDamageEffect(AbilityEffect effect)
    {
        return effect.Type == AbilityEffectType.MagicalDamage || effect.Type == AbilityEffectType.PhysicalDamage ||
               effect.Type == AbilityEffectType.SpecialMagicalDamage || effect.Type == AbilityEffectType.SpecialPhysicalDamage;
    }

    /// <summary>
    /// Only active abilities are returned, in list order, as a new list.
    /// </summary>
    public List<Ability> abilitiesByType(AbilityType type)
    {
        return abilities.FindAll(a => a.isAbilityActive && a.type == type);
    }

    /// <summary>
    /// Returns at the first active ability holding an effect of type t, so later abilities are
    /// ignored: for Move and Teleport it gives that ability's rangeMax, for any other type the
    /// effect's own value, and 0 when nothing matches.
    /// </summary>
    private int _effectByType(AbilityEffectType t)
    {
        for (int i = 0; i < abilities.Count; i++)
        {
            Ability a = abilities[i];
            for (int k = 0; k < a.effects.Count; k++)
            {
                AbilityEffect e = a.effects[k];
                if (e.Type == t && a.isAbilityActive)
                {
                    if (t == AbilityEffectType.Move || t == AbilityEffectType.Teleport)
                    {
                        return a.rangeMax;
                    }
                    else
                    {
                        return e.ApplicationValue.Value;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Concatenates each ability's matching effects in ability order into a new list on every call.
    /// </summary>
    public List<AbilityEffect> effectsByType(AbilityEffectType type)
    {
        List<AbilityEffect> effs = new List<AbilityEffect>();
        for (int i = 0; i < abilities.Count; i++)
        {
            effs.AddRange(abilities[i].GetAllEffectsOfType(type));
        }
        return effs;
    }

    /// <summary>
    /// Effects from an inactive ability change nothing. SpeedBase takes the larger of the Move and
    /// Teleport results; e.g. Move range 3 and Teleport range 5 give 5.
    /// </summary>
    private void UpdateStats(AbilityEffect ae)
    {
        if (ae.Ability != null && !ae.Ability.isAbilityActive)
            return;

        if (ae.Type == AbilityEffectType.PhysicalDamage)
	    {
	        PhysicalDamageBase = _effectByType(AbilityEffectType.PhysicalDamage);
	    }
	    else if (ae.Type == AbilityEffectType.MagicalDamage)
	    {
            MagicalDamageBase = _effectByType(AbilityEffectType.MagicalDamage);
	    }
        else if (ae.Type == AbilityEffectType.Move || ae.Type == AbilityEffectType.Teleport)
        {
            SpeedBase = Math.Max(_effectByType(AbilityEffectType.Move), _effectByType(AbilityEffectType.Teleport));
        }
	}

    /// <summary>
    /// Rebuilds the whole modifier for the effect's type from scratch: it is cleared, then every
    /// effect of that type across all abilities is folded in, so the order in which effects arrived
    /// does not matter.
    /// </summary>
    private void UpdateEffects(AbilityEffect ae)
    {
        // Only the stat modifiers (50 and up) change a modifier.
        if (ae.Type < AbilityEffectType.PhysicalDefenceModifier)
            return;

        ModifierData modifier = null;
	    switch (ae.Type)
	    {
	        case AbilityEffectType.PhysicalDefenceModifier:
	            modifier = PhysicalDefenceModifier;
	            break;
	        case AbilityEffectType.PhysicalDamageModifier:
	            modifier = PhysicalDamageModifier;
	            break;
	        case AbilityEffectType.MagicalDefenceModifier:
	            modifier = MagicalDefenceModifier;
	            break;
	        case AbilityEffectType.MagicalDamageModifier:
	            modifier = MagicalDamageModifier;
	            break;
	        case AbilityEffectType.MoveRangeModifier:
	            modifier = SpeedModifier;
	            break;
	        case AbilityEffectType.HealthModifier:
	            modifier = HealthModifier;
	            break;
	        case AbilityEffectType.AttackRangeModifier:
	            modifier = AttackRangeModifier;
	            break;
	        default:
	            DebugUtils.LogError("Error!!! Unknown AbilityEffectType [" + ae.Type + "] for unit modifier!");
	            break;
	    }
		
        if (modifier != null)
        {
            var effs4modifing = effectsByType(ae.Type);
            modifier.ClearModifiers();
            modifier.effects.AddRange(effs4modifing);
            for (int i = 0; i < effs4modifing.Count; i++)
            {
                AbilityEffect afc = effs4modifing[i];
                int num = afc.ApplicationValue.Value;
                // A negative value in any one effect sets immunityToInvulnerability for the whole
                // modifier.
                if (num < 0)
					modifier.immunityToInvulnerability = true;
                switch (afc.EffectOperation)
                {
                    case ModifierOperation.AddToBaseAbs:
                        modifier.int_base += num;
                        break;
                    case ModifierOperation.AddToBasePerc:
                        modifier.int_mult1 += num;
                        break;
                    // Multiply scales int_mult2 by num percent per effect; effects of 150 and 200
                    // multiply it by 1.5 and then by 2, three times in all.
                    case ModifierOperation.Multiply:
                        modifier.int_mult2 *= num/100.0;
                        break;
                    case ModifierOperation.AddToFinalAbs:
                        modifier.int_final += num;
                        break;
                    case ModifierOperation.AddToBaseAbsScaled:
                        modifier.int_base_scaled += num;
                        break;
                    case ModifierOperation.AddToBasePercScaled:
						modifier.int_mult1_scaled += num;
                        break;
                    case ModifierOperation.MultiplyScaled:
						modifier.double_mult2_scaled *= num/100.0;
                        break;
                    case ModifierOperation.AddToFinalAbsScaled:
                        modifier.int_final_scaled += num;
                        break;
                }
            }
            // Only a HealthModifier change leads to further work in UpdateModifier.
            UpdateModifier(ae.Type, modifier);
        }
    }
   
    /// <summary>
    /// Works on a clone, so the caller's value stays as it was; scaled terms are multiplied by
    /// dv.Multiplier. Trace: value 10, int_base 2, int_base_scaled 1, int_mult1 0, int_mult1_scaled
    /// 10, Multiplier 3, int_mult2 1, double_mult2_scaled 1, finals 0 gives 10 + 2 + 3 + 10*30/100
    /// = 18. A double_mult2_scaled of exactly 1 counts as 1, not as 1 times Multiplier.
    /// </summary>
    private ApplicationValue CalcModifier(ApplicationValue value, ModifierData modifier)
    {
        var dv = value.Clone();
	    int old_val = dv.Value;
        dv.Value = (int) Math.Round((old_val + modifier.int_base + modifier.int_base_scaled*dv.Multiplier
                          + (double) (old_val*(modifier.int_mult1 + modifier.int_mult1_scaled*dv.Multiplier))/100.0)*
                         modifier.int_mult2*(modifier.double_mult2_scaled == 1 ? 1 : modifier.double_mult2_scaled*dv.Multiplier) + modifier.int_final + modifier.int_final_scaled*dv.Multiplier);
        // Each modifier effect that came from a BoostUnit is reported to StatsController every
        // time a value is computed.
        foreach(AbilityEffect st in modifier.effects)
				{
					if(st.ParentUnit != null && st.ParentUnit is BoostUnit)
						StatsController.Instance.TrackBoost(st.ParentUnit as BoostUnit);
				}
	    return dv;
    }

    /// <summary>
    /// Ignores all scaled terms and clamps to 0..healthLimit; e.g. value 10, int_base 2, int_mult1
    /// 50, int_mult2 1.0, int_final 3 gives (10 + 2 + 5) * 1 + 3 = 20.
    /// </summary>
    private int CalcModifierInt(int value, ModifierData modifier)
    {
        return Mathf.Clamp(
            (int)
            Math.Round((((value + modifier.int_base + value*modifier.int_mult1/100.0)*modifier.int_mult2 + modifier.int_final))),
            0, healthLimit);
    }

    /// <summary>
    /// Same formula as CalcModifier but on a plain int, with rein as the scale for the scaled terms
    /// and no clamp, so a large negative modifier can make the result negative.
    /// </summary>
    private int CalcModifierInt(int value, ModifierData modifier, double rein)
    {
        return (int) Math.Round(((value + modifier.int_base + modifier.int_base_scaled*rein + (double) (value*(modifier.int_mult1 + modifier.int_mult1_scaled*rein))/100.0)*
                                 modifier.int_mult2*(modifier.double_mult2_scaled == 1 ? 1 : modifier.double_mult2_scaled*rein) + modifier.int_final + modifier.int_final_scaled*rein));
    }

    public bool ActivateAbilities(Tile tile)
    {
        return ActivateAbilities(tile, true);
    }

    /// <summary>
    /// In the tutorial, tiles that TutorialAI refuses are rejected before any other check. Passing
    /// false for checkIfCanBeActivated skips CanAbilityBeActivatedOnTile, so the action is always
    /// built and executed.
    /// </summary>
    public bool ActivateAbilities(Tile tile, bool checkIfCanBeActivated)
    {
        if (GameController.gameMode == GameMode.Tutorial &&
            TutorialAI.Instance.CanSelectTile(tile) == false)
        {
            return false;
        }

        bool abilityCanBePlacedHere = true;
        if (checkIfCanBeActivated)
        {
            abilityCanBePlacedHere = CanAbilityBeActivatedOnTile(tile);
        }

        if (abilityCanBePlacedHere)
        {
            //activate ability
            GameAction action = new ApplyUnitAbilitiesAction(GetTile(), tile);
            GameController.Instance.AddAction(action);
            //We are start game action and it will execute self, we don not need wait response from server
            action.Execute();
        }

        return abilityCanBePlacedHere;
    }

    /// <summary>
    /// True as soon as one PerOwnerAction ability accepts the tile as a destination.
    /// </summary>
    public bool CanAbilityBeActivatedOnTile(Tile tile)
    {
        bool canActivate = false;
        bool checkActivation = false;
        for (int i = 0, n = abilities.Count; i < n; i++)
        {
            Ability ability = abilities[i];
            if (ability.frequencyType == ExecutionFrequency.PerOwnerAction && ability.IsAbilityValidForDest(tile))
            {
                if (!checkActivation || ability.HasEnabledEffect(tile))
                {
                    canActivate = true;
                    break;
                }
            }
        }
        return canActivate;
    }

    public bool CanUseAbilityOnTile(Tile tile)
    {
        return CanUseAbilityOnTile(tile, true);
    }

    /// <summary>
    /// Only Attack and Special abilities count; checkTargets is passed negated to
    /// IsAbilityValidForDest, and the ability must also have an enabled effect on the tile.
    /// </summary>
    public bool CanUseAbilityOnTile(Tile tile, bool checkTargets)
    {
        bool activate = false;
        for (int i = 0, n = abilities.Count; i < n; i++)
        {
            Ability ability = abilities[i];
            if (ability.type == AbilityType.Attack || ability.type == AbilityType.Special)
            {
                if (ability.IsAbilityValidForDest(tile, !checkTargets) && ability.HasEnabledEffect(tile))
                {
                    activate = true;
                    break;
                }
            }
        }
        return activate;
    }

    /// <summary>
    /// Only Move abilities count, and one must both accept the tile and have an enabled effect
    /// there.
    /// </summary>
    public bool CanMoveWithAbility(Tile tile)
    {
        bool activate = false;
        for (int i = 0, n = abilities.Count; i < n; i++)
        {
            Ability ability = abilities[i];
            if (ability.type == AbilityType.Move && ability.IsAbilityValidForDest(tile, true) &&
                ability.HasEnabledEffect(tile))
            {
                activate = true;
                break;
            }
        }
        return activate;
    }

    public Tile GetTile()
    {
        return _tile;
    }

    /// <summary>
	/// Sets new tile
	/// </summary>
	/// <param name="value">New tile</param>
	public void SetTile(Tile value)
	{
		// The old tile drops the unit before the new tile adds it, and _tile is written only after
		// both, so unitStep handlers on either bus see the new tile. Null detaches the unit; the
		// current tile again does nothing and sends no event.
		if (value == _tile)
			return;	//Same tile don't do nothing
			
		if (_tile != null) //We must remove unit from the previous tile if need
			_tile.RemoveUnit (this);
			
        if (value != null)
		    value.AddUnit(this);//Add unit to the new tile
			
		_tile = value;
		EventBus.Local.Send<BaseUnit>("unitStep", this);
		EventBus.Global.Send<BaseUnit>("unitStep", this);
	}

    /// <summary>
    /// OnBeforeReceiveDamage hands val to the abilities as refVal before val.Value is read, so the
    /// amount applied is the one left after them. h is captured first and the tracked loss is h
    /// minus the health read right after ExecuteCommand: a 5-health unit hit for 8 is tracked as 5
    /// once UnitChangeHp has clamped health to 0.
    /// </summary>
    private void ApplyDamage(BaseUnit unit, RefVal val)
    {
        if (immortal || CurrentHealth == 0)
            return;
        var h = CurrentHealth;
        OnBeforeReceiveDamage(unit, val);
        IntPropertyChangeCommand command = new IntPropertyChangeCommand();
        command.Previous = h;
        command.Current = h - (int) val.Value;
        command.Setter(OnCurrentHealthChanged);
        GameController.Instance.ExecuteCommand(command);
        StatsController.Instance.TrackKill(unit, this, h - CurrentHealth, MaxHealth);
        AchievementsController.Instance.RegisterAttack(unit, this, h - CurrentHealth, h - CurrentHealth);
        OnDamage(unit, val);
    }
    /// <summary>
    /// Call before damage dealt
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="val"></param>
    protected virtual void OnBeforeReceiveDamage(BaseUnit unit, RefVal val)
    {
        OnExecute(ExecutionFrequency.OnBeforeReceiveDamage, val, null);
    }
    /// <summary>
    /// Call when damage will dealt
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="val"></param>
    protected virtual void OnDamage(BaseUnit unit, RefVal val)
    {
        OnExecute(ExecutionFrequency.PerDamage, unit, val, null);
    }

    /// <summary>
    /// Sets the current health, updating other variables if necessary
    /// and sending game events
    /// </summary>
    /// <param name="value">New current health value</param>
    public void OnCurrentHealthChanged(int value)
    {
        // When the clamped new value equals the current health, e.g. a 0-point hit, a red "H"
        // marker is shown outside simulation and skipped replays; UnitChangeHp then applies the
        // value.
        var check = Mathf.Clamp(value, 0, MaxHealth);
        if (check == CurrentHealth && this.damageHealthText != null && !GameController.Instance.IsSimulating() && !GameController.Instance.SkipReplay)
            damageHealthText.Add("H", red, 0f);
        UnitChangeHp(value);
    }

    /// <summary>
    /// Immortal units ignore every change. A VictoryUnit is clamped from below by GetMinimumHelth,
    /// other units by 0, and all by MaxHealth; if the clamp leaves health as it was, nothing else
    /// happens, not even HUD text.
    /// </summary>
    public void UnitChangeHp(int value)
    {
        if (immortal)
            return;

        int old_hp = CurrentHealth;
        if (this is VictoryUnit)
            CurrentHealth = Mathf.Clamp(value, GameController.Instance.GetMinimumHelth(CurrentHealth), MaxHealth);
        else
            CurrentHealth = Mathf.Clamp(value, 0, MaxHealth);
        if (old_hp == CurrentHealth)
            return;

        //Process dead and resurrection
        if (old_hp == 0 && value > 0)
        {
            EventBus.Local.Send<BaseUnit>("unitOnRisen", this);
            EventBus.Global.Send<BaseUnit>("unitOnRisen", this);
            _OnAlive();
        }
        // Resurrection tests the raw value, death the clamped health: 0 to 7 sends unitOnRisen and
        // runs _OnAlive, while 7 to -3 clamps to 0, sends unitOnDeath and runs OnDead(false).
        if (old_hp > 0 && CurrentHealth <= 0) //Die
        {
            CurrentHealth = 0;
            EventBus.Local.Send<BaseUnit>("unitOnDeath", this);
            EventBus.Global.Send<BaseUnit>("unitOnDeath", this);
            OnDead(false);
        }
        EventBus.Global.Send<BaseUnit>(GameEvents.SM_ShowUnit.ToString(), this);
        //Show damage info
        if (damageHealthText != null && !GameController.Instance.IsSimulating() && !GameController.Instance.SkipReplay)
        {
            // Only real changes are shown, e.g. 30 to 24 shows "HP-6" in red.
            if (CurrentHealth > old_hp)
                damageHealthText.Add("HP+" + (CurrentHealth - old_hp), green, 0f);
            else if (CurrentHealth < old_hp)
                damageHealthText.Add("HP-" + (old_hp - CurrentHealth), red, 0f);
        }
		
		if(healthbar != null)
		{
			healthbar.Value = (float)CurrentHealthNormilized;
            // Showing the bar cancels any pending hide and schedules a new one miniInfoLifetime
            // seconds later, so repeated hits keep it up; dead units, simulation and skipped
            // replays do not show it.
            if (CurrentHealth > 0 && !GameController.Instance.IsSimulating() && !GameController.Instance.SkipReplay)
            {
                ShowMiniInfo();
                Invoke("IM_HideMiniInfo", miniInfoLifetime);
            }
		}
    }

    /// <summary>
    /// The damage is twice the value minus the value after the defence modifier, capped at current
    /// health: value 10 with a modified value of 14 deals 6, and when that difference exceeds
    /// current health, the current health is dealt instead.
    /// </summary>
    public void PhysicalAttack(BaseUnit unit, ApplicationValue value)
    {
        if (immortal || CurrentHealth == 0)
            return;

        RefVal val = new RefVal { Value = CurrentHealth - Math.Max(CurrentHealth - (2 * value.Value - CalcModifier(value, PhysicalDefenceModifier).Value), 0), EffectType = AbilityEffectType.PhysicalDamage };
        ApplyDamage(unit, val);
    }

    /// <summary>
    /// Same as PhysicalAttack, using MagicalDefenceModifier and tagging the damage as
    /// MagicalDamage.
    /// </summary>
    public void MagicalAttack(BaseUnit unit, ApplicationValue value)
    {
        if (immortal || CurrentHealth == 0)
            return;

        RefVal val = new RefVal { Value = CurrentHealth - Math.Max(CurrentHealth - (2 * value.Value - CalcModifier(value, MagicalDefenceModifier).Value), 0), EffectType = AbilityEffectType.MagicalDamage };
        ApplyDamage(unit, val);
    }

    /// <summary>
    /// Empty here for subclasses to override; OnEnable and OnDisable subscribe and unsubscribe
    /// these four on the local bus.
    /// </summary>
    protected virtual void OnUnitStep(BaseUnit unit)
    {
    }

    protected virtual void OnUnitKnockback(BaseUnit unit, Tile from, Tile to)
    {
    }

    protected virtual void OnUnitBeforeTeleport(BaseUnit unit, Tile from, Tile to)
    {
    }

    protected virtual void OnUnitBeforeKnockback(BaseUnit unit, Tile from, Tile to)
    {
    }

	/// <summary>
	/// Loads the cached unit data, or the default data if there is no cache
	/// </summary>
	private void Init_BaseUnitDataCash() //Use this method only for BaseUnit constructor
    {
		// Both branches first write every field from BaseUnitData.DEFAULT; cached data, when
		// present, is then applied on top, where only fields that differ from the defaults
		// override.
		BaseUnitCache _baseUnitCache = BaseUnitCacheManager.Instance.parserUnitCache(UID);
        if (_baseUnitCache != null && _baseUnitCache.baseData != null)
        {
            Load_BaseUnitData_OnlyNotEqualToDefault(BaseUnitData.DEFAULT, true);
            Load_BaseUnitData(_baseUnitCache.baseData);
        }
        else
        {
            Load_BaseUnitData_OnlyNotEqualToDefault(BaseUnitData.DEFAULT, true);
        }
    }
	
    /// <summary>
    /// Sets the unit's data from the specified loader
    /// </summary>
    /// <param name="baseUnitData">Unit data</param>
    public void Load_BaseUnitData(BaseUnitData baseUnitData)
    {
        // Public entry point that applies only fields differing from BaseUnitData.DEFAULT, leaving
        // the rest as the unit already has them.
        Load_BaseUnitData_OnlyNotEqualToDefault(baseUnitData, false);
    }
    /// <summary>
    /// Sets the unit's data from the specified loader
    /// </summary>
    /// <param name="baseUnitData">Unit data</param>
    private void Load_BaseUnitData_OnlyNotEqualToDefault(BaseUnitData baseUnitData, bool skipDefaultComparison)
    {
        if (baseUnitData == null)
            return;

        IsLoading = true;
        // With skipDefaultComparison every field is written; otherwise a field is written only
        // when it differs from the default, e.g. data whose speed equals the default speed leaves
        // walkSpeed untouched. IsLoading stays true for the whole load.
        BaseUnitData defaultBaseUnitData = BaseUnitData.DEFAULT;
        {
            if (skipDefaultComparison || baseUnitData.IsInvincible != defaultBaseUnitData.IsInvincible)
                immortal = baseUnitData.IsInvincible;
        }
        {
            // Writing HP also resets CurrentHealth to full; a savedCurrentHealth of 0 or more then
            // overrides it.
            if (skipDefaultComparison || baseUnitData.HP != defaultBaseUnitData.HP)
            {
                HealthBase = baseUnitData.HP;
                CurrentHealth = HealthBase; //reset, all unit has max health
            }
        }
        if (baseUnitData.savedCurrentHealth >= 0)
        {
            CurrentHealth = baseUnitData.savedCurrentHealth; //it need if unit change health in battle and restore it back to next battle
        }
        {
            if (skipDefaultComparison || baseUnitData.speed != defaultBaseUnitData.speed)
                walkSpeed = baseUnitData.speed;
        }
        {
            if (skipDefaultComparison || baseUnitData.tag != defaultBaseUnitData.tag)
                identifier = baseUnitData.tag;
        }
        {
            if (skipDefaultComparison || baseUnitData.speedRotate != defaultBaseUnitData.speedRotate)
                speedRotate = baseUnitData.speedRotate;
        }
        {
            if (skipDefaultComparison || baseUnitData.isObstacle != defaultBaseUnitData.isObstacle)
                isObstacle = baseUnitData.isObstacle;
        }
        {
            if (skipDefaultComparison || baseUnitData.isKnockbackable != defaultBaseUnitData.isKnockbackable)
                isKnockbackable = baseUnitData.isKnockbackable;
        }
        {
            if (skipDefaultComparison || baseUnitData.isPullable != defaultBaseUnitData.isPullable)
                isPullable = baseUnitData.isPullable;
        }
        {
            if (skipDefaultComparison || baseUnitData.isEmpty != defaultBaseUnitData.isEmpty)
                isEmpty = baseUnitData.isEmpty;
        }
        {
            if (skipDefaultComparison || baseUnitData.ignoreTrigger != defaultBaseUnitData.ignoreTrigger)
                ignoreTrigger = baseUnitData.ignoreTrigger;
        }
        {
            if (skipDefaultComparison || baseUnitData.preventLoss != defaultBaseUnitData.preventLoss)
                preventLoss = baseUnitData.preventLoss;
        }
        {
            if (skipDefaultComparison || baseUnitData.isVisible != defaultBaseUnitData.isVisible)
                _isVisibleForOpponent = baseUnitData.isVisible;
        }
        {
            if (skipDefaultComparison || baseUnitData.autoStomp != defaultBaseUnitData.autoStomp)
                autoStomp = baseUnitData.autoStomp;
        }
        {
            if (skipDefaultComparison || baseUnitData.healthLimit != defaultBaseUnitData.healthLimit)
                healthLimit = baseUnitData.healthLimit;
        }
        {
            if (skipDefaultComparison || baseUnitData.targetRank != defaultBaseUnitData.targetRank)
                targetRank = baseUnitData.targetRank;
        }
        {
            if (skipDefaultComparison || baseUnitData.attackRank != defaultBaseUnitData.attackRank)
                _attackerRank_cache = baseUnitData.attackRank;
        }
        {
            if (skipDefaultComparison || baseUnitData.canBeUpgraded != defaultBaseUnitData.canBeUpgraded)
                canBeUpgraded = baseUnitData.canBeUpgraded;
        }
        // Handlers are cloned per unit and appended, not replacing earlier ones, so each load adds
        // its handlers to any already present.
        for (int i = 0; i < baseUnitData.eventHandlers.Count; i++)
        {
            UnitEventHandler handler = baseUnitData.eventHandlers[i].Clone();
            eventHandlers.Add(handler);
            handler.SubscribeAll(this);
        }
		// While the grid is loading from the network, no abilities are added from this data.
		if( !GridManager.Instance.Grid.IsNetworkLoading )
		{
		    for (int i = 0; i < baseUnitData.abilities.Count; i++)
		    {
		        Ability a = baseUnitData.abilities[i];
		        AbilityData data = new AbilityData();
		        data.UID = a.UID;
		        // Each ability is rebuilt from its UID alone; in Tutorial and Challenge modes an
		        // unknown positive UID falls back to a clone of the data's own ability.
		        Ability originalAbility = Ability.Construct(data);
		        if (originalAbility == null && a.UID > 0)
		        {
		            if (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)
		            {
		                originalAbility = a.Clone();
		            }
		        }
		        // With gainImmortality in those modes, a type or effect types that differ from the
		        // defaults are copied onto the rebuilt ability, and when any were copied, the
		        // ability with that UID already on the unit is removed first so the copy replaces
		        // it.
		        if (baseUnitData.gainImmortality)
		        {
		            if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
				    {
				        bool loaded = false;
				        if (a.type != Ability.DEFAULT.type)
				        {
				            loaded = true;
				            originalAbility.type = a.type;
				        }
				        for (int j = 0, n = a.effects.Count; j < n; j++)
				        {
				            if (a.effects[j].Type != AbilityEffect.DEFAULT.Type)
				            {
				                loaded = true;
				                originalAbility.effects[j].Type = a.effects[j].Type;
				            }
				        }
				        if (loaded)
				        {
					        OnAbilityRemove(a.UID);
						}
				    }
		        }
		        // A null ability is ignored by OnAbilityAdd.
		        OnAbilityAdd(originalAbility);
		    }
		}
        // Health is restored again after the abilities are added, overwriting whatever adding them
        // did to it.
        if (baseUnitData.savedCurrentHealth >= 0)
        {
            CurrentHealth = baseUnitData.savedCurrentHealth; //it need if unit change health in battle and restore it back to next battle
        }
        {
            if (skipDefaultComparison || baseUnitData.pi != defaultBaseUnitData.pi)
                info = baseUnitData.pi;
        }
        IsLoading = false;
        // A unit that ends the load dead gets OnDead(true) at once.
        if (IsDead)
            OnDead(true);
    }
    /// <summary>
    /// Marks the unit as already created, so the creation event is not sent
    /// </summary>
    public void MarkAsCreated()
    {
        created = true;
    }

    /// <summary>
    /// Sets the unit's data from the specified map unit data
    /// </summary>
    /// <param name="data">Map unit data</param>
    public void Load_BaseUnitData(HexGridItemData data)
    {
        // Unlike the BaseUnitData path, every field is written unconditionally and existing
        // abilities are removed before the saved ones are rebuilt; GetHexGridItemData writes the
        // matching fields back.
        IsLoading = true;
        immortal = data.immortal;
        HealthBase = data.maxHealth;
        CurrentHealth = data.currentHealth;
        isObstacle = data.isObstacle;
        team = data.Team;
        // Goes through the property, after the team, so the change takes effect only for units on
        // a team other than the player's own, and only when mainRenderer is set.
        isVisibleForOpponent = data.isVisibleForOpponent;
        isKnockbackable = data.isKnockbackable;
        isPullable = data.isPullable;
        isEmpty = data.isEmpty;
        ignoreTrigger = data.ignoreTrigger;
        preventLoss = data.preventLoss;
        // The ID setter sends unitUGotId only if the id actually changes.
        ID = data.id;
        knockoutDeathTurnCounter = data.knockoutDeathTurnCounter;
        autoStomp = data.autoStomp;
        healthLimit = data.healthLimit;
        canBeUpgraded = data.canBeUpgraded;
        // Places the unit on the tile at the saved position through SetTile directly, without a
        // command.
        SetTile(GridManager.Instance.Grid.GetTileByGridPosition(data.pos));
        Rotation = data.rotation; //Rotation in degrees
        UnsubscribeFromAllAbilities();
        for (int i = 0; i < data.abilitiesData.Count; i++)
        {
            OnAbilityAdd(Ability.Construct(data.abilitiesData[i]));
        }
        // Health is set again after the abilities, so adding them cannot leave it changed.
        CurrentHealth = data.currentHealth;
        IsLoading = false;
        if (IsDead)
            OnDead(true);
    }

    /// <summary>
    /// Only the counter is refreshed, and it goes through the command-based setter.
    /// </summary>
    public void Update(HexGridItemData data)
    {
        knockoutDeathTurnCounter = data.knockoutDeathTurnCounter;
    }

    /// <summary>
    /// isKnockout is only passed on to _OnDead; the ability shutdown is the same either way.
    /// </summary>
    private void OnDead(bool isKnockout)
    {
        foreach (var ability in abilities)
        {
            if (!ability.showAtDeath)
                ability.isAbilityActive = false;
        }
        // The tile the unit stands on hears of the death and takes it into account.
        SendMessage("GridObjectDeath", this, this);
        _OnDead(isKnockout);
    }

    /// <summary>
    /// Default death look: y scale flattened to 0.1 with x and z kept; _OnAlive1 restores y to 1.
    /// </summary>
    protected virtual void _OnDead(bool isKnockout)
    {
        this.transform.localScale = new Vector3(transform.localScale.x, 0.1f, transform.localScale.z);
    }

    /// <summary>
    /// Every ability without showAtDeath is set active again, whatever state it had before death,
    /// and the counter is reset through its command setter.
    /// </summary>
    private void _OnAlive()
    {
	    knockoutDeathTurnCounter = 0;
        foreach (Ability ability in abilities)
        {
            if (!ability.showAtDeath)
                ability.isAbilityActive = true;
        }
        SendMessage("GridObjectDirty", this, this);
        _OnAlive1();
    }

    protected virtual void _OnAlive1()
    {
        this.transform.localScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
    }

    /// <summary>
    /// Finds ability with the specified name owned by this unit
    /// </summary>
    /// <param name="internalName">Name of the ability</param>
    /// <returns>Found ability</returns>
    public Ability GetAbilityByIdentifier(string internalName)
    {
        // Returns the first match by name; when several share a name, the overload taking an owner
        // narrows the search.
        return abilities.Find(a => a.name == internalName);
    }

    public Ability GetAbilityByIdentifier(string internalName, BaseUnit owner)
    {
        return abilities.Find(
            a => a.name == internalName && a.ownerUnit == owner);
    }

    public Ability GetAbilityByUID(int uniqueID)
    {
        return abilities.Find(a => a.UID == uniqueID);
    }

    /// <summary>
    /// Only the first ability of that name on each unit is checked, so a unit whose first match has
    /// another owner is left out even if a later one fits.
    /// </summary>
    public static List<BaseUnit> BaseUnitList(BaseUnit caster, string identifier)
    {
        List<BaseUnit> units = new List<BaseUnit>();

        for (int i = 0; i < _allUnits.Count; i++)
        {
            var ability = _allUnits[i].GetAbilityByIdentifier(identifier);
            if (ability != null && ability.ownerUnit == caster)
                units.Add(_allUnits[i]);
        }
        return units;
    }

    /// <summary>
    /// Goes through a command; the unit object is not destroyed here.
    /// </summary>
    public void RemoveFromGame()
    {
        RemoveUnit command = new RemoveUnit();
        command.unit = this;
        GameController.Instance.ExecuteCommand(command);
    }

    public void ReportAboutMyDeath()
    {
        //Sending unit dead event
        EventBus.Local.Send<BaseUnit>("unitDead", this);
        RemoveFromGame();
    }

    public void ReportAboutKill()
    {
        EventBus.Local.Send<BaseUnit>("unitKill", this);
    }

    /// <summary>
    /// The killer, when given, is told first; stats and achievements then record the death, and
    /// RemoveFromGame comes last, after both events.
    /// </summary>
    public void ReportAboutMyDeath(BaseUnit killer)
    {
        if (killer != null)
            killer.ReportAboutKill();
        StatsController.Instance.RegisterDeath(killer, this);
        AchievementsController.Instance.RegisterUnitKilled(killer, this, 0, 0);
        //Sending unit dead event
        EventBus.Local.Send<BaseUnit>("unitDead", this);
        EventBus.Global.Send<BaseUnit, BaseUnit>("unitDeadOrKnockedOut", this, this); //send when unit died or knockouted
        RemoveFromGame();
    }
	
    /// <summary>
    /// Checks whether the unit can be selected
    /// </summary>
    /// <param name="unit">Selectable unit</param>
    public static bool SelectUnitThroughCallback(BaseUnit unit)
    {
        return unit.IsSelectable;
    }
	
	/// <summary>
	/// Does nothing without a submesh controller or when no submesh has that name.
	/// </summary>
	public void SetRendererVisible(string name, bool value)
    {
        SubMesh subMesh = subMeshController != null ? subMeshController.GetSubMesh(name) : null;
        if (subMesh != null)
            subMesh.Enabled = value;
    }

    /// <summary>
    /// Shows or hides the submesh through the command queue, so an undo takes it back; the mesh is
    /// rebuilt at the next RebuildSubMeshes.
    /// </summary>
    public void RotationSubMesh(string name, bool value)
    {
        if (subMeshController == null)
            return;
        if (value)
            subMeshController.SetCIModel(name, false);
        else
            subMeshController.SetCIModeModel(name, false);
    }

    private void SubMeshLoadFinish()
    {
        // Subscribed to subMeshController.onChanged in OnEnable, so the unit is recolored after
        // each submesh change.
        UpdateTeamColor();
    }

    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            // Selection events go out before the sound and effect, and SendBecomeActive runs on
            // both selecting and deselecting, while the sound and effect only play on selecting.
            // The effect needs a non-empty name and an EffectsContainer that finds it.
            if (value != _isSelected)
            {
                _isSelected = value;
                EventBus.Local.Send<BaseUnit>("unitSelectChanged", this);
                EventBus.Global.Send<BaseUnit>("unitSelectChanged", this);
                SendBecomeActive();
                if (value)
                {
				    if (selectedSound != null)
				        Audio.SoundManager.Instance.PlaySound(new Audio.Sound(selectedSound));
		
				    if (string.IsNullOrEmpty(selectedEffect) == false && this.GetComponent<EffectsContainer>() != null)
				    {
				        var effectData = this.GetComponent<EffectsContainer>().FindDataByName(selectedEffect);
				        if (effectData != null)
				            EffectManager.Add(effectData);
				    }
				}
            }
        }
    }

    /// <summary>
    /// Only the y Euler angle is read or written; x and z are kept.
    /// </summary>
    public float Rotation
    {
        get { return this.transform.eulerAngles.y; }
        set
        {
            Vector3 tmp = this.transform.eulerAngles;
            this.transform.eulerAngles = new Vector3(tmp.x, value, tmp.z);
        }
    }

    public void BaseUnit_SetRotation(float value)
    {
        Rotation = value;
    }
	
    /// <summary>
    /// Uses the ID getter, which throws during play when any unit checked still has an unset id.
    /// </summary>
    public static BaseUnit FindUnitById(int id)
    {
        return _allUnits.Find(u => u.ID == id);
    }
	
    public virtual void KnockBack(EffectTargets et, AttackType type, Callback c)
    {
        KnockBack(et, type, this, c);
    }

    public virtual void Pull(EffectTargets et, AttackType type, Callback c)
    {
        Pull(et, type, this, c);
    }

    public virtual void Kill(EffectTargets et, Callback c)
    {
        ReportAboutMyDeath(et, c);
    }

    /// <summary>
    /// Moves the unit on the specified tile through a game command
    /// </summary>
    public void MoveToTile(Tile tile)
    {
        // The command holds the old and the new tile, with SetTile as the setter that applies the
        // move.
        TilePropertyChangeCommand command = new TilePropertyChangeCommand();
        command.Previous = GetTile();
        command.Current = tile;
        command.Setter(SetTile);
        GameController.Instance.ExecuteCommand(command);
    }

    /// <summary>
    /// stateOld is not read here; the move goes through MoveToTile, and unitOnMoved is sent on both
    /// buses before the callback runs.
    /// </summary>
    public virtual void Teleport(Tile tile, bool stateOld, Callback c)
    {
        //Teleport this unit on the specified tile
        MoveToTile(tile);
        EventBus.Local.Send<BaseUnit>("unitOnMoved", this);
        EventBus.Global.Send<BaseUnit, BaseUnit>("unitOnMoved", this, this);
        if (c != null)
            c();
    }

    /// <summary>
    /// The state argument is dropped; this delegates with stateOld false.
    /// </summary>
    public virtual void Teleport(Tile tile, Callback c, TeleportState state)
    {
        Teleport(tile, false, c);
    }

    /// <summary>
    /// For AddToBasePerc and Multiply the value is a percent of HealthBase, not MaxHealth: 25 on
    /// HealthBase 40 heals 10. ClampToMax limits the amount, UnitChangeHp clamps the result to
    /// MaxHealth, and no "H" marker appears, as OnCurrentHealthChanged is bypassed.
    /// </summary>
    public void HealUnit(ModifierOperation op, ApplicationValue value)
    {
        int i = value.Value;
        if (op == ModifierOperation.AddToBasePerc || op == ModifierOperation.Multiply)
            i = (int) (HealthBase*i/100.0);
        i = value.ClampToMax(i);
        IntPropertyChangeCommand command = new IntPropertyChangeCommand();
        command.Previous = CurrentHealth;
        command.Current = CurrentHealth + i;
        command.Setter(UnitChangeHp);
        GameController.Instance.ExecuteCommand(command);
    }

    /// <summary>
    /// target.obj must hold an ApplicationValue. oldHp is read before healing so that achievements
    /// receive the health before and after.
    /// </summary>
    private void Heal(EffectTarget target, ModifierOperation op)
    {
        if (target.unit != null)
        {
            int oldHp = target.unit.CurrentHealth;
            target.unit.HealUnit(op, (ApplicationValue) target.obj);
            if (_registerHealingStats)
            {
                StatsController.Instance.TrackScoreChange(this, target.unit);
                AchievementsController.Instance.RegisterHealing(this, target.unit, oldHp, target.unit.CurrentHealth);
            }
        }
    }

    /// <summary>
    /// Heals each target by its value, then calls back.
    /// </summary>
    public virtual void PowerHealth(EffectTargets et, ModifierOperation op, Callback c)
    {
        for (int i = 0; i < et.size; i++)
            Heal(et[i], op);
        if (c != null)
            c();
    }

    /// <summary>
    /// A unit that is not knockbackable neither moves nor fires knockBackDelegate or
    /// unitOnKnockback. oldTile is captured before the command so the event carries both the old
    /// and the new tile.
    /// </summary>
    public virtual void DoKnockBack(Tile tile)
    {
        if (!isKnockbackable)
            return;

        var oldTile = GetTile();
        TilePropertyChangeCommand command = new TilePropertyChangeCommand();
        command.Previous = GetTile();
        command.Current = tile;
        command.Setter(SetTile);
        GameController.Instance.ExecuteCommand(command);
		if(knockBackDelegate != null)
		{
			knockBackDelegate();
		}
        EventBus.Local.Send<BaseUnit, Tile, Tile>("unitOnKnockback", this, oldTile, tile);
    }

    /// <summary>
    /// Executes this unit's knockback action
    /// </summary>
    /// <param name="type">Knockback action type</param>
    public virtual void DoKnockBack(EffectTargets type, Callback c)
    {
        KnockBackTargets(type, c);
    }

    /// <summary>
    /// Sets the unit's boolean property
    /// </summary>
    /// <param name="prop">Property to set</param>
    /// <param name="value">Property value</param>
    public void SetProperty(UnitProperty prop, bool value)
    {
        // Other UnitProperty values are ignored. Visibility goes through its property, so its team
        // and renderer conditions still apply.
        switch (prop)
        {
            case UnitProperty.IsKnockbackable:
                isKnockbackable = value;
                break;
            case UnitProperty.CanAttack:
                canAttack = value;
                break;
            case UnitProperty.IsVisibleForOpponent:
                isVisibleForOpponent = value;
                break;
            case UnitProperty.CanBeUpgraded:
                canBeUpgraded = value;
                break;
        }
    }

	/// <summary>
    /// Checks if this program can attack: its card info names a unit that deals damage
    /// </summary>
    /// <returns>Whether the program can attack or not</returns>
    public bool CanProgramAttack()
    {
        return info != null && info.HasNameKey() && info.attack > 0;
    }

	public void OnExecute(ExecutionFrequency frequency, Callback c)
    {
        OnExecute(frequency, (RefVal) null, c);
    }
	protected void OnExecute(ExecutionFrequency frequency, RefVal value, Callback c)
    {
		OnExecute(frequency, null, value, c);
    }

    /// <summary>
    /// The active abilities for the frequency are picked once, up front. Each gets the shared
    /// countdown f, and c runs when f has been called lst.Count times: with three abilities, on the
    /// third call; with none, c runs at once. val is handed to each ability as refVal just before
    /// it resolves.
    /// </summary>
    protected void OnExecute(ExecutionFrequency frequency, BaseUnit unit, RefVal val, Callback c)
    {
        List<Ability> lst = abilities.FindAll(a => (a.frequencyType == frequency) && a.isAbilityActive);
        if (lst.Count == 0)
        {
            if (c != null)
                c();
            return;
        }
        var count = lst.Count;
        Callback f = () =>
        {
            count--;
            if ((count == 0) && (c != null))
                c();
        };
        foreach (Ability ability in lst)
        {
            // Checked again because an earlier ability in this loop may have deactivated a later
            // one; a skipped one still counts down.
            if (ability.isAbilityActive)
            {
                ability.refVal = val;
                ability.Resolve(unit, this, f);
            }
            else
                f();
        }
    }

    public virtual void Spawn(Callback c)
    {
        OnExecute(ExecutionFrequency.OnUnitSpawned, c);
    }

    /// <summary>
    /// Sets unit status
    /// </summary>
    /// <param name="type">Status type</param>
    /// <param name="v">Value to set</param>
    private void UpdateModifier(AbilityEffectType type, ModifierData v)
    {
        // Only HealthModifier changes do anything. If health is above the new MaxHealth, a command
        // re-sets health to its own value and UnitChangeHp clamps it: 50 with MaxHealth now 40
        // becomes 40. The bar is refreshed either way.
        if (type == AbilityEffectType.HealthModifier)
        {
            if (CurrentHealth > MaxHealth)
            {
                IntPropertyChangeCommand command = new IntPropertyChangeCommand();
                command.Previous = CurrentHealth;
                command.Current = CurrentHealth;
                command.Setter(UnitChangeHp);
                GameController.Instance.ExecuteCommand(command);
            }
	        if (healthbar != null)
				healthbar.Value = (float)CurrentHealthNormilized;
        }
    }

    /// <summary>
    /// Shows or hides the health bars of all units
    /// </summary>
    public static void SetHealthHudVisibility(bool isVisible)
    {
		if (isVisible)
	    {
            foreach (BaseUnit unit in _allUnits)
		        unit.ShowMiniInfo();
	    }
	    else
	    {
            foreach (BaseUnit unit in _allUnits)
		        unit.IM_HideMiniInfo();
	    }
    }

    /// <summary>
    /// Shows or hides the balloons of all units
    /// </summary>
	public static void ShowBalloons(bool isShow)
    {
        if (isShow)
        {
            foreach (BaseUnit unit in _allUnits)
                unit.ShowBalloon();
        }
        else
        {
            foreach (BaseUnit unit in _allUnits)
                unit.HideBalloon();
        }
    }

    /// <summary>
    /// Cancels any pending timed hide, so the bar stays up until hidden again.
    /// </summary>
    public void ShowMiniInfo()
    {
        if (this.healthbar != null)
        {
            CancelInvoke("IM_HideMiniInfo");
            this.healthbar.gameObject.SetActive(true);
        }
    }

	public void ShowBalloon()
	{
		if (_MBalloon != null)
			_MBalloon.gameObject.SetActive(true);
	}

	public void HideBalloon()
	{
		if (_MBalloon != null)
			_MBalloon.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the health bar of the unit
	/// </summary>
    public void IM_HideMiniInfo()
    {
        if (this.healthbar != null)
        {
            this.healthbar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks whether the team has an alive unit that prevents its loss
    /// </summary>
    public static bool IsLossPrevented(Team team)
    {
        // Immortal units are never alive by IsAlive, so they never prevent a loss here.
        foreach (BaseUnit unit in _allUnits)
        {
            if (unit.preventLoss && unit.team == team && unit.IsAlive)
                return true;
        }
        return false;
    }

    public static bool IsNotEmpty(BaseUnit unit)
    {
        return !unit.isEmpty;
    }

    public void SetRegisterHealingStats(bool value)
    {
        _registerHealingStats = value;
    }

    /// <summary>
    /// Each DelayedCall waits on scaled Time.time, checked once per frame, and ends early as soon
    /// as GameController.SkipReplay is set; with a delay of 0 or less the callback runs at once,
    /// inside StartCoroutine.
    /// </summary>
    protected void InvokeDelayed(Callback c, float delay)
    {
        StartCoroutine(DelayedCall(c, delay));
    }

    private IEnumerator DelayedCall(Callback c, float delay)
    {
        float endTime = Time.time + delay;
        while (Time.time < endTime && !GameController.Instance.SkipReplay)
            yield return null;
        if (c != null)
            c();
    }

    /// <summary>
    /// Same waiting rules as the plain overload, with the argument passed to the callback when it
    /// fires.
    /// </summary>
    protected void InvokeDelayed<T>(Callback<T> c, float delay, T arg)
    {
        StartCoroutine(DelayedCall<T>(c, delay, arg));
    }

    private IEnumerator DelayedCall<T>(Callback<T> c, float delay, T arg)
    {
        float endTime = Time.time + delay;
        while (Time.time < endTime && !GameController.Instance.SkipReplay)
            yield return null;
        if (c != null)
            c(arg);
    }

    protected void InvokeDelayed<T1, T2>(Callback<T1, T2> c, float delay, T1 arg1, T2 arg2)
    {
        StartCoroutine(DelayedCall<T1, T2>(c, delay, arg1, arg2));
    }

    private IEnumerator DelayedCall<T1, T2>(Callback<T1, T2> c, float delay, T1 arg1, T2 arg2)
    {
        float endTime = Time.time + delay;
        while (Time.time < endTime && !GameController.Instance.SkipReplay)
            yield return null;
        if (c != null)
            c(arg1, arg2);
    }

    protected void InvokeDelayed<T1, T2, T3>(Callback<T1, T2, T3> c, float delay, T1 arg1, T2 arg2, T3 arg3)
    {
        StartCoroutine(DelayedCall<T1, T2, T3>(c, delay, arg1, arg2, arg3));
    }

    private IEnumerator DelayedCall<T1, T2, T3>(Callback<T1, T2, T3> c, float delay, T1 arg1, T2 arg2, T3 arg3)
    {
        float endTime = Time.time + delay;
        while (Time.time < endTime && !GameController.Instance.SkipReplay)
            yield return null;
        if (c != null)
            c(arg1, arg2, arg3);
    }

    /// <summary>
    /// Membership lives in the shared _markedAsRemoved list, not on the unit, so it survives until
    /// DestroyMarkedUnits drains the list.
    /// </summary>
    public bool IsMarkedAsRemoved
    {
        get { return _markedAsRemoved.Contains(this); }
        set
        {
            if (value && !_markedAsRemoved.Contains(this))
                _markedAsRemoved.Add(this);
            else if (!value)
                _markedAsRemoved.Remove(this);
        }
    }

    /// <summary>
    /// Pops from the front until the list is empty; entries whose object is already destroyed
    /// compare equal to null under Unity's rules and are skipped.
    /// </summary>
    public static void DestroyMarkedUnits()
    {
        while (_markedAsRemoved.Count > 0)
        {
            BaseUnit unit = _markedAsRemoved[0];
            _markedAsRemoved.RemoveAt(0);
            if (unit != null)
                Destroy(unit.gameObject);
        }
    }

    /// <summary>
    /// Saves the unit's state to map unit data
    /// </summary>
    public HexGridItemData GetHexGridItemData()
    {
        // The unit must be on a tile, as GetTile().Location is read, and must have an id during
        // play. maxHealth saves HealthBase rather than the modified MaxHealth, and rotation is
        // truncated to whole degrees.
        HexGridItemData data = new HexGridItemData();
        data.id = ID;
        data.pos = GetTile().Location;
        data.rotation = (int) Rotation;
        data.immortal = immortal;
        data.maxHealth = HealthBase;
        data.currentHealth = CurrentHealth;
        data.isObstacle = isObstacle;
        data.isVisibleForOpponent = isVisibleForOpponent;
        data.isKnockbackable = isKnockbackable;
        data.isPullable = isPullable;
        data.isEmpty = isEmpty;
        data.ignoreTrigger = ignoreTrigger;
        data.preventLoss = preventLoss;
        data.Team = team;
        data.autoStomp = autoStomp;
        data.healthLimit = healthLimit;
        data.canBeUpgraded = canBeUpgraded;
        data.abilitiesData.Clear();
        foreach (Ability ability in abilities)
            data.abilitiesData.Add(ability.ToData());
        data.typeID = UID;
        data.knockoutDeathTurnCounter = knockoutDeathTurnCounter;
        return data;
    }

    /// <summary>
    /// Saves in _allUnits order, so only enabled units are included.
    /// </summary>
    public static List<HexGridItemData> GetAllUnitsData()
    {
        List<HexGridItemData> result = new List<HexGridItemData>();
        foreach (BaseUnit unit in _allUnits)
            result.Add(unit.GetHexGridItemData());
        return result;
    }

    /// <summary>
    /// Only empties the list and resets the counters; the units themselves stay, and their later
    /// OnDisable finds nothing to remove.
    /// </summary>
    public static void ClearAllUnits()
    {
        _allUnits.Clear();
        lastUID = 0;
        uidCounter = 0;
    }

    private void OnKnockoutDeathTurnCounterChanged(int value)
    {
        _knockoutDeathTurnCounter = value;
    }

    /// <summary>
    /// Ends only because each disabled unit's OnDisable removes it from _allUnits, making the next
    /// unit the front entry.
    /// </summary>
    public static void DeactivateAllUnits()
    {
        while (_allUnits.Count > 0)
        {
            _allUnits[0].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes by the caller affect every lookup and turn
    /// pass.
    /// </summary>
    public static List<BaseUnit> GetAllUnits()
    {
        return _allUnits;
    }

    /// <summary>
    /// Notifies all units about new game turn
    /// </summary>
    public static void NextTurn()
    {
        // Walks backwards so a unit removed during the pass does not shift the ones not yet
        // visited; every unit runs PerTurnStart before any runs PerTurn.
        for (int i = _allUnits.Count - 1; i >= 0; i--)
            _allUnits[i].OnExecute(ExecutionFrequency.PerTurnStart, (Callback) null);
        for (int i = _allUnits.Count - 1; i >= 0; i--)
            _allUnits[i].OnExecute(ExecutionFrequency.PerTurn, (Callback) null);
    }

    /// <summary>
    /// Notifies all units about the end of the game turn; c is called once per unit, when that
    /// unit's turn-end abilities have finished
    /// </summary>
    public static void WaitAllUnits(Callback c)
    {
        // The bounds check skips an index that no longer exists when the list has shrunk by more
        // than one during the pass. PerTurn abilities run after all PerTurnEnd ones, without a
        // callback.
        for (int i = _allUnits.Count - 1; i >= 0; i--)
        {
            if (Utils.IsBetween(i, 0, _allUnits.Count - 1))
                _allUnits[i].OnExecute(ExecutionFrequency.PerTurnEnd, c);
        }
        for (int i = _allUnits.Count - 1; i >= 0; i--)
            _allUnits[i].OnExecute(ExecutionFrequency.PerTurn, (Callback) null);
    }

    /// <summary>
    /// Rebuilds only meshes flagged as needing it, then reinitialises the highlight materials to
    /// match the rebuilt mesh.
    /// </summary>
    public static void RebuildSubMeshes(BaseUnit unit)
    {
        if (unit != null && unit.subMeshController != null && unit.subMeshController.needRebuild)
        {
            unit.subMeshController.RebuildMesh();
            unit.HighlightableComponent.ReinitMaterials();
        }
    }

    public static void RebuildSubMeshes()
    {
        foreach (BaseUnit unit in _allUnits)
            RebuildSubMeshes(unit);
    }

    /// <summary>
    /// Runs the selector over every pair of units and returns the chosen pair
    /// </summary>
    public static void FindUnitPair(UnitPairSelector selector, ref BaseUnit first, ref BaseUnit second)
    {
        // Calls the selector for every ordered pair, including each unit with itself, n*n times in
        // all; the selector keeps its choice in bestFirst and bestSecond.
        BaseUnit bestFirst = null;
        BaseUnit bestSecond = null;
        foreach (BaseUnit unitA in _allUnits)
        {
            foreach (BaseUnit unitB in _allUnits)
            {
                selector(ref bestFirst, unitA, ref bestSecond, unitB);
            }
        }
        first = bestFirst;
        second = bestSecond;
    }

    #endregion

    public delegate void OnKnockBackDelegate();

    public delegate void UnitPairSelector(ref BaseUnit bestFirst, BaseUnit first, ref BaseUnit bestSecond, BaseUnit second);

    /// <summary>
    /// Keeps the units that block the way (isObstacle).
    /// </summary>
    public static bool FilterByObstacles(BaseUnit unit)
    {
        return unit.isObstacle;
    }

    /// <summary>
    /// Sent on the global bus with the unit once it has its ID.
    /// </summary>
    public const string UNIT_INITIALIZED_EVENT = "unitUGotId";
    // A unit built from the grid's data (HexGrid): an ability waiting for its owner finds it there.
    public const string UNIT_ENVIRONMENT_CHANGED = EventConstants.NEW_UNIT_Created;
    // The unit's own death (ReportAboutMyDeath sends unitDead on the Local channel, heard by its own listeners).
    public const string UNIT_DESTROYED_EVENT = "unitDead";
    public const string UNIT_ATTACK_TILE = "UNIT_ATTACK_TILE";
    public const string UNIT_ATTACK_TILE_RESOLVED = "UNIT_ATTACK_TILE_RESOLVED";
}
