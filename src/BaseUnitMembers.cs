using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BaseUnit's actions on the targets an ability reaches (BaseCharacter plays them as animated
/// states and calls these for the effect itself), and the tests the board, the AI and the stats
/// ask of a unit.
/// </summary>
public partial class BaseUnit
{
    private readonly HashSet<string> _becomeActiveKeys = new HashSet<string>();

    private static string BecomeActiveMessage(string key)
    {
        return "BecomeActive/" + key;
    }

    /// <summary>
    /// The listener hears the unit each time it becomes active or passive (its selection
    /// changes). The same key and listener take it off again.
    /// </summary>
    public void OnBecomeActive<T>(string key, Callback<T> listener)
    {
        _becomeActiveKeys.Add(key);
        AddListener<T>(BecomeActiveMessage(key), listener);
    }

    public void OnBecomeNotActive<T>(string key, Callback<T> listener)
    {
        RemoveListener<T>(BecomeActiveMessage(key), listener);
    }

    private void SendBecomeActive()
    {
        foreach (string key in new List<string>(_becomeActiveKeys))
            SendMessage(BecomeActiveMessage(key), this, this);
    }

    /// <summary>
    /// The grid of the tile the unit stands on; null off the board.
    /// </summary>
    public HexGrid GetTileMap()
    {
        return GetTile() != null ? GetTile().GetGrid() : null;
    }

    /// <summary>
    /// A unit placed from a prefab starts afresh: at its base's full health, not yet created, with
    /// no knockout count.
    /// </summary>
    public void ResetUnit()
    {
        CurrentHealth = HealthBase;
        created = false;
        _knockoutDeathTurnCounter = 0;
    }

    /// <summary>
    /// After a grid load no unit is left selected.
    /// </summary>
    public static void MakeUnitsPassive()
    {
        foreach (BaseUnit unit in new List<BaseUnit>(_allUnits))
            unit.IsSelected = false;
    }

    /// <summary>
    /// True when it is this unit's side's turn and, for a given tile, when one of its abilities
    /// can move there or act on it.
    /// </summary>
    public bool CanAct(Tile tile)
    {
        if (!isSameTeam(null))
            return false;
        return tile == null || CanMoveWithAbility(tile) || CanUseAbilityOnTile(tile);
    }

    /// <summary>
    /// A unit the current viewer cannot see cannot be targeted either.
    /// </summary>
    public bool isUntargettable
    {
        get { return !IsVisibleNow; }
    }

    /// <summary>
    /// A living (or immortal) unit with a helpPriority of 0 or more offers its help on its tile.
    /// </summary>
    public bool CanHelp()
    {
        return helpPriority >= 0 && (IsAlive || IsImmortal);
    }

    /// <summary>
    /// Whether an attack can still hurt the unit; with an attacker given, only an attacker of
    /// another team can.
    /// </summary>
    public bool CanTakeDamage(BaseUnit attacker)
    {
        return !IsImmortal && IsAlive && (attacker == null || isDifferentTeam(attacker));
    }

    /// <summary>
    /// Hostile to the given unit, or with none given to the player's own side.
    /// </summary>
    public bool IsHostile(BaseUnit other)
    {
        if (other == null)
            return team != Team.NONE && team != GameController.Instance.OwnTeam;
        return isDifferentTeam(other);
    }

    /// <summary>
    /// Empty units (markers, pointers) count in no statistics.
    /// </summary>
    public bool ShouldAffectStats()
    {
        return !isEmpty;
    }

    /// <summary>
    /// Removes this unit's abilities that the unit with this identifier gave it.
    /// </summary>
    public void removeByIdentifier(string unitIdentifier)
    {
        List<Ability> given = abilities.FindAll(a => a.ownerUnit != null && a.ownerUnit.identifier == unitIdentifier);
        foreach (Ability ability in given)
            OnAbilityRemove(ability);
    }

    private static BaseUnit UnitAt(Tile tile)
    {
        return tile != null ? tile.GetUnit() : null;
    }

    /// <summary>
    /// Moves the unit to the tile and then calls back; BaseCharacter walks there instead.
    /// </summary>
    public virtual void MoveToTile(Tile tile, bool temporaryMove, Callback c)
    {
        MoveToTile(tile);
        if (c != null)
            c();
    }

    /// <summary>
    /// Called with each unit an attack of this unit reached, once its abilities have run.
    /// </summary>
    protected virtual void AttackCallback(BaseUnit target)
    {
    }

    public virtual void AttackTo(EffectTargets targets, AttackType type, Callback c)
    {
        AttackTo(targets, type, this, c);
    }

    /// <summary>
    /// Deals each target the effect's value as physical or magical damage from source.
    /// </summary>
    public virtual void AttackTo(EffectTargets targets, AttackType type, BaseUnit source, Callback c)
    {
        for (int i = 0; targets != null && i < targets.size; i++)
            Attack(targets[i], type, source);
        if (c != null)
            c();
    }

    public virtual void AttackRandomTo(EffectTargets targets, AttackType type, Callback c)
    {
        AttackRandomTo(targets, type, this, c);
    }

    /// <summary>
    /// Deals the damage to one of the targets, chosen at random.
    /// </summary>
    public virtual void AttackRandomTo(EffectTargets targets, AttackType type, BaseUnit source, Callback c)
    {
        if (targets != null && targets.size > 0)
            Attack(targets[Random.Range(0, targets.size)], type, source);
        if (c != null)
            c();
    }

    private static void Attack(EffectTarget target, AttackType type, BaseUnit source)
    {
        ApplicationValue value = target.obj as ApplicationValue;
        if (target.unit == null || value == null)
            return;
        if (type == AttackType.Magical)
            target.unit.MagicalAttack(source, value);
        else
            target.unit.PhysicalAttack(source, value);
    }

