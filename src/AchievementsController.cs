/*
 * Keeps per-game achievement progress as named integer counts and flags in a static Hashtable,
 * such as "KillUnit" or "StompUnit". Game code reports events through the public Register methods,
 * OnMove and RegisterHealing. Each change is built as an IntPropertyChangeCommand holding the old
 * value, the new value and a setter, and is handed to GameController.ExecuteCommand instead of
 * being written directly. Per-action counters live in fields and are zeroed when each game action
 * starts. Their setters turn a threshold crossing into a +1 on a lasting key. InitNewGame does
 * nothing until Awake has set the instance, and Read returns 0 for any key that is absent.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementsController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and never cleared. It stays null until some instance wakes, and InitNewGame
	/// checks for that. If several instances wake, the last one wins.
	/// </summary>
	private static AchievementsController _Instance;

	/// <summary>
	/// Static, so all instances share it and it outlives any one of them; only InitNewGame replaces
	/// it. Every write in this class stores a positive boxed int: either through Register, which
	/// removes the key instead of storing zero or less, or as a literal 1 for flags.
	/// </summary>
	public static Hashtable registeredEvents = new Hashtable();

	/// <summary>
	/// The per-action counters below are zeroed when each game action starts ("GameAction.ActionStarted"), so they only count
	/// within one action. Only the threshold setters turn them into lasting events in
	/// registeredEvents.
	/// </summary>
	public int damageCounter;

	/// <summary>
	/// Raised only by kills whose attacker is "berserker" in RegisterUnitKilled.
	/// SetKnockActionCounter watches it reach 3.
	/// </summary>
	public int knockActionCounter;

	/// <summary>
	/// Two setters read and write this counter: SetHitActionCounter for berserker hits and
	/// SetPushArtifactActionCounter for all other hits. Hits of both kinds within one action
	/// therefore add to the same count.
	/// </summary>
	public int hitActionCounter;

	/// <summary>
	/// Counts kills by "blackpowderkeg" in which the damage equalled the target's MaxHealth.
	/// SetKnockPowderKegFullCounter watches it reach 2.
	/// </summary>
	public int knockPowderKegFull;

	/// <summary>
	/// Counts every kill by "blackpowderkeg" in the current action. SetKnockPowderKegCounter
	/// watches it reach 3.
	/// </summary>
	public int knockPowderKeg;

	/// <summary>
	/// Counts stomps that have a non-null attacker. Unlike the fields above, it is not cleared on
	/// action start.
	/// </summary>
	public int stompTurnCounter;

	/// <summary>
	/// Running total of the gamesWon values passed to RegisterDefeatOfBrownCounselor. The table
	/// stores only a flag derived from it, so the total itself lives in this field.
	/// </summary>
	private int succesPlayOver100Games;

	public static AchievementsController Instance
	{
		get
		{
			return _Instance;
		}
	}

	private void Awake()
	{
		_Instance = this;
	}

	/// <summary>
	/// OnEnable and OnDisable must use the same event name and handler so that the listener added
	/// here is the one removed.
	/// </summary>
	private void OnEnable()
	{
		EventManager.StartListening<GameAction>("GameAction.ActionStarted", ResetConterGameAction);
	}

	private void OnDisable()
	{
		EventManager.StopListening<GameAction>("GameAction.ActionStarted", ResetConterGameAction);
	}

	/// <summary>
	/// A missing key reads as 0, the same value Register treats as "remove". So callers cannot tell
	/// an absent key from a zero count, and the Get/Set pairs rely on that. The unboxing cast needs
	/// an int, which every write here stores.
	/// </summary>
	public int Read(string achiementName)
	{
		if (registeredEvents.Contains(achiementName))
		{
			return (int)registeredEvents[achiementName];
		}
		return 0;
	}

	/// <summary>
	/// Zero or negative values delete the key instead of storing them. For example, setting a count
	/// back from 1 to 0 leaves no entry, and Read reports 0 again.
	/// </summary>
	private void Register(string achievement, int val)
	{
		if (val > 0)
		{
			registeredEvents[achievement] = val;
		}
		else
		{
			registeredEvents.Remove(achievement);
		}
	}

	/// <summary>
	/// Static entry point for a new game. It swaps in a fresh table, so every count and flag from
	/// the previous game is dropped. The per-action fields are not touched here; they are cleared
	/// on the next action start.
	/// </summary>
	public static void InitNewGame()
	{
		if (!(_Instance == null))
		{
			registeredEvents = new Hashtable();
			if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
			{
				// Seeded for every mode except Challenge and Tutorial, the same two modes in which
				// IgnoreCounters blocks all counting.
				registeredEvents["BestPlayer"] = 1;
			}
			// These resets write the fields directly instead of going through a command.
			_Instance.stompTurnCounter = 0;
			_Instance.SetCountFirstMystery(0);
			_Instance.succesPlayOver100Games = 0;
		}
	}

	/// <summary>
	/// The GameAction argument is ignored. The five fields are zeroed by direct assignment, not
	/// through commands, which is what limits them to a single action.
	/// </summary>
	private void ResetConterGameAction(GameAction gameAction)
	{
		damageCounter = 0;
		hitActionCounter = 0;
		knockActionCounter = 0;
		knockPowderKegFull = 0;
		knockPowderKeg = 0;
	}

	/// <summary>
	/// True while the grid is loading, during a replay, or in Challenge or Tutorial mode. The event
	/// methods check it before recording, except RegisterWinner and the challenge properties, which
	/// have no such guard.
	/// </summary>
	private bool IgnoreCounters()
	{
		return GridManager.Instance.Grid.IsLoading || GameController.Instance.IsReplaying() || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial;
	}

	private int GetCountKillUnit()
	{
		return Read("KillUnit");
	}

	/// <summary>
	/// Like Register for "KillUnit", but it also keeps the "TripleKill" flag in step with the
	/// count. For example, at val 3 the flag is set to 1; setting the value back to 2 removes it.
	/// </summary>
	private void SetCountKillUnit(int val)
	{
		if (val > 0)
		{
			registeredEvents["KillUnit"] = val;
		}
		else
		{
			registeredEvents.Remove("KillUnit");
		}
		if (val > 2)
		{
			registeredEvents["TripleKill"] = 1;
		}
		else
		{
			registeredEvents.Remove("TripleKill");
		}
	}

	private int GetKilledMiniBossCounter()
	{
		return Read("KilledMiniBoss");
	}

	private void SetKilledMiniBosseCounter(int val)
	{
		Register("KilledMiniBoss", val);
	}

	/// <summary>
	/// Detects the moment the per-action damage total first reaches 3500 and then adds 1 to
	/// "KilledMiniBoss". For example, going from 3000 to 3600 fires once, and a later move from
	/// 3600 to 3800 does not fire again.
	/// </summary>
	private void SetDamageCounter(int cnt)
	{
		// The check compares the field's old value with the new one before the field is assigned
		// at the end. Assigning first would make the old-value test fail, and nothing would ever
		// fire.
		if (damageCounter < 3500 && cnt > 3499)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetKilledMiniBossCounter();
			intPropertyChangeCommand.Current = GetKilledMiniBossCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetKilledMiniBosseCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		damageCounter = cnt;
	}

	private int GetKnockEnemyAttackCounter()
	{
		return Read("KnockEnemyAttack");
	}

	private void SetKnockEnemyAttackCounter(int val)
	{
		Register("KnockEnemyAttack", val);
	}

	private int GetKillEnemyAttackCounter()
	{
		return Read("KillEnemyAttack");
	}

	private void SetKillEnemyAttackCounter(int val)
	{
		Register("KillEnemyAttack", val);
	}

	/// <summary>
	/// Fires once when the berserker kill count for this action reaches 3, going from 2 to 3. It
	/// adds 1 to "KillEnemyAttack".
	/// </summary>
	private void SetKnockActionCounter(int cnt)
	{
		if (knockActionCounter < 3 && cnt > 2)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetKillEnemyAttackCounter();
			intPropertyChangeCommand.Current = GetKillEnemyAttackCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetKillEnemyAttackCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		knockActionCounter = cnt;
	}

	private int GetHitKnockActionCounter()
	{
		return Read("HitKnockAction");
	}

	private void SetHitKnockActionCounter(int val)
	{
		Register("HitKnockAction", val);
	}

	/// <summary>
	/// Fires once when berserker hits in this action reach 3, adding 1 to "HitKnockAction". The
	/// count is in the shared hitActionCounter.
	/// </summary>
	private void SetHitActionCounter(int cnt)
	{
		if (hitActionCounter < 3 && cnt > 2)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetHitKnockActionCounter();
			intPropertyChangeCommand.Current = GetHitKnockActionCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetHitKnockActionCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		hitActionCounter = cnt;
	}

	private int GetPushArtifactCounter()
	{
		return Read("PushArtifact");
	}

	private void SetPushArtifactCounter(int val)
	{
		Register("PushArtifact", val);
	}

	/// <summary>
	/// Fires once when hitActionCounter passes from below 7 to 7 or more, adding 1 to
	/// "PushArtifact". It then stores the new value in hitActionCounter.
	/// </summary>
	private void SetPushArtifactActionCounter(int cnt)
	{
		if (hitActionCounter < 7 && cnt > 6)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetPushArtifactCounter();
			intPropertyChangeCommand.Current = GetPushArtifactCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetPushArtifactCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		hitActionCounter = cnt;
	}

	private int GetPushObjectCounter()
	{
		return Read("PushObject");
	}

	private void SetPushObjectCounter(int val)
	{
		Register("PushObject", val);
	}

	/// <summary>
	/// Fires once when hitActionCounter passes from below 6 to 6 or more, adding 1 to "PushObject".
	/// It stores the new value in hitActionCounter.
	/// </summary>
	private void SetPushObjectActionCounter(int cnt)
	{
		if (hitActionCounter < 6 && cnt > 5)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetPushObjectCounter();
			intPropertyChangeCommand.Current = GetPushObjectCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetPushObjectCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		hitActionCounter = cnt;
	}

	private int GetPushMysterControlActionCounter()
	{
		return Read("PushMysterControlAction");
	}

	private void SetPushMysterControlActionCounter(int val)
	{
		Register("PushMysterControlAction", val);
	}

	/// <summary>
	/// Fires once when full-health powder keg kills in this action reach 2, adding 1 to
	/// "PushMysterControlAction".
	/// </summary>
	private void SetKnockPowderKegFullCounter(int cnt)
	{
		if (knockPowderKegFull < 2 && cnt > 1)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetPushMysterControlActionCounter();
			intPropertyChangeCommand.Current = GetPushMysterControlActionCounter() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetPushMysterControlActionCounter(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		knockPowderKegFull = cnt;
	}

	private int GetIdlePowderControl()
	{
		return Read("IdlePowderControl");
	}

	private void SetIdlePowderControl(int val)
	{
		Register("IdlePowderControl", val);
	}

	/// <summary>
	/// Fires once when powder keg kills in this action reach 3, adding 1 to "IdlePowderControl".
	/// </summary>
	private void SetKnockPowderKegCounter(int cnt)
	{
		if (knockPowderKeg < 3 && cnt > 2)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetIdlePowderControl();
			intPropertyChangeCommand.Current = GetIdlePowderControl() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetIdlePowderControl(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		knockPowderKeg = cnt;
	}

	private int GetCountKillMiniBoss()
	{
		return Read("KillMiniBoss");
	}

	private void SetCountKillMiniBoss(int val)
	{
		Register("KillMiniBoss", val);
	}

	private int GetCountKillBoss()
	{
		return Read("KillBoss");
	}

	private void SetCountKillBoss(int val)
	{
		Register("KillBoss", val);
	}

	private int GetCountPrincessKillPrincess()
	{
		return Read("PrincessKillPrincess");
	}

	private void SetCountPrincessKillPrincess(int val)
	{
		Register("PrincessKillPrincess", val);
	}

	/// <summary>
	/// Records one damage or kill event against a target. Kill counts depend on the target's type
	/// and IsDead. The damage tally and hit counters run for any BaseCharacter hit with damage
	/// above zero, whether or not the target died.
	/// </summary>
	public void RegisterUnitKilled(BaseUnit attacker, BaseUnit target, int damage, int totalDamageImpact)
	{
		if (!IgnoreCounters() && target.ShouldAffectStats())
		{
			// Every dead Character first adds 1 to "KillUnit". The else-if chain below then
			// records at most one attacker-specific count per call.
			if (target is Character && target.IsDead)
			{
				IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
				intPropertyChangeCommand.Previous = GetCountKillUnit();
				intPropertyChangeCommand.Current = GetCountKillUnit() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountKillUnit(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				// Counts only when the damage equals the target's full MaxHealth. The attacker
				// null checks come before each identifier read in this chain.
				if (attacker != null && attacker.identifier == "centaurchief" && damage == target.MaxHealth)
				{
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = GetKnockEnemyAttackCounter();
					intPropertyChangeCommand.Current = GetKnockEnemyAttackCounter() + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetKnockEnemyAttackCounter(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				}
				else if (attacker != null && attacker.identifier == "berserker")
				{
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = knockActionCounter;
					intPropertyChangeCommand.Current = knockActionCounter + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetKnockActionCounter(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				}
				else if (target.identifier == "necromancerprincess" && attacker != null && attacker.identifier == "necromancerprincess")
				{
					// A fresh command of its own, so the one already executed for the kill count
					// keeps its values for undo.
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = GetCountPrincessKillPrincess();
					intPropertyChangeCommand.Current = GetCountPrincessKillPrincess() + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetCountPrincessKillPrincess(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
					intPropertyChangeCommand = new IntPropertyChangeCommand();
				}
				else if (attacker != null && attacker.identifier == "blackpowderkeg")
				{
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = knockPowderKeg;
					intPropertyChangeCommand.Current = knockPowderKeg + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetKnockPowderKegCounter(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
					if (damage == target.MaxHealth)
					{
						intPropertyChangeCommand = new IntPropertyChangeCommand();
						intPropertyChangeCommand.Previous = knockPowderKegFull;
						intPropertyChangeCommand.Current = knockPowderKegFull + 1;
						intPropertyChangeCommand.Setter(delegate(int val)
						{
							SetKnockPowderKegFullCounter(val);
						});
						GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
					}
				}
			}
			else if (target is VictoryUnit && target.IsDead)
			{
				IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
				intPropertyChangeCommand.Previous = GetCountKillMiniBoss();
				intPropertyChangeCommand.Current = GetCountKillMiniBoss() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountKillMiniBoss(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			// This is a separate if, not part of the chain above, so it is tested regardless of
			// which earlier branch ran.
			if (target is Teleporter && target.IsDead)
			{
				IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
				intPropertyChangeCommand.Previous = GetCountKillBoss();
				intPropertyChangeCommand.Current = GetCountKillBoss() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountKillBoss(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			// The damage tally grows by damage minus totalDamageImpact. For example, damage 40
			// with totalDamageImpact 10 adds 30. SetDamageCounter then checks the result against
			// its threshold.
			if (target is BaseCharacter && damage > 0)
			{
				IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
				intPropertyChangeCommand.Previous = damageCounter;
				intPropertyChangeCommand.Current = damageCounter + damage - totalDamageImpact;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetDamageCounter(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				// Both branches add 1 to hitActionCounter; they differ only in which threshold
				// setter receives the value.
				if (attacker != null && attacker.identifier == "berserker")
				{
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = hitActionCounter;
					intPropertyChangeCommand.Current = hitActionCounter + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetHitActionCounter(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				}
				else
				{
					intPropertyChangeCommand = new IntPropertyChangeCommand();
					intPropertyChangeCommand.Previous = hitActionCounter;
					intPropertyChangeCommand.Current = hitActionCounter + 1;
					intPropertyChangeCommand.Setter(delegate(int val)
					{
						SetPushArtifactActionCounter(val);
					});
					GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				}
			}
		}
	}

	private void SetStompTurnCounter(int cnt)
	{
		stompTurnCounter = cnt;
		// "StompSameTurn" appears at 3 stomps. stompTurnCounter is reset only by InitNewGame, not
		// by the start of a game action.
		if (cnt > 2)
		{
			registeredEvents["StompSameTurn"] = 1;
		}
		else
		{
			registeredEvents.Remove("StompSameTurn");
		}
	}

	/// <summary>
	/// The four stomp counts below are lasting keys in the table, unlike stompTurnCounter.
	/// </summary>
	private int GetCountStompTower()
	{
		return Read("StompTower");
	}

	private void SetCountStompTower(int val)
	{
		Register("StompTower", val);
	}

	private int GetCountStompBomb()
	{
		return Read("StompBomb");
	}

	private void SetCountStompBomb(int val)
	{
		Register("StompBomb", val);
	}

	private int GetCountStompBoss()
	{
		return Read("StompBoss");
	}

	private void SetCountStompBoss(int val)
	{
		Register("StompBoss", val);
	}

	private int GetCountStompUnit()
	{
		return Read("StompUnit");
	}

	private void SetCountStompUnit(int val)
	{
		Register("StompUnit", val);
	}

	/// <summary>
	/// Records one stomp. Attacker-based stomps count toward the StompSameTurn streak; a
	/// target-specific key is counted for three identifiers; and "StompUnit" is counted on every
	/// stomp that passes the guard.
	/// </summary>
	public void RegisterStompAttack(BaseUnit attacker, BaseUnit target)
	{
		if (!IgnoreCounters() && target.ShouldAffectStats())
		{
			// One variable is reused across the blocks. After each execute it is replaced by a new
			// command, so the next block fills a fresh object and the one already executed keeps
			// its values.
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			if (attacker != null)
			{
				intPropertyChangeCommand.Previous = stompTurnCounter;
				intPropertyChangeCommand.Current = stompTurnCounter + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetStompTurnCounter(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				intPropertyChangeCommand = new IntPropertyChangeCommand();
			}
			// At most one of these three identifier branches runs per call.
			if (target.identifier == "poisontower")
			{
				intPropertyChangeCommand.Previous = GetCountStompTower();
				intPropertyChangeCommand.Current = GetCountStompTower() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStompTower(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				intPropertyChangeCommand = new IntPropertyChangeCommand();
			}
			else if (target.identifier == "bomb")
			{
				intPropertyChangeCommand.Previous = GetCountStompBomb();
				intPropertyChangeCommand.Current = GetCountStompBomb() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStompBomb(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				intPropertyChangeCommand = new IntPropertyChangeCommand();
			}
			else if (target.identifier == "necromancerprincess")
			{
				intPropertyChangeCommand.Previous = GetCountStompBoss();
				intPropertyChangeCommand.Current = GetCountStompBoss() + 1;
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStompBoss(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
				intPropertyChangeCommand = new IntPropertyChangeCommand();
			}
			intPropertyChangeCommand.Previous = GetCountStompUnit();
			intPropertyChangeCommand.Current = GetCountStompUnit() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountStompUnit(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetCountMissedAttack()
	{
		return Read("MissedAttack");
	}

	private void SetCountMissedAttack(int val)
	{
		Register("MissedAttack", val);
	}

	private int GetCountMultiHit()
	{
		return Read("MultiHit");
	}

	private void SetCountMultiHit(int val)
	{
		Register("MultiHit", val);
	}

	/// <summary>
	/// Counts a miss when the attack did zero damage to a target whose CanTakeDamage(null) returns
	/// true.
	/// </summary>
	public void RegisterAttack(BaseUnit attacker, BaseUnit target, int damage, int totalDamageImpact)
	{
		if (IgnoreCounters())
		{
			return;
		}
		if (target.CanTakeDamage(null) && damage == 0)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCountMissedAttack();
			intPropertyChangeCommand.Current = GetCountMissedAttack() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountMissedAttack(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	/// <summary>
	/// Counts only for the "multiattack" attacker landing 3 or more hits in one call. For example,
	/// hitCount 2 records nothing.
	/// </summary>
	public void RegisterMultiHit(BaseUnit attacker, int hitCount)
	{
		if (IgnoreCounters())
		{
			return;
		}
		if (attacker.identifier == "multiattack" && hitCount >= 3)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCountMultiHit();
			intPropertyChangeCommand.Current = GetCountMultiHit() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountMultiHit(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	private int GetCountCaptureTotem()
	{
		return Read("CaptureTotem");
	}

	private void SetCountCaptureTotem(int val)
	{
		Register("CaptureTotem", val);
	}

	private int GetCountFirstVictory()
	{
		return Read("FirstVictory");
	}

	private void SetCountFirstVictory(int val)
	{
		Register("FirstVictory", val);
	}

	private int GetCountGetMysteryCardFromArtifact()
	{
		return Read("GetMysteryCardFromArtifact");
	}

	private void SetCountGetMysteryCardFromArtifact(int val)
	{
		Register("GetMysteryCardFromArtifact", val);
	}

	private int GetCountGetRandArtifactCardFromArtifact()
	{
		return Read("GetRandArtifactCardFromArtifact");
	}

	private void SetCountGetRandArtifactCardFromArtifact(int val)
	{
		Register("GetRandArtifactCardFromArtifact", val);
	}

	private int GetCountStumbleSavageTalentGame()
	{
		return Read("StumbleSavageTalentGame");
	}

	private void SetCountStumbleSavageTalentGame(int val)
	{
		Register("StumbleSavageTalentGame", val);
	}

	private int GetCountStumbleLeftTotemUnit()
	{
		return Read("StumbleLeftTotemUnit");
	}

	private void SetCountStumbleLeftTotemUnit(int val)
	{
		Register("StumbleLeftTotemUnit", val);
	}

	private int GetCountStumbleBestOfTribeUnit()
	{
		return Read("StumbleBestOfTribeUnit");
	}

	private void SetCountStumbleBestOfTribeUnit(int val)
	{
		Register("StumbleBestOfTribeUnit", val);
	}

	private int GetCountStumbleKillFewUnit()
	{
		return Read("StumbleKillFewUnit");
	}

	private void SetCountStumbleKillFewUnit(int val)
	{
		Register("StumbleKillFewUnit", val);
	}

	private int GetCountStumbleMountOneSheepTerritory()
	{
		return Read("StumbleMountOneSheepTerritory");
	}

	private void SetCountStumbleMountOneSheepTerritory(int val)
	{
		Register("StumbleMountOneSheepTerritory", val);
	}

	private int GetCountStumbleRandomArtifactCards()
	{
		return Read("StumbleRandomArtifactCards");
	}

	private void SetCountStumbleRandomArtifactCards(int val)
	{
		Register("StumbleRandomArtifactCards", val);
	}

	private int GetCountStumbleMysteryArtifactCards()
	{
		return Read("StumbleMysteryArtifactCards");
	}

	private void SetCountStumbleMysteryArtifactCards(int val)
	{
		Register("StumbleMysteryArtifactCards", val);
	}

	private int GetCountStumbleAmazingRunGame()
	{
		return Read("StumbleAmazingRunGame");
	}

	private void SetCountStumbleAmazingRunGame(int val)
	{
		Register("StumbleAmazingRunGame", val);
	}

	/// <summary>
	/// Sets achievement flags at the end of a game. Every command here has Current fixed at 1, so
	/// these keys are flags, not counts; Previous still records the old value. The ifs inside each
	/// case are independent, so one victory can set several flags.
	/// </summary>
	public void RegisterWinner(GameController.VictoryType victoryType, Team winnerTeam, Team loserTeam)
	{
		IntPropertyChangeCommand intPropertyChangeCommand;
		// The command is built through a second variable and then aliased. Each block below
		// repeats this, getting a new object instead of changing one already executed.
		IntPropertyChangeCommand intPropertyChangeCommand2 = new IntPropertyChangeCommand();
		intPropertyChangeCommand2.Current = 1;
		intPropertyChangeCommand = intPropertyChangeCommand2;
		// Only Elimination and Desecration record anything. Any other victory type logs an error
		// and sets no flags.
		switch (victoryType)
		{
		case GameController.VictoryType.Elimination:
			intPropertyChangeCommand.Previous = GetCountFirstVictory();
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountFirstVictory(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			if (TeamHelper.TeamFlags(winnerTeam) == TeamFlag.Blue)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleLeftTotemUnit();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleLeftTotemUnit(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			if (TeamHelper.TeamFlags(winnerTeam) == TeamFlag.Brown)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleBestOfTribeUnit();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleBestOfTribeUnit(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			if (TeamHelper.TeamFlags(loserTeam) == TeamFlag.Green)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleKillFewUnit();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleKillFewUnit(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			// This reads StatsController's "StompBomb" stat, not this class's table.
			if (StatsController.Instance.GetStat("StompBomb") == 0)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleMysteryArtifactCards();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleMysteryArtifactCards(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			break;
		case GameController.VictoryType.Desecration:
			intPropertyChangeCommand.Previous = GetCountCaptureTotem();
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountCaptureTotem(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			if (TeamHelper.TeamFlags(winnerTeam) == TeamFlag.Green)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleSavageTalentGame();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleSavageTalentGame(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			if (TeamHelper.TeamFlags(loserTeam) == TeamFlag.Blue)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountGetRandArtifactCardFromArtifact();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountGetRandArtifactCardFromArtifact(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			if (TeamHelper.TeamFlags(loserTeam) == TeamFlag.Brown)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleAmazingRunGame();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleAmazingRunGame(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			// Only desecration victories check whether the winning team's victory units kept all their
			// health.
			if (VictoryUnit.IsTeamHaveAllHealthInAllMaps(winnerTeam))
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleMountOneSheepTerritory();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleMountOneSheepTerritory(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			if (StatsController.Instance.GetStat("StompBomb") == 0)
			{
				intPropertyChangeCommand2 = new IntPropertyChangeCommand();
				intPropertyChangeCommand2.Current = 1;
				intPropertyChangeCommand = intPropertyChangeCommand2;
				intPropertyChangeCommand.Previous = GetCountStumbleRandomArtifactCards();
				intPropertyChangeCommand.Setter(delegate(int val)
				{
					SetCountStumbleRandomArtifactCards(val);
				});
				GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
			}
			break;
		// The log text names a type other than GameController.VictoryType, which is the value
		// actually switched on.
		default:
			DebugUtils.LogError("Unhandled WinConditionType");
			break;
		}
	}

	private int GetCountFirstMystery()
	{
		return Read("FirstMystery");
	}

	private void SetCountFirstMystery(int val)
	{
		Register("FirstMystery", val);
	}

	private int GetCountMiniArtifaces()
	{
		return Read("MiniArtifaces");
	}

	private void SetCountMiniArtifaces(int val)
	{
		Register("MiniArtifaces", val);
	}

	private int GetCountHeavyArtifaces()
	{
		return Read("HeavyArtifaces");
	}

	private void SetCountHeavyArtifaces(int val)
	{
		Register("HeavyArtifaces", val);
	}

	/// <summary>
	/// Matches the card's uid against three fixed values. Since they differ, a card advances at
	/// most one count per call.
	/// </summary>
	public void RegisterArtifaceCard(Card artifactCard)
	{
		if (IgnoreCounters())
		{
			return;
		}
		if (artifactCard.uid == 1003)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCountFirstMystery();
			intPropertyChangeCommand.Current = GetCountFirstMystery() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountFirstMystery(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		if (artifactCard.uid == 1004)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCountMiniArtifaces();
			intPropertyChangeCommand.Current = GetCountMiniArtifaces() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountMiniArtifaces(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
		if (artifactCard.uid == 1002)
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = GetCountHeavyArtifaces();
			intPropertyChangeCommand.Current = GetCountHeavyArtifaces() + 1;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetCountHeavyArtifaces(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	/// <summary>
	/// The challenge properties write through Register directly, with no command and no
	/// IgnoreCounters check. Assigning 0 or less removes the key.
	/// </summary>
	public int succesEasyChallenges
	{
		get
		{
			return Read("EasyChallenge");
		}
		set
		{
			Register("EasyChallenge", value);
		}
	}

	public int succesMediumChallenges
	{
		get
		{
			return Read("MediumChallenge");
		}
		set
		{
			Register("MediumChallenge", value);
		}
	}

	public int succesHardChallenges
	{
		get
		{
			return Read("HardChallenge");
		}
		set
		{
			Register("HardChallenge", value);
		}
	}

	public int succesAllChallenges
	{
		get
		{
			return Read("AllChallenge");
		}
		set
		{
			Register("AllChallenge", value);
		}
	}

	public int succesTutorials
	{
		get
		{
			return Read("Tutorials");
		}
		set
		{
			Register("Tutorials", value);
		}
	}

	/// <summary>
	/// Sets the flag once the running total reaches 5. For example, a total of 3 plus 2 more gives
	/// 5 and sets the flag; going back to 4 removes it.
	/// </summary>
	private void SetSuccesPlayOver100Games(int val)
	{
		succesPlayOver100Games = val;
		if (val >= 5)
		{
			registeredEvents["PlayOver100Games"] = 1;
		}
		else
		{
			registeredEvents.Remove("PlayOver100Games");
		}
	}

	/// <summary>
	/// Adds gamesWon rather than 1, so a single call can cross the threshold of 5 in
	/// SetSuccesPlayOver100Games. Nothing is recorded unless the target's identifier is
	/// "abilityonce".
	/// </summary>
	public void RegisterDefeatOfBrownCounselor(BaseUnit target, int gamesWon)
	{
		if (IgnoreCounters())
		{
			return;
		}
		if (target.identifier == "abilityonce")
		{
			IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
			intPropertyChangeCommand.Previous = succesPlayOver100Games;
			intPropertyChangeCommand.Current = succesPlayOver100Games + gamesWon;
			intPropertyChangeCommand.Setter(delegate(int val)
			{
				SetSuccesPlayOver100Games(val);
			});
			GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
		}
	}

	/// <summary>
	/// Adds the tiles a character walked to the "StepsWalked" count, undoably like the other
	/// counters.
	/// </summary>
	public void OnMove(BaseUnit unit, int steps)
	{
		// Zero or negative step counts are ignored, so the total never decreases through this
		// method.
		if (IgnoreCounters() || steps <= 0 || !unit.ShouldAffectStats())
		{
			return;
		}
		IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
		intPropertyChangeCommand.Previous = Read("StepsWalked");
		intPropertyChangeCommand.Current = Read("StepsWalked") + steps;
		intPropertyChangeCommand.Setter(delegate(int val)
		{
			Register("StepsWalked", val);
		});
		GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
	}

	/// <summary>
	/// Adds the health a unit healed to the "HealthHealed" count, undoably like the other counters.
	/// </summary>
	public void RegisterHealing(BaseUnit healer, BaseUnit target, int oldHp, int newHp)
	{
		// Only real gains count: healing from oldHp 5 to newHp 9 adds 4, while equal or lower
		// values add nothing.
		if (IgnoreCounters() || newHp <= oldHp || !target.ShouldAffectStats())
		{
			return;
		}
		IntPropertyChangeCommand intPropertyChangeCommand = new IntPropertyChangeCommand();
		intPropertyChangeCommand.Previous = Read("HealthHealed");
		intPropertyChangeCommand.Current = Read("HealthHealed") + newHp - oldHp;
		intPropertyChangeCommand.Setter(delegate(int val)
		{
			Register("HealthHealed", val);
		});
		GameController.Instance.ExecuteCommand(intPropertyChangeCommand);
	}
}
