/*
 * Keeps game statistics as integer counters in a static Hashtable keyed by name, read through
 * GetStat. Every Track method except TrackScoreChange, and RegisterDeath too, returns early while
 * ShouldIgnoreEvent is true. Otherwise each checks its own conditions and raises one counter by 1:
 * it passes an IntPropertyChangeCommand, holding the old value, the new value and the matching
 * setter, to GameController.ExecuteCommand. hpPacksUsed is also changed directly on a restart and
 * on a failed submit. Event handlers are hooked up between OnEnable and OnDisable, and disabling
 * clears every counter.
 */
using System.Collections;
using UnityEngine;

public class StatsController : MonoBehaviour
{
	/// <summary>
	/// Static, so the counters outlive any one StatsController; the values are boxed ints keyed by
	/// counter name.
	/// </summary>
	public static Hashtable registeredEvents = new Hashtable();

	private static StatsController thisObject;

	public static StatsController Instance
	{
		get
		{
			return thisObject;
		}
	}

	private void Awake()
	{
		// Instance stays null until the first Awake, and each later Awake replaces it.
		thisObject = this;
	}

	private void OnEnable()
	{
		EventBus.Register("OnRestart", OnRestart);
		EventBus.Register<GameSubmitState.SubmitStatus>(EventId.OnGameSubmitStatusChanged, OnSubmitStatusChanged);
	}

	private void OnDisable()
	{
		EventBus.Unregister("OnRestart", OnRestart);
		EventBus.Unregister<GameSubmitState.SubmitStatus>(EventId.OnGameSubmitStatusChanged, OnSubmitStatusChanged);
		// Clearing the static table means every counter, hpPacksUsed included, starts again from 0
		// the next time the component is enabled.
		registeredEvents.Clear();
	}

	public int GetStat(string key)
	{
		if (registeredEvents.Contains(key))
		{
			// The cast holds because every setter here stores an int. A key that was never set
			// returns 0, so its first increment goes from 0 to 1.
			return (int)registeredEvents[key];
		}
		return 0;
	}

	private bool ShouldIgnoreEvent()
	{
		// GridManager.Instance and GameController.Instance must both exist whenever a Track method
		// runs.
		return GridManager.Instance.Grid.IsLoading || GameController.Instance.IsTutorialPositioningActive();
	}

	private int GetTurnsCount()
	{
		return GetStat("turnsCount");
	}

	private void SetTurnsCount(int newValue)
	{
		registeredEvents["turnsCount"] = newValue;
	}