    /// <summary>
    /// The stomp: every knocked-out target is finished off by this unit.
    /// </summary>
    public virtual void AttackOperation(EffectTargets targets, Callback c)
    {
        for (int i = 0; targets != null && i < targets.size; i++)
        {
            BaseUnit unit = targets[i].unit;
            if (unit != null && unit != this && unit.IsDead)
                unit.ReportAboutMyDeath(this);
        }
        if (c != null)
            c();
    }

    /// <summary>
    /// Hands each target to targetCallback, then calls back.
    /// </summary>
    public virtual void CustomAction(EffectTargets targets, Callback c, Callback<EffectTarget> targetCallback)
    {
        for (int i = 0; targets != null && i < targets.size; i++)
        {
            if (targetCallback != null)
                targetCallback(targets[i]);
        }
        if (c != null)
            c();
    }

    /// <summary>
    /// Called when an ability effect is put on the unit (the unit becomes its executor), and when
    /// it is taken off again.
    /// </summary>
    public virtual void OnAbilityExecuted(AbilityEffect effect)
    {
    }

    public virtual void OnAbilityRemoved(AbilityEffect effect)
    {
    }

    /// <summary>
    /// Knocks each target unit to the tile the effect found for it (EffectTarget.obj), the units
    /// first hearing where they are about to go.
    /// </summary>
    public virtual void KnockBack(EffectTargets et, AttackType type, BaseUnit source, Callback c)
    {
        KnockBackTargets(et, c);
    }

    /// <summary>
    /// Pulls each pullable target unit one tile toward source, when that tile is free to walk.
    /// </summary>
    public virtual void Pull(EffectTargets et, AttackType type, BaseUnit source, Callback c)
    {
        for (int i = 0; et != null && source != null && source.GetTile() != null && i < et.size; i++)
        {
            BaseUnit unit = et[i].unit;
            if (unit == null || unit == source || !unit.isPullable || unit.GetTile() == null)
                continue;
            Tile from = unit.GetTile();
            Vector3 toSource = from.GetDirection(source.GetTile());
            Tile to = GridManager.Instance.Grid.GetTileByTouchPosition(from.GetPosition() + toSource.normalized * GridManager.Instance.Grid.TileSize);
            if (to == null || to == source.GetTile() || !to.IsWalkable || !to.IsActive())
                continue;
            EventBus.Local.Send<BaseUnit, Tile, Tile>("unitBeforeKnockback", unit, from, to);
            unit.DoKnockBack(to);
        }
        if (c != null)
            c();
    }

    private void KnockBackTargets(EffectTargets et, Callback c)
    {
        for (int i = 0; et != null && i < et.size; i++)
        {
            BaseUnit unit = et[i].unit;
            Tile to = et[i].obj as Tile;
            if (unit == null || to == null || unit.GetTile() == to)
                continue;
            EventBus.Local.Send<BaseUnit, Tile, Tile>("unitBeforeKnockback", unit, unit.GetTile(), to);
            unit.DoKnockBack(to);
        }
        if (c != null)
            c();
    }

    /// <summary>
    /// The unit dies; the unit on the targets' source tile, if any, gets the kill.
    /// </summary>
    public void ReportAboutMyDeath(EffectTargets et, Callback c)
    {
        ReportAboutMyDeath(et != null ? UnitAt(et.source) : null);
        if (c != null)
            c();
    }

    /// <summary>
    /// True when other can reach this unit with an attack from where it stands.
    /// </summary>
    public bool IsTargetedBy(BaseUnit other)
    {
        return other != null && other.IsTargeting(this);
    }

    /// <summary>
    /// True when this unit, able to attack, has other within its attack range (AttackRangeMin to
    /// AttackRange tiles away).
    /// </summary>
    public bool IsTargeting(BaseUnit other)
    {
        if (other == null || other == this || !canAttack || GetTile() == null || other.GetTile() == null)
            return false;
        int distance = GetTile().GetDistance(other.GetTile());
        return distance >= AttackRangeMin && distance <= AttackRange;
    }

    /// <summary>
    /// True when the unit stands on the grid and is not marked for removal; with a tile given,
    /// on that tile.
    /// </summary>
    public bool IsDeployed(Tile tile)
    {
        return GetTile() != null && !IsMarkedAsRemoved && (tile == null || GetTile() == tile);
    }

    /// <summary>
    /// A deployed unit that takes part in the match: not an empty marker, and its object active.
    /// </summary>
    public bool IsInPlay(Tile tile)
    {
        return IsDeployed(tile) && !isEmpty && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// The larger of the unit's physical and magical damage.
    /// </summary>
    public int maxdamage
    {
        get { return Mathf.Max(PhysicalDamage, MagicalDamage); }
    }

    /// <summary>
    /// True while the team has a living unit in play besides its victory units.
    /// </summary>
    public static bool HasUnits(Team team)
    {
        foreach (BaseUnit unit in _allUnits)
        {
            if (unit.team == team && !(unit is VictoryUnit) && unit.IsAlive && unit.IsInPlay(null))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both id counters back to zero: the next game numbers its units from 1 (a loaded game then
    /// takes lastUID from its map).
    /// </summary>
    public static void ResetUIDs()
    {
        lastUID = 0;
        uidCounter = 0;
    }

    /// <summary>
    /// Once an undo or a replay ends, the ids given outside the network order (uidCounter) follow
    /// lastUID again, which the undo may have taken back.
    /// </summary>
    public static void UnSetLast()
    {
        uidCounter = lastUID;
    }
}
