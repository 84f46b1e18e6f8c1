public partial class AbilityEffect
{
	/// <summary>
	/// Applies the effect to the targets Execute collected, through the executor's own action for
	/// the effect's type (its attack, heal, knock-back, move …), and runs the sub-effects once that
	/// action calls back. Passive types (modifiers, unit properties, absorption) act through the
	/// unit's ability list rather than here, so they go straight on to the sub-effects. A played
	/// card's effect has no executor (UseCardAction resolves it with none): its first target unit
	/// takes the effect in its place; on a tile with no unit it goes straight on.
	/// </summary>
	private void NextSubEffect(EffectTargets targets)
	{
		if (Type == AbilityEffectType.CreateUnit)
		{
			CreateUnits(targets);
			return;
		}
		BaseUnit unit = this.Executor ?? targets[0].unit;
		if (unit == null)
		{
			NextSubEffect();
			return;
		}
		switch (Type)
		{
			case AbilityEffectType.PhysicalDamage:
				unit.AttackTo(targets, AttackType.Physical, NextSubEffect);
				break;
			case AbilityEffectType.MagicalDamage:
				unit.AttackTo(targets, AttackType.Magical, NextSubEffect);
				break;
			case AbilityEffectType.SpecialPhysicalDamage:
				unit.AttackRandomTo(targets, AttackType.Physical, NextSubEffect);
				break;
			case AbilityEffectType.SpecialMagicalDamage:
				unit.AttackRandomTo(targets, AttackType.Magical, NextSubEffect);
				break;
			case AbilityEffectType.Heal:
			case AbilityEffectType.SimpleHeal:
				unit.PowerHealth(targets, EffectOperation, NextSubEffect);
				break;
			case AbilityEffectType.KnockBack:
				unit.KnockBack(targets, AttackType.Physical, NextSubEffect);
				break;
			case AbilityEffectType.Move:
				unit.MoveToTile(targets.target, false, NextSubEffect);
				break;
			case AbilityEffectType.Teleport:
				unit.Teleport(targets.target, NextSubEffect, teleportState);
				break;
			case AbilityEffectType.CustomAction:
				unit.CustomAction(targets, NextSubEffect, delegate(EffectTarget target) { });
				break;
			case AbilityEffectType.StompUnit:
			case AbilityEffectType.SpecialStompUnit:
				unit.AttackOperation(targets, NextSubEffect);
				break;
			case AbilityEffectType.RemoveUnit:
				unit.Kill(targets, NextSubEffect);
				break;
			case AbilityEffectType.AddAbility:
			case AbilityEffectType.RemoveAbility:
				ChangeTargetAbilities(targets, unit);
				NextSubEffect();
				break;
			default:
				NextSubEffect();
				break;
		}
	}

	/// <summary>
	/// CreateUnit needs no executor (a played card has none): it puts a unit of the type the
	/// effect's value names (its UID in the unit cache) on each target tile, for the team whose turn
	/// it is, through CreateUnitCommand, so that an undo of the action takes it off again.
	/// </summary>
	private void CreateUnits(EffectTargets targets)
	{
		BaseUnitCache unitType = BaseUnitCacheManager.Instance.parserUnitCache(ApplicationValue.Value);
		for (int i = 0; unitType != null && i < targets.size; i++)
		{
			CreateUnitCommand command = new CreateUnitCommand();
			command.unitName = unitType.path;
			command.tile = targets[i].tile;
			GameController.Instance.ExecuteCommand(command);
		}
		NextSubEffect();
	}

	/// <summary>
	/// AddAbility gives each target unit its own copy of the effect's ability, owned by the
	/// executor; RemoveAbility takes the target's ability of the same UID away. Both go through the
	/// unit's commands, so an undo of the action reverts them.
	/// </summary>
	private void ChangeTargetAbilities(EffectTargets targets, BaseUnit executor)
	{
		if (Ability == null)
		{
			return;
		}
		for (int i = 0; i < targets.size; i++)
		{
			BaseUnit target = targets[i].unit;
			if (target == null)
			{
				continue;
			}
			if (Type == AbilityEffectType.AddAbility)
			{
				Ability added = Ability.Clone();
				added.ownerUnit = executor;
				target.AddAbilityForUnit(added);
			}
			else
			{
				Ability owned = target.GetAbilityByUID(Ability.UID);
				if (owned != null)
				{
					target.RemoveAbilityForUnit(owned);
				}
			}
		}
	}
}
