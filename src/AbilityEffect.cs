/*
 * Turns one effect of an ability into concrete targets on the tile grid and runs its sub-effects
 * in order. InitAbility links the effect and its sub-effects to their ability and picks a
 * condition: a method found by reflection when ExecuteString names one, else an expression
 * compiled from RunFunctionOnLoad. Execute gathers tiles for the target area, filters each tile's
 * units with that condition, and builds EffectTarget entries. It then runs each sub-effect on
 * every accepted tile and waits for all their callbacks before starting the next. FromJson and
 * ToJsonObject map the fields to a Hashtable, and ToJsonObject writes only values that differ from
 * DEFAULT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExpressionEvaluation;
using UnityEngine;

public partial class AbilityEffect : JsonInterface
{
	// Fields

	public readonly static AbilityEffect DEFAULT = new AbilityEffect();

	/// <summary>
	/// Both checks rely on the declared order of AbilityEffectType: from EnableUnitProperty up the
	/// effects are target-dependable, and those below CreateUnit (the 30s) are passive-only.
	/// Inserting or reordering values changes which effects are gated or passive-only.
	/// </summary>
	public bool IsTargetDependable { get { return Type >= AbilityEffectType.EnableUnitProperty; } }
	public bool IsPassiveOnly { get { return Type >= AbilityEffectType.EnableUnitProperty && Type < AbilityEffectType.CreateUnit; } }

	public AbilityEffectType Type;
	/// <summary>
	/// Base value of the effect. SingleCell and Range areas pass this instance itself to
	/// ExecuteForTile, so the Reset and Multiplier applied there change this field.
	/// </summary>
	public ApplicationValue ApplicationValue = new ApplicationValue();
	public AbilityEffectIcon Icon;
	public Ability Ability;
	public bool HaveSubeffect;
	public string Description;
	/// <summary>
	/// Source of the expression condition built in CompileExpressionEval. It is used only when
	/// ExecuteString does not name a method on the closure type.
	/// </summary>
	public string RunFunctionOnLoad = string.Empty;
	/// <summary>
	/// Name of a method looked up on the type named by Const.EFFECT_CLOSURE_SHORT_NAME. When that
	/// method is found, it replaces the expression condition.
	/// </summary>
	private string ExecuteString;
	private ExpressionEval ExecuteEval;
	public AbilityApplicationArea TargetArea;
	/// <summary>
	/// Radius passed to GridHelper.GetTilesAround, used only by the Range target area.
	/// </summary>
	public int TargetAreaRange = 1;
	public List<AbilityEffect> SubEffects = new List<AbilityEffect>(0);
	/// <summary>
	/// Offsets used by the Area target area. Each cell also supplies its own value (Metadata) and a
	/// Scale that ends up in EffectTarget.dmg.
	/// </summary>
	[SerializeField]
	public List<AreaCell> AdditionalAreaCells = new List<AreaCell>(0);
	/// <summary>
	/// Entries are matched by Note against a unit's abilities. InitAbility drops null entries.
	/// </summary>
	public List<ExcludeAbility> ExcludeAbilities = new List<ExcludeAbility>();
	public bool OwnerIsChooseTarget;
	public ModifierOperation EffectOperation;
	public string EffectValueExpression;
	public UnitProperty EffectBaseValueProperty;
	public bool IgnoreDefence;
	public List<AbilityEffectAnimation> VisualAnimation = new List<AbilityEffectAnimation>();
	/// <summary>
	/// With the defaults -1 and Int32.MaxValue, the window passed to Utils.IsBetween admits index 0
	/// whether or not the bounds count, so a default effect runs outside a turn too.
	/// </summary>
	public int transactionFrom = -1;
	public int transactionTo = Int32.MaxValue;
	public TeleportState teleportState = new TeleportState();
	public bool ExcludeSelf;
	/// <summary>
	/// Read from and written to the applicationValueCalculated key, so the pair round-trips.
	/// </summary>
	public int otherSubEffectsExecutionChance = 100;

	private Ability parentAbility;
	/// <summary>
	/// Changed only through Executor, so that the units are notified and the sub-effects follow.
	/// </summary>
	private BaseUnit executor;
	/// <summary>
	/// Number of sub-effects already started in the current run. NextSubEffect increments it, then
	/// runs SubEffects[subeffectIndex - 1].
	/// </summary>
	private int subeffectIndex;
	private Callback callback;
	/// <summary>
	/// Callbacks still outstanding from the sub-effect currently running, one per tile in
	/// gridCellTargets.
	/// </summary>
	private int waitedCallbacksCount;
	/// <summary>
	/// Tiles accepted in the current run, one per ExecuteForTile call that passed the checks.
	/// Sub-effects run once per tile here, not once per unit.
	/// </summary>
	private List<Tile> gridCellTargets = new List<Tile>();
	/// <summary>
	/// When true, method holds the condition and ExecuteEval is never built.
	/// </summary>
	private bool HaveCompiledMethod;
	private MethodInfo method;
	/// <summary>
	/// Per-run results. Its target field holds the tile passed to Execute, which
	/// IsTargetValidForExecute uses to tell the main target from area tiles.
	/// </summary>
	private EffectTargets targets = new EffectTargets();

	public AbilityEffect()
	{
	}

	public AbilityEffect(Hashtable data) : base(data)
	{
	}

	// Properties

	public BaseUnit ParentUnit { get { return parentAbility.ownerUnit; } }

	/// <summary>
	/// Changing the executor first tells the old unit the effect was removed, then tells the new
	/// one it was executed. The inequality check stops a repeated assignment from notifying twice.
	/// Sub-effects are set through this same property, so the change reaches the whole tree.
	/// </summary>
	public BaseUnit Executor
	{
		get
		{
			return this.executor;
		}
		set
		{
			if (this.executor != value)
			{
				if (this.executor != null)
				{
					this.RemoveExecutor(this.executor);
				}

				this.executor = value;
				if (value != null)
				{
					this.SetExecutor(this.executor);
				}
			}
		}
	}

	/// <summary>
	/// Must run before Execute or any target check, since it sets parentAbility and prepares the
	/// condition. Sub-effects receive the same ability, not this effect, as their parent.
	/// </summary>
	public void InitAbility(Ability ability)
	{
		this.parentAbility = ability;
		ExcludeAbilities.RemoveAll(e => e == null);
		// Type.GetType with a name that is not assembly-qualified searches only the calling
		// assembly and mscorlib. A null result leaves HaveCompiledMethod false.
		System.Type closureType = System.Type.GetType(Const.EFFECT_CLOSURE_SHORT_NAME);
		// For example, an empty ExecuteString, or a name with no matching public method on the
		// type, selects the expression path.
		HaveCompiledMethod = (!string.IsNullOrEmpty(this.ExecuteString)) ? closureType != null && closureType.GetMethod(this.ExecuteString) != null : false;
		method = (!HaveCompiledMethod) ? null : closureType.GetMethod(this.ExecuteString);
		CompileExpressionEval();

		for (int i = 0; i < SubEffects.Count; i++)
		{
			SubEffects[i].InitAbility(this.parentAbility);
		}
	}

	/// <summary>
	/// Returns early while a reflected method is in use. Otherwise it rebuilds ExecuteEval from
	/// RunFunctionOnLoad, so calling it again picks up a changed string.
	/// </summary>
	public void CompileExpressionEval()
	{
		if (HaveCompiledMethod)
		{
			return;
		}
		ExecuteEval = new ExpressionEval(RunFunctionOnLoad);
		ExpressionEvalUtils.ApplyDefaults(ExecuteEval);
		ExecuteEval.GenerateBlocks();
	}

	private void SetExecutor(BaseUnit executor)
	{
		executor.OnAbilityExecuted(this);

		for (int i = 0; i < SubEffects.Count; i++)
		{
			SubEffects[i].Executor = executor;
		}
	}

	private void RemoveExecutor(BaseUnit value)
	{
		value.OnAbilityRemoved(this);

		for (int i = 0; i < SubEffects.Count; i++)
		{
			SubEffects[i].Executor = null;
		}
	}

	/// <summary>
	/// The callback is stored on the instance. A second Execute on the same effect before the first
	/// completes replaces that callback and resets the run's state.
	/// </summary>
	public void Execute(Tile target, Callback callback)
	{
		this.callback = callback;

		// Target-dependable effects always run. Any other effect runs only while the
		// current action log index is inside transactionFrom..transactionTo (see ActionLogIndex).
		// A skipped effect still invokes its callback, so a parent waiting on it keeps counting
		// down.
		if (!(IsTargetDependable || Utils.IsBetween(ActionLogIndex(), transactionFrom, transactionTo)))
		{
			if (this.callback != null)
			{
				this.callback();
			}
			return;
		}
		// Per-run state is cleared only after the gate, so a skipped call leaves the previous
		// run's targets as they were.
		subeffectIndex = 0;
		gridCellTargets.Clear();
		waitedCallbacksCount = 0;
		targets.Clear();
		if (this.Executor != null)
		{
			targets.source = this.Executor.GetTile();
		}
		targets.target = target;
		if (TargetArea == AbilityApplicationArea.SingleCell)
		{
			// For a single cell, the target tile is both the execute position and the tile
			// checked.
			ExecuteForTile(target, target, ApplicationValue, ref targets);
		}
		else if (TargetArea == AbilityApplicationArea.Area)
		{
			// An Area effect with no additional cells collects no targets, so it falls through to
			// the callback below.
			if (AdditionalAreaCells != null && AdditionalAreaCells.Count > 0)
			{
				var direction = this.parentAbility.GetDirection();
				Vector3 targetPosition = target.GetPosition();
				for (int i = 0; i < AdditionalAreaCells.Count; i++)
				{
					// Each cell's offset is turned by the ability's direction and added to the
					// target's world position. Offsets that land off the grid give a null tile and
					// are skipped.
					Tile rotatedTarget = GridManager.Instance.Grid.GetTileByTouchPosition(targetPosition + AdditionalAreaCells[i].Position.PointByAngle(direction));
					if (rotatedTarget != null)
					{
						ExecuteForTile(target, rotatedTarget, AdditionalAreaCells[i], ref targets);
					}
				}
			}
		}
		else if (TargetArea == AbilityApplicationArea.Range)
		{
			List<Tile> areaTiles = GridHelper.GetTilesAround(target, TargetAreaRange);
			var count = areaTiles.Count;
			for (int i = 0; i < count; i++)
			{
				Tile tile = areaTiles[i];
				ExecuteForTile(target, tile, ApplicationValue, ref targets);
			}
		}

		// With no accepted target, the callback fires at once, so a parent waiting on this effect
		// still counts down.
		if (targets.size > 0)
		{
			NextSubEffect(targets);
		}
		else if (this.callback != null)
		{
			this.callback();
		}
	}

	/// <summary>
	/// Area cells carry their own value, and their Scale becomes the target chance stored in
	/// EffectTarget.dmg.
	/// </summary>
	private void ExecuteForTile(Tile executePosition, Tile target, AreaCell cell, ref EffectTargets targets)
	{
		ExecuteForTile(executePosition, target, cell.Metadata, cell.Scale, ref targets);
	}

	/// <summary>
	/// Calls based on ApplicationValue pass 0 as the target chance.
	/// </summary>
	private void ExecuteForTile(Tile executePosition, Tile target, ApplicationValue value, ref EffectTargets targets)
	{
		ExecuteForTile(executePosition, target, value, 0, ref targets);
	}

	/// <summary>
	/// Accepts or rejects one tile. A tile holding valid units is accepted without the tile
	/// condition; a tile without them must pass the tile-only condition. An accepted tile is
	/// recorded once in gridCellTargets and yields one or more entries in targets.
	/// </summary>
	private void ExecuteForTile(Tile executePosition, Tile target, ApplicationValue value, float targetChance, ref EffectTargets targets)
	{
		// When value is the ApplicationValue field itself, Reset acts on that field, and the
		// coefficient below comes out as 1 whenever MinValue is non-zero.
		value.Reset();
		if (ExcludeSelf && ParentUnit != null)
		{
			// The parent unit's maxdamage is truncated to int, for example 7.9 becomes 7. Both the
			// base and this cell's value get it, so the coefficient below is 1.
			ApplicationValue.MinValue = (int)ParentUnit.maxdamage;
			value.MinValue = (int)ParentUnit.maxdamage;
		}
		// Scales this cell's value against the effect's base value. For example, value.MinValue 3
		// against ApplicationValue.MinValue 6 gives a coefficient of 0.5. A base of zero leaves the
		// coefficient untouched and avoids dividing by zero.
		if (ApplicationValue.MinValue != 0)
		{
			value.Multiplier = Math.Abs((double)value.MinValue / (double)ApplicationValue.MinValue);
		}
		// GetTargetUnits loads the tile facts into the expression first, so the per-unit checks
		// can see them.
		var targetUnits = GetTargetUnits(target);
		if (targetUnits.Count == 0)
		{
			if (HaveCompiledMethod)
			{
				// Slots of the shared arg_actions array are tile, executor, unit, relation parent
				// and ability range. A tile-only check leaves both unit slots null.
				arg_actions[0] = target;
				arg_actions[1] = this.Executor;
				arg_actions[2] = null;
				arg_actions[3] = null;
				arg_actions[4] = this.parentAbility.Range;
				// The method is invoked with no instance, so it has to be static. Its result must
				// be a boxed bool, or the cast throws.
				bool cond = (bool) this.method.Invoke(null, arg_actions);
				if (!cond)
				{
					return;
				}
			}
			else
			{
				ExpressionEvalUtils.ApplyDefaults(ExecuteEval);
				ExpressionEvalUtils.AddTileFacts(ExecuteEval, target, this.Executor, this.parentAbility.Range);
				if (!ExecuteEval.EvaluateBool())
				{
					return;
				}
			}
		}
		{
			gridCellTargets.Add(target);
			EffectTarget effectTarget = new EffectTarget();
			effectTarget.tile = target;
			effectTarget.obj = value;
			effectTarget.dmg = targetChance;
			// Move and Teleport store the destination tile in obj instead of the value.
			if (Type == AbilityEffectType.Move || Type == AbilityEffectType.Teleport)
			{
				effectTarget.obj = target;
			}
			else if (Type == AbilityEffectType.KnockBack)
			{
				// A KnockBack value of 0 or less keeps obj as the value, so nothing is pushed.
				var value_min = value.MinValue;
				if (value_min > 0)
				{
					var pathDirection = executePosition.GetDirection(target);
					// When the hit lands on the execute position itself, the direction comes from
					// the executor's tile and one step is removed. Either way the aim is value_min
					// cells past the target. For example, value 2 at the chosen tile becomes 1,
					// and the aim point is 2 cells out from it; an area cell one cell out along
					// the same line is aimed 3 cells out, 2 past it.
					if (executePosition == target && this.Executor != null)
					{
						pathDirection = this.Executor.GetTile().GetDirection(target);
						value_min--;
					}
					Vector3 executePos = executePosition.GetPosition();

					// Aims value_min + 1 cells from the execute position; a cell is the distance
					// between neighbouring tile centres (the grid's paddingTop). For example, with
					// value_min 2 and a cell of 1 the point lies 3 world units along the
					// normalized direction.
					Point knockBackTilePoint = GridManager.Instance.Grid.GetGridPointFromTouchPosition(executePos + pathDirection.normalized * GridManager.Instance.Grid.paddingTop * (value_min + 1));

					{
						var knockBackTile = GridManager.Instance.Grid.GetTileByGridPosition(knockBackTilePoint);
						if (knockBackTile == null)
						{
							// A point off the grid becomes a new, non-walkable Tile at that
							// position. The path walk still has an end to head for and stops
							// before it.
							knockBackTile = new Tile(knockBackTilePoint.q, knockBackTilePoint.r, null);
							knockBackTile.IsWalkable = false;
						}

						Tile resultKnockBackTile = null;
						// Only a destination that differs from the target is stored. Otherwise
						// obj keeps the ApplicationValue.
						GetPathToTile(target, knockBackTile, targetUnits[0], ref resultKnockBackTile);

						if (resultKnockBackTile != null && resultKnockBackTile != target)
						{
							effectTarget.obj = resultKnockBackTile;
						}
					}
				}
			}
			// CreateUnit, or a tile without units, yields one tile-level target. Otherwise each
			// unit gets its own copy, so the unit is not shared between entries.
			if (Type != AbilityEffectType.CreateUnit && targetUnits.Count > 0)
			{
				foreach (var item in targetUnits)
				{
					EffectTarget newEffectTarget = effectTarget.MakeCopy();
					newEffectTarget.unit = item;
					targets.Add(newEffectTarget);
				}
			}
			else
			{
				targets.Add(effectTarget);
			}
		}
	}

	/// <summary>
	/// Starts every sub-effect on the target's tile at once with no callback, so nothing waits for
	/// them, unlike NextSubEffect.
	/// </summary>
	private void CallSubEffect(EffectTarget target)
	{
		for (int i = 0, count = SubEffects.Count; i < count; i++)
		{
			SubEffects[i].Execute(target.tile, null);
		}
	}

	/// <summary>
	/// Each finished sub-effect run on one tile counts down, and the last one starts the next
	/// sub-effect. For example, 3 accepted tiles set the count to 3, and the third callback moves
	/// on.
	/// </summary>
	private void CallBackFromSubEffects()
	{
		waitedCallbacksCount--;
		if (waitedCallbacksCount <= 0)
		{
			NextSubEffect();
		}
	}

	/// <summary>
	/// Runs sub-effects strictly in order: SubEffects[k] runs on every tile in gridCellTargets, and
	/// SubEffects[k+1] starts only after all of those runs call back. After the last sub-effect,
	/// this effect's own callback fires. A sub-effect that calls back synchronously, such as one
	/// skipped by its transaction window, continues the chain inside the same call.
	/// </summary>
	private void NextSubEffect()
	{
		if (subeffectIndex < SubEffects.Count)
		{
			subeffectIndex++;
			// The count is set before the loop, so callbacks that fire during the loop are
			// measured against the full total.
			waitedCallbacksCount = gridCellTargets.Count;
			foreach (var item in gridCellTargets)
			{
				SubEffects[subeffectIndex - 1].Execute(item, CallBackFromSubEffects);
			}
		}
		else if (this.callback != null)
		{
			this.callback();
		}
	}

	/// <summary>
	/// A unit that has any listed excluded ability is rejected before the condition is checked.
	/// With IsEnabled the lookup is limited to that ability from the executor, and
	/// it is skipped when there is no executor.
	/// </summary>
	protected bool IsTargetValidForExecute(BaseUnit item)
	{
		for (int i = 0; i < ExcludeAbilities.Count; i++)
		{
			if (ExcludeAbilities[i].IsEnabled)
			{
				if (this.Executor != null && item.GetAbilityByIdentifier(ExcludeAbilities[i].Note, this.Executor) != null)
				{
					return false;
				}
			}
			else if (item.GetAbilityByIdentifier(ExcludeAbilities[i].Note) != null)
			{
				return false;
			}
		}
		// On the reflected path, abilityParent is the parent's owner for PerTrigger abilities, the
		// unit itself when it stands on the main target tile, and null otherwise. The expression
		// path adds the matching relation facts instead.
		if (HaveCompiledMethod)
		{
			BaseUnit abilityParent = null;
			if (this.parentAbility.frequencyType == ExecutionFrequency.PerTrigger)
			{
				abilityParent = ParentUnit;
			}
			else if (item.GetTile() == targets.target)
			{
				abilityParent = item;
			}
			arg_actions[0] = item.GetTile();
			arg_actions[1] = this.Executor;
			arg_actions[2] = item;
			arg_actions[3] = abilityParent;
			arg_actions[4] = this.parentAbility.Range;
			return (bool)this.method.Invoke(null, arg_actions);
		}
		else
		{
			// Unit facts are layered on the tile facts that GetTargetUnits or IsExecutableOnTile
			// loaded just before this call.
			ExpressionEvalUtils.AddUnitFacts(ExecuteEval, item, this.Executor);
			if (this.parentAbility.frequencyType == ExecutionFrequency.PerTrigger)
			{
				ExpressionEvalUtils.AddRelationFacts(ExecuteEval, item, ParentUnit);
			}
			else if (item.GetTile() == targets.target)
			{
				ExpressionEvalUtils.AddRelationFacts(ExecuteEval, item, item);
			}
			return ExecuteEval.EvaluateBool();
		}
	}

	/// <summary>
	/// Runs IsTargetValidForExecute on each unit of the tile. Tile facts must be loaded first,
	/// because that predicate evaluates the shared ExecuteEval.
	/// </summary>
	protected List<BaseUnit> GetTargetUnits(Tile target)
	{
		if (!HaveCompiledMethod)
		{
			ExpressionEvalUtils.ApplyDefaults(ExecuteEval);
			ExpressionEvalUtils.AddTileFacts(ExecuteEval, target, this.Executor, this.parentAbility.Range);
		}

		return target.GetUnits(this.IsTargetValidForExecute);
	}

	/// <summary>
	/// Read-only counterpart of the acceptance test in ExecuteForTile: true when any unit on the
	/// tile passes, else the tile-only condition decides. It leaves gridCellTargets and targets
	/// alone. Because it does not set targets.target, the main-target test uses the tile from the
	/// last Execute.
	/// </summary>
	public bool IsExecutableOnTile(Tile target)
	{
		if (!HaveCompiledMethod)
		{
			ExpressionEvalUtils.ApplyDefaults(ExecuteEval);
			ExpressionEvalUtils.AddTileFacts(ExecuteEval, target, this.Executor, this.parentAbility.Range);
		}

		bool containsUnit = target.ContainsUnit(this.IsTargetValidForExecute);
		if (!containsUnit)
		{
			if (HaveCompiledMethod)
			{
				arg_actions[0] = target;
				arg_actions[1] = this.Executor;
				arg_actions[2] = null;
				arg_actions[3] = null;
				arg_actions[4] = this.parentAbility.Range;
				return (bool)this.method.Invoke(null, arg_actions);
			}
			else
			{
				// Facts are loaded again before the tile-only check, as in ExecuteForTile.
				ExpressionEvalUtils.ApplyDefaults(ExecuteEval);
				ExpressionEvalUtils.AddTileFacts(ExecuteEval, target, this.Executor, this.parentAbility.Range);
				return ExecuteEval.EvaluateBool();
			}
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// The index of the action under way: the network game's count of actions while play is
	/// paused (a replay), else the count of the current turn's actions, 0 outside a turn.
	/// </summary>
	private static int ActionLogIndex()
	{
		if (GameController.Instance.IsPause && NetworkController.Instance.currentGame != null)
		{
			return NetworkController.Instance.currentGame.numberOfActions;
		}
		GameTurn turn = GameController.Instance.CurrentTurn;
		return turn != null ? turn.ActionsCount : 0;
	}

	/// <summary>
	/// Walks from start toward end one neighbouring tile at a time, each step to the neighbour
	/// nearest to end, and stops before a tile that is not walkable or holds a unit other than
	/// the pushed one. result is the last tile reached: start itself when the first step is
	/// blocked.
	/// </summary>
	private static void GetPathToTile(Tile start, Tile end, BaseUnit unit, ref Tile result)
	{
		// A neighbour only as close as the current tile never counts as progress, so the walk also
		// ends when end is unreachable. For example, from a start two steps from end with a free
		// middle tile and a blocked end, result is the middle tile.
		result = start;
		Tile current = start;
		while (current != end)
		{
			Tile next = null;
			int best = current.GetDistance(end);
			foreach (Tile neighbour in current.AllNeighbours)
			{
				int distance = neighbour.GetDistance(end);
				if (distance < best)
				{
					best = distance;
					next = neighbour;
				}
			}
			if (next == null || !next.IsWalkable || next.ContainsUnit(u => u != unit))
			{
				return;
			}
			current = next;
			result = current;
		}
	}

	/// <summary>
	/// A single static array reused by every instance for every reflected call. It is filled right
	/// before each Invoke.
	/// </summary>
	private static object[] arg_actions = new object[5];

	/// <summary>
	/// Deep-copies the value, the exclusion list, the sub-effects and the area cells, but
	/// VisualAnimation and teleportState refer to the same objects as the source. parentAbility,
	/// the executor and the prepared condition are not copied, so InitAbility must run on the clone
	/// before it executes.
	/// </summary>
	public AbilityEffect Clone()
	{
		var clonedEffect = new AbilityEffect();
		clonedEffect.transactionFrom = this.transactionFrom;
		clonedEffect.transactionTo = this.transactionTo;
		clonedEffect.Type = this.Type;
		clonedEffect.ApplicationValue = this.ApplicationValue.Clone();
		clonedEffect.HaveSubeffect = this.HaveSubeffect;
		clonedEffect.Description = this.Description;
		clonedEffect.RunFunctionOnLoad = this.RunFunctionOnLoad;
		clonedEffect.ExecuteString = this.ExecuteString;
		clonedEffect.TargetArea = this.TargetArea;
		clonedEffect.TargetAreaRange = this.TargetAreaRange;

		for (int i = 0; i < this.ExcludeAbilities.Count; i++)
		{
			clonedEffect.ExcludeAbilities.Add(this.ExcludeAbilities[i].Clone());
		}

		for (int i = 0; i < this.SubEffects.Count; i++)
		{
			clonedEffect.SubEffects.Add(this.SubEffects[i].Clone());
		}

		for (int i = 0; i < this.AdditionalAreaCells.Count; i++)
		{
			clonedEffect.AdditionalAreaCells.Add(this.AdditionalAreaCells[i].Clone());
		}

		clonedEffect.EffectOperation = this.EffectOperation;
		clonedEffect.EffectValueExpression = this.EffectValueExpression;
		clonedEffect.EffectBaseValueProperty = this.EffectBaseValueProperty;
		clonedEffect.Icon = this.Icon;
		clonedEffect.VisualAnimation = this.VisualAnimation;
		clonedEffect.OwnerIsChooseTarget = this.OwnerIsChooseTarget;
		clonedEffect.IgnoreDefence = this.IgnoreDefence;
		clonedEffect.teleportState = this.teleportState;
		clonedEffect.ExcludeSelf = this.ExcludeSelf;
		clonedEffect.otherSubEffectsExecutionChance = this.otherSubEffectsExecutionChance;
		clonedEffect.Ability = this.Ability;
		return clonedEffect;
	}

	// Methods

	public override void FromJson(Hashtable data)
	{
		// Only keys present in data overwrite a field; absent keys keep the current values.
		// Numeric fields and enums are unboxed with (int), so those values must be boxed ints or
		// the cast throws.
		if (data.Contains(Param.type))
		{
			Type = (AbilityEffectType)(int)data[Param.type];
		}

		if (data.Contains(Param.value))
		{
			ApplicationValue = new ApplicationValue((Hashtable)data[Param.value]);
		}

		if (data.Contains(Param.icon))
		{
			Icon = ((Hashtable)data[Param.icon]).toObject<AbilityEffectIcon>();
		}

		if (data.Contains(Param.ability))
		{
			Ability = ((Hashtable)data[Param.ability]).toObject<Ability>();
		}

		if (data.Contains(Param.haveSubeffect))
		{
			HaveSubeffect = (bool)data[Param.haveSubeffect];
		}

		if (data.Contains(Param.description))
		{
			Description = (string)data[Param.description];
		}

		if (data.Contains(Param.runFunctionOnLoad))
		{
			RunFunctionOnLoad = (string)data[Param.runFunctionOnLoad];
		}

		if (data.Contains(Param.executeString))
		{
			ExecuteString = (string)data[Param.executeString];
		}

		if (data.Contains(Param.targetArea))
		{
			TargetArea = (AbilityApplicationArea)(int)data[Param.targetArea];
		}

		if (data.Contains(Param.targetAreaRange))
		{
			TargetAreaRange = (int)data[Param.targetAreaRange];
		}

		if (data.Contains(Param.subEffects))
		{
			// Lists read here replace the existing list objects. Sub-effects still need
			// InitAbility afterwards.
			SubEffects = ((ArrayList)data[Param.subEffects]).toList<AbilityEffect>();
		}

		if (data.Contains(Param.areaCells))
		{
			AdditionalAreaCells = ((ArrayList)data[Param.areaCells]).toList<AreaCell>();
		}

		if (data.Contains(Param.excludeAbilities))
		{
			ExcludeAbilities = ((ArrayList)data[Param.excludeAbilities]).toList<ExcludeAbility>();
		}

		if (data.Contains(Param.ownerIsChooseTarget))
		{
			OwnerIsChooseTarget = (bool)data[Param.ownerIsChooseTarget];
		}

		if (data.Contains(Param.effectOperation))
		{
			EffectOperation = (ModifierOperation)(int)data[Param.effectOperation];
		}

		if (data.Contains(Param.effectValueExpression))
		{
			EffectValueExpression = (string)data[Param.effectValueExpression];
		}

		if (data.Contains(Param.effectBaseValueProperty))
		{
			EffectBaseValueProperty = (UnitProperty)(int)data[Param.effectBaseValueProperty];

		}
		if (data.Contains(Param.ignoreDefence))
		{
			IgnoreDefence = (bool)data[Param.ignoreDefence];

		}
		if (data.Contains(Param.animation))
		{
			VisualAnimation = ((ArrayList)data[Param.animation]).toList<AbilityEffectAnimation>();
		}

		if (data.Contains(Param.transactionFrom))
		{
			transactionFrom = (int)data[Param.transactionFrom];
		}

		if (data.Contains(Param.transactionTo))
		{
			transactionTo = (int)data[Param.transactionTo];
		}

		if (data.Contains(Param.teleportState))
		{
			teleportState = new TeleportState((Hashtable)data[Param.teleportState]);
		}
		if (data.Contains(Param.excludeSelf))
		{
			ExcludeSelf = (bool)data[Param.excludeSelf];
		}
		if (data.Contains(Param.applicationValueCalculated))
		{
			otherSubEffectsExecutionChance = (int)data[Param.applicationValueCalculated];
		}
	}

	/// <summary>
	/// Writes a key only when the field differs from DEFAULT. Strings compare by value, but the
	/// List fields compare by reference, so every instance other than DEFAULT writes them, even
	/// when they are empty.
	/// </summary>
	public override void ToJsonObject(Hashtable data)
	{
		if (Type != DEFAULT.Type)
		{
			data[Param.type] = Type;
		}

		if (ApplicationValue != DEFAULT.ApplicationValue)
		{
			data[Param.value] = ApplicationValue;
		}

		if (Icon != DEFAULT.Icon)
		{
			data[Param.icon] = Icon;
		}

		if (Ability != DEFAULT.Ability)
		{
			data[Param.ability] = Ability;
		}

		if (HaveSubeffect != DEFAULT.HaveSubeffect)
		{
			data[Param.haveSubeffect] = HaveSubeffect;
		}

		if (Description != DEFAULT.Description)
		{
			data[Param.description] = Description;
		}

		if (RunFunctionOnLoad != DEFAULT.RunFunctionOnLoad)
		{
			data[Param.runFunctionOnLoad] = RunFunctionOnLoad;
		}

		if (ExecuteString != DEFAULT.ExecuteString)
		{
			data[Param.executeString] = ExecuteString;
		}

		if (TargetArea != DEFAULT.TargetArea)
		{
			data[Param.targetArea] = TargetArea;
		}

		if (TargetAreaRange != DEFAULT.TargetAreaRange)
		{
			data[Param.targetAreaRange] = TargetAreaRange;
		}

		if (SubEffects != DEFAULT.SubEffects)
		{
			data[Param.subEffects] = SubEffects;
		}

		if (AdditionalAreaCells != DEFAULT.AdditionalAreaCells)
		{
			data[Param.areaCells] = AdditionalAreaCells;
		}

		if (ExcludeAbilities != DEFAULT.ExcludeAbilities)
		{
			data[Param.excludeAbilities] = ExcludeAbilities;
		}

		if (OwnerIsChooseTarget != DEFAULT.OwnerIsChooseTarget)
		{
			data[Param.ownerIsChooseTarget] = OwnerIsChooseTarget;
		}

		if (EffectOperation != DEFAULT.EffectOperation)
		{
			data[Param.effectOperation] = EffectOperation;
		}

		if (EffectValueExpression != DEFAULT.EffectValueExpression)
		{
			data[Param.effectValueExpression] = EffectValueExpression;
		}

		if (EffectBaseValueProperty != DEFAULT.EffectBaseValueProperty)
		{
			data[Param.effectBaseValueProperty] = EffectBaseValueProperty;
		}

		if (IgnoreDefence != DEFAULT.IgnoreDefence)
		{
			data[Param.ignoreDefence] = IgnoreDefence;
		}

		if (VisualAnimation != DEFAULT.VisualAnimation)
		{
			data[Param.animation] = VisualAnimation;
		}

		if (teleportState != DEFAULT.teleportState)
		{
			data[Param.teleportState] = teleportState;
		}

		if (transactionFrom != DEFAULT.transactionFrom)
		{
			data[Param.transactionFrom] = transactionFrom;
		}

		if (transactionTo != DEFAULT.transactionTo)
		{
			data[Param.transactionTo] = transactionTo;
		}

		if (ExcludeSelf != DEFAULT.ExcludeSelf)
		{
			data[Param.excludeSelf] = ExcludeSelf;
		}

		if (otherSubEffectsExecutionChance != DEFAULT.otherSubEffectsExecutionChance)
		{
			data[Param.applicationValueCalculated] = otherSubEffectsExecutionChance;
		}
	}
}