	public void TrackCharacterUnit(BaseUnit source)
	{
		// Only BaseCharacter sources that can take damage are counted; a call with any other unit
		// changes nothing.
		if (!ShouldIgnoreEvent() && source is BaseCharacter && source.CanTakeDamage(null))
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			// Previous and Current are both read from the table now. The counter itself is written
			// only by the setter the command holds, through ExecuteCommand.
			intPropertyChangeCommand.Previous = GetTurnsCount();
			intPropertyChangeCommand.Current = GetTurnsCount() + 1;
			intPropertyChangeCommand.Setter(SetTurnsCount);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetDamageDone()
	{
		return GetStat("damageDone");
	}

	private int GetEnemiesKilled()
	{
		return GetStat("enemiesKilled");
	}

	private int GetBossesKilled()
	{
		return GetStat("bossesKilled");
	}

	private void SetDamageDone(int newValue)
	{
		registeredEvents["damageDone"] = newValue;
	}

	private void SetEnemiesKilled(int newValue)
	{
		registeredEvents["enemiesKilled"] = newValue;
	}

	private void SetBossesKilled(int newValue)
	{
		registeredEvents["bossesKilled"] = newValue;
	}

	public void TrackKill(BaseUnit attacker, BaseUnit defender, int damageDone, int maxHealth)
	{
		// A call with a defender that is not hostile returns before any counter changes.
		if (ShouldIgnoreEvent() || !defender.IsHostile(null))
		{
			return;
		}
		IntPropertyChangeCommand intPropertyChangeCommand;
		// A defender that is not dead raises neither kill counter, and Character is tested before
		// VictoryUnit.
		if (defender is Character && defender.IsDead)
		{
			intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetEnemiesKilled();
			intPropertyChangeCommand.Current = GetEnemiesKilled() + 1;
			intPropertyChangeCommand.Setter(SetEnemiesKilled);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		else if (defender is VictoryUnit && defender.IsDead)
		{
			intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetBossesKilled();
			intPropertyChangeCommand.Current = GetBossesKilled() + 1;
			intPropertyChangeCommand.Setter(SetBossesKilled);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		// This test is separate from the kill branches above, so one call can raise a kill counter
		// and damageDone together.
		if (defender is BaseCharacter && damageDone > 0)
		{
			intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetDamageDone();
			intPropertyChangeCommand.Current = GetDamageDone() + 1;
			intPropertyChangeCommand.Setter(SetDamageDone);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetAbilityCastCount()
	{
		return GetStat("abilityCastCount");
	}

	private int GetAbilityOrDisarmCastCount()
	{
		return GetStat("abilityOrDisarmCastCount");
	}

	private void SetAbilityCastCount(int newValue)
	{
		registeredEvents["abilityCastCount"] = newValue;
	}

	private void SetAbilityOrDisarmCastCount(int newValue)
	{
		registeredEvents["abilityOrDisarmCastCount"] = newValue;
	}

	public void TrackAbilityUse(Ability abilityUsed)
	{
		if (ShouldIgnoreEvent())
		{
			return;
		}
		// An ability another unit puts on one that can still be hurt counts as a cast.
		if (abilityUsed.ownerUnit != abilityUsed.attachedUnit && abilityUsed.attachedUnit.CanTakeDamage(null))
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetAbilityCastCount();
			intPropertyChangeCommand.Current = GetAbilityCastCount() + 1;
			intPropertyChangeCommand.Setter(SetAbilityCastCount);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		else if (abilityUsed.name == "RemoveAllWithTrapCorruption")
		{
			// This branch is reached only when the first test fails, so a cast on another
			// damageable unit never counts here, even when its name matches.
			IntPropertyChangeCommand intPropertyChangeCommand2 = new IntPropertyChangeCommand();
			intPropertyChangeCommand2.Previous = GetAbilityOrDisarmCastCount();
			intPropertyChangeCommand2.Current = GetAbilityOrDisarmCastCount() + 1;
			intPropertyChangeCommand2.Setter(SetAbilityOrDisarmCastCount);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand2);
		}
	}

	private int GetGoldCount()
	{
		return GetStat("goldCount");
	}

	private int GetGoldPickupCount()
	{
		return GetStat("goldPickupCount");
	}

	private void SetGoldCount(int newValue)
	{
		registeredEvents["goldCount"] = newValue;
	}

	private void SetGoldPickupCount(int newValue)
	{
		registeredEvents["goldPickupCount"] = newValue;
	}

	public void TrackUnitDamage(BaseUnit source, BaseUnit defender, int coinsAmount, int health)
	{
		if (ShouldIgnoreEvent() || !defender.CanTakeDamage(null))
		{
			return;
		}
		// The command is created before the branch and is simply dropped when the else below
		// returns.
		IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
		if (coinsAmount == 0)
		{
			intPropertyChangeCommand.Previous = GetGoldPickupCount();
			intPropertyChangeCommand.Current = GetGoldPickupCount() + 1;
			intPropertyChangeCommand.Setter(SetGoldPickupCount);
		}
		else if (defender.IsAlive && health > coinsAmount)
		{
			// Example: coinsAmount 5 and health 10 on a living defender add 1 to goldCount. Health
			// 5, or a dead defender, falls through to the return. A zero coinsAmount counts as a
			// pickup whatever the health.
			intPropertyChangeCommand.Previous = GetGoldCount();
			intPropertyChangeCommand.Current = GetGoldCount() + 1;
			intPropertyChangeCommand.Setter(SetGoldCount);
		}
		else
		{
			// Nothing counted: no command is queued.
			return;
		}
		GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
	}

	private int GetReviveCount()
	{
		return GetStat("reviveCount");
	}

	private void SetReviveCount(int newValue)
	{
		registeredEvents["reviveCount"] = newValue;
	}

	public void TrackExtraCard(Card card)
	{
		// Cards whose IsExtra is false are ignored; each extra card adds 1 to reviveCount.
		if (!ShouldIgnoreEvent() && card.IsExtra)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetReviveCount();
			intPropertyChangeCommand.Current = GetReviveCount() + 1;
			intPropertyChangeCommand.Setter(SetReviveCount);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetHealingPackUsed()
	{
		return GetStat("healingPackUsed");
	}

	private int GetFullHealingUsed()
	{
		return GetStat("fullHealingUsed");
	}

	private void SetHealingPackUsed(int newValue)
	{
		registeredEvents["healingPackUsed"] = newValue;
	}

	private void SetFullHealingUsed(int newValue)
	{
		registeredEvents["fullHealingUsed"] = newValue;
	}

	private int GetHpPacksUsed()
	{
		return GetStat("hpPacksUsed");
	}

	private void SetHpPacksUsed(int newValue)
	{
		registeredEvents["hpPacksUsed"] = newValue;
	}

	private void OnRestart()
	{
		SetGlobalStatsValue(1);
	}

	private void OnSubmitStatusChanged(GameSubmitState.SubmitStatus value)
	{
		if (value == GameSubmitState.SubmitStatus.Fail)
		{
			SetGlobalStatsValue(-1);
		}
	}

	private void SetGlobalStatsValue(int restartAmount)
	{
		// If GetHpUsagePerGame returns 3, a restart adds 3 and a failed submit takes 3 away, for a
		// net 0. This write goes straight through the setter, with no command and no
		// ShouldIgnoreEvent check.
		SetHpPacksUsed(GetHpPacksUsed() + restartAmount * BaseCharacter.GetHpUsagePerGame());
	}

	public void TrackScoreChange(BaseUnit source, BaseUnit defender)
	{
		IntPropertyChangeCommand intPropertyChangeCommand;
		// The else branch runs when ShouldIgnoreEvent is true and the defender is hostile, or when
		// it is false and the defender can take damage, and adds 1 to hpPacksUsed; so this method
		// can count even while the grid is loading. Otherwise only a hostile defender that cannot
		// take damage is counted, outside loading and tutorial positioning: with no source it adds
		// to fullHealingUsed, with a source to healingPackUsed.
		if ((!ShouldIgnoreEvent() || !defender.IsHostile(null)) && (ShouldIgnoreEvent() || !defender.CanTakeDamage(null)))
		{
			if (defender.IsHostile(null))
			{
				intPropertyChangeCommand = new IntPropertyChangeCommand();
				if (source == null)
				{
					intPropertyChangeCommand.Previous = GetFullHealingUsed();
					intPropertyChangeCommand.Current = GetFullHealingUsed() + 1;
					intPropertyChangeCommand.Setter(SetFullHealingUsed);
				}
				else
				{
					intPropertyChangeCommand.Previous = GetHealingPackUsed();
					intPropertyChangeCommand.Current = GetHealingPackUsed() + 1;
					intPropertyChangeCommand.Setter(SetHealingPackUsed);
				}
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
		}
		else
		{
			intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetHpPacksUsed();
			intPropertyChangeCommand.Current = GetHpPacksUsed() + 1;
			intPropertyChangeCommand.Setter(SetHpPacksUsed);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetUnitsDied()
	{
		return GetStat("unitsDied");
	}

	private void SetUnitsDied(int newValue)
	{
		registeredEvents["unitsDied"] = newValue;
	}

	/// <summary>
	/// Each character that dies (taken off the board, not just knocked out) counts once, whichever
	/// side it was on.
	/// </summary>
	public void RegisterDeath(BaseUnit killer, BaseUnit unit)
	{
		if (!ShouldIgnoreEvent() && unit is BaseCharacter)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetUnitsDied();
			intPropertyChangeCommand.Current = GetUnitsDied() + 1;
			intPropertyChangeCommand.Setter(SetUnitsDied);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetCollectedBoostsCount()
	{
		return GetStat("collectedBoostsCount");
	}

	private void SetCollectedBoostsCount(int newValue)
	{
		registeredEvents["collectedBoostsCount"] = newValue;
	}

	public void TrackBoost(BoostUnit boost)
	{
		// Every call made outside loading and tutorial positioning adds 1 to collectedBoostsCount.
		if (!ShouldIgnoreEvent())
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCollectedBoostsCount();
			intPropertyChangeCommand.Current = GetCollectedBoostsCount() + 1;
			intPropertyChangeCommand.Setter(SetCollectedBoostsCount);
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}
}
