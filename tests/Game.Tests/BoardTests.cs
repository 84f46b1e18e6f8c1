/*
 * Builds hot-seat matches on a small hex map and checks the board they produce. BoardTest turns
 * units and blocked hexes into the map JSON that NewHotSeatGame reads, finds tiles and units by
 * grid position, and runs frames until a condition holds. BoardTests uses these for layout, hex
 * distance, pathfinding, walking, attacks, knock-backs and undo, waiting on each action's callback
 * before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tests on the board of a hot-seat match started from the host's menu, played on a map of the JSON given.</summary>
public abstract class BoardTest : ServerTest
{
	/// <summary>The board of a new hot-seat match played on a 6x6 grid of the units and blocked hexes given.</summary>
	protected GridManager Board(string items, string blocked = "")
	{
		// The map is always 6 by 6 hexes; items and blocked are pasted into JSON arrays as given,
		// so each must already be comma-separated.
		NewHotSeatGame("{\"width\":6,\"high\":6,\"hex\":true,\"items\":[" + items + "],\"blocked\":[" + blocked + "]}");
		return GridManager.Instance;
	}

	protected static string Unit(int q, int r, Team team, int hp, string more = "")
	{
		// Each unit takes the one hex given in size, its team as the enum's integer, and more
		// pasted verbatim after the HP value inside the unit object.
		return "{\"pattern\":\"Units/Character\",\"team\":" + (int)team + ",\"mirroring\":0,\"size\":[{\"q\":" + q + ",\"r\":" + r + "}],\"unit\":{\"HP\":" + hp + more + "}}";
	}

	protected static Tile At(int q, int r) { return GridManager.Instance.Grid.GetTileByGridPosition(q, r); }

	protected static BaseCharacter UnitAt(int q, int r) { return (BaseCharacter)At(q, r).GetUnit(); }

	protected static void RunUntilDone(Func<bool> done)
	{
		// Up to 300 frames, then done is asked once more so a condition that never holds fails the
		// assert instead of hanging.
		for (int i = 0; i < 300 && !done(); i++)
			PlayerLoop.RunFrame();
		Assert.True(done());
	}
}

public class BoardTests : BoardTest
{
	static string Hex(int q, int r) { return "{\"q\":" + q + ",\"r\":" + r + "}"; }

	/// <summary>What an ability effect hands a unit's action: each target unit with its value (the damage, or the tile it is pushed to).</summary>
	static EffectTargets Targets(Tile source, BaseUnit target, object value)
	{
		var targets = new EffectTargets { source = source, target = target.GetTile() };
		targets.Add(new EffectTarget { tile = target.GetTile(), unit = target, obj = value });
		return targets;
	}

	/// <summary>
	/// Min, max and base are equal so the damage is fixed and tests can assert exact health, such
	/// as 20 - 8 = 12.
	/// </summary>
	static ApplicationValue Damage(int value) { return new ApplicationValue { BaseValue = value, MinValue = value, MaxValue = value }; }

	[Fact]
	public void TheMapsGridAndUnitsAreBuiltFromItsJson()
	{
		var board = Board(Unit(1, 1, Team.TEAM_1, 30) + "," + Unit(4, 3, Team.TEAM_2, 20), Hex(2, 2));

		var tiles = board.Grid.GetTiles();
		// Six rows of 6 and 5 hexes (the shifted rows hold one less), less the blocked one; a ring of border tiles round them.
		Assert.Equal(3 * 6 + 3 * 5 - 1, tiles.FindAll(t => t.IsActive()).Count);
		Assert.False(At(2, 2).IsActive());
		Assert.False(At(2, 2).IsWalkable);
		// (-1,0) lies in the border ring, which exists as tiles but is inactive.
		Assert.False(At(-1, 0).IsActive());
		// Asking for a tile's behaviour leads back to the same tile.
		Assert.Same(At(3, 0), board.GetTileBehaviourfromList(At(3, 0)).tile);

		var own = UnitAt(1, 1);
		var enemy = UnitAt(4, 3);
		Assert.Equal(Team.TEAM_1, own.team);
		Assert.Equal(30, own.CurrentHealth);
		Assert.Equal(Team.TEAM_2, enemy.team);
		Assert.Equal(20, enemy.MaxHealth);
		Assert.Equal(At(4, 3).GetPosition(), enemy.transform.position);
		Assert.False(At(4, 3).IsWalkable);
		Assert.IsType<IdleState>(own.CurrentState);
		Assert.Equal(2, BaseUnit.GetAllUnits().Count);
	}

	[Fact]
	public void HexDistanceAndNeighboursFollowHowTheRowsAreLaidOut()
	{
		var board = Board("");
		// A second grid with a shifted first row and the board's tile size, so each check below
		// runs on both layouts.
		var shifted = new HexGrid();
		shifted.SetGridTileSize(board.Grid.GetGridTileSize());
		shifted.LoadFromString("{\"Width\":6,\"Height\":6,\"shiftFirstRow\":true}");

		foreach (var grid in new[] { board.Grid, shifted })
		{
			// (2,2) and (2,3) sit in rows of opposite parity, so both neighbour patterns are
			// tested.
			foreach (var point in new[] { new Point(2, 2), new Point(2, 3) })
			{
				var tile = grid.GetTileByGridPosition(point);
				Assert.Equal(6, new List<Tile>(tile.AllNeighbours).Count);
				foreach (var n in tile.AllNeighbours)
				{
					Assert.Equal(1, tile.GetDistance(n));
					// Neighbours' centres are one tile size apart, compared to 2 decimal places.
					Assert.Equal(grid.TileSize, Vector3.Distance(tile.GetPosition(), n.GetPosition()), 2);
				}
			}
			// These two hold in both layouts; only the diagonals further down depend on the shift.
			Assert.Equal(2, grid.GetTileByGridPosition(2, 2).GetDistance(grid.GetTileByGridPosition(2, 4)));
			Assert.Equal(4, grid.GetTileByGridPosition(0, 0).GetDistance(grid.GetTileByGridPosition(4, 0)));
		}
		// The range a unit's abilities are highlighted in: every hex within so many steps, itself included.
		var around = GridHelper.GetTilesAround(At(2, 2), 2);
		Assert.Equal(1 + 6 + 12, around.Count);
		Assert.All(around, t => Assert.InRange(At(2, 2).GetDistance(t), 0, 2));
		// A radius of 0 gives no tiles at all, not the centre alone.
		Assert.Empty(GridHelper.GetTilesAround(At(2, 2), 0));
		// Which rows are shifted decides the diagonal: (1,1) lies beside (0,0) only when the first row is shifted.
		Assert.Equal(2, board.Grid.GetTileByGridPosition(0, 0).GetDistance(board.Grid.GetTileByGridPosition(1, 1)));
		Assert.Equal(1, shifted.GetTileByGridPosition(0, 0).GetDistance(shifted.GetTileByGridPosition(1, 1)));
		// From (0,0), (2,3) is 4 steps in the board's layout but 3 when the first row is shifted.
		Assert.Equal(4, board.Grid.GetTileByGridPosition(0, 0).GetDistance(board.Grid.GetTileByGridPosition(2, 3)));
		Assert.Equal(3, shifted.GetTileByGridPosition(0, 0).GetDistance(shifted.GetTileByGridPosition(2, 3)));
	}

	[Fact]
	public void APathGoesAroundTheUnitsInTheWayAndCountsItsSteps()
	{
		// A wall of units across column 2, open only at the top row.
		Board(Unit(2, 1, Team.TEAM_2, 10) + "," + Unit(2, 2, Team.TEAM_2, 10) + "," + Unit(2, 3, Team.TEAM_2, 10) + "," + Unit(2, 4, Team.TEAM_2, 10));
		var from = At(1, 2);
		var to = At(3, 2);

		var path = PathFinder.FindPath2(from, to).ToList();

		// Across the wall the hex distance is 2, yet the detour takes 5 steps, and
		// GetDistanceEstimate reports the path length, not the hex distance.
		Assert.Equal(2, from.GetDistance(to));
		// The path lists the start tile too, so its steps are Count - 1.
		Assert.Equal(5, path.Count - 1);
		Assert.Equal(5, PathFinder.GetDistanceEstimate(from, to));
		Assert.DoesNotContain(path, t => !t.IsWalkable);
		for (int i = 1; i < path.Count; i++)
			Assert.True(path[i - 1].IsNeighbour(path[i]));
	}

	[Fact]
	public void AUnitBesideTheWayLeavesThePathAsShortAsTheHexDistance()
	{
		Board(Unit(1, 1, Team.TEAM_2, 10));

		Assert.Equal(4, At(1, 0).GetDistance(At(2, 4)));
		// With nothing in the way the estimate equals the hex distance of 4.
		Assert.Equal(4, PathFinder.GetDistanceEstimate(At(1, 0), At(2, 4)));
	}

	[Fact]
	public void APathEndsOnAnOccupiedTileOnlyWhenAskedAndNotAtAllWhenWalledIn()
	{
		// (1,1) faces an occupied (3,1), and (4,4) is occupied and ringed by units on all six
		// sides.
		Board(Unit(1, 1, Team.TEAM_1, 10) + "," + Unit(3, 1, Team.TEAM_2, 10)
			+ "," + Unit(4, 4, Team.TEAM_2, 10) + "," + Unit(3, 4, Team.TEAM_2, 10) + "," + Unit(5, 4, Team.TEAM_2, 10)
			+ "," + Unit(4, 3, Team.TEAM_2, 10) + "," + Unit(3, 3, Team.TEAM_2, 10) + "," + Unit(4, 5, Team.TEAM_2, 10) + "," + Unit(3, 5, Team.TEAM_2, 10));

		// A tile holding a unit is unreachable, int.MaxValue, unless the third argument allows
		// ending on it; then the estimate is 2.
		Assert.Equal(int.MaxValue, PathFinder.GetDistanceEstimate(At(1, 1), At(3, 1)));
		Assert.Equal(2, PathFinder.GetDistanceEstimate(At(1, 1), At(3, 1), true));
		Assert.False(At(3, 1).IsWalkable);
		Assert.Null(PathFinder.FindPath2(At(0, 0), At(4, 4)));
		// Walled in, even allowing an occupied end gives int.MaxValue.
		Assert.Equal(int.MaxValue, PathFinder.GetDistanceEstimate(At(0, 0), At(4, 4), true));
	}

	[Fact]
	public void AUnitWalksItsPathToTheTileAndGoesBackToIdle()
	{
		Board(Unit(0, 2, Team.TEAM_1, 10) + "," + Unit(1, 2, Team.TEAM_2, 10));
		var walker = UnitAt(0, 2);
		var start = walker.transform.position;
		int arrived = 0;
		var moved = new List<BaseCharacter>();
		// Each character the event reports is collected, to check the move is announced once and
		// for the walker.
		EventManager.AddObserver<BaseCharacter>(EventId.OnUsersMoved, moved.Add);

		float started = Time.time;
		walker.MoveToTile(At(2, 2), false, () => arrived++);
		// Twenty frames leave the walker mid-route: out of its start but not yet at (2,2).
		PlayerLoop.RunFrames(20);

		Assert.IsType<WalkState>(walker.CurrentState);
		Assert.NotEqual(start, walker.transform.position);
		Assert.NotEqual(At(2, 2).GetPosition(), walker.transform.position);
		Assert.Equal(0, arrived);

		RunUntilDone(() => arrived > 0);
		// Extra frames show the arrival callback does not fire a second time.
		PlayerLoop.RunFrames(5);
		Assert.Equal(1, arrived);
		Assert.Same(At(2, 2), walker.GetTile());
		Assert.Equal(At(2, 2).GetPosition(), walker.transform.position);
		Assert.True(At(0, 2).IsWalkable);
		Assert.Null(At(0, 2).GetUnit());
		Assert.IsType<IdleState>(walker.CurrentState);
		Assert.Equal(new List<BaseCharacter> { walker }, moved);
		// Round the unit at (1,2): three steps at the unit's speed of two tiles a second.
		Assert.InRange(Time.time - started, 1.5f, 1.8f);
	}

	[Fact]
	public void AnAttackLowersTheTargetsHealthAndAKillingBlowKnocksItOut()
	{
		Board(Unit(1, 2, Team.TEAM_1, 30) + "," + Unit(2, 2, Team.TEAM_2, 20) + "," + Unit(5, 5, Team.TEAM_2, 20));
		var attacker = UnitAt(1, 2);
		var target = UnitAt(2, 2);
		var dying = new List<BaseUnit>();
		EventController.AddEvent<BaseUnit>(EventNames.OnUnitDying, dying.Add);
		int done = 0;

		attacker.AttackTo(Targets(attacker.GetTile(), target, Damage(8)), AttackType.Physical, () => done++);
		RunUntilDone(() => done > 0);

		Assert.Equal(12, target.CurrentHealth);
		Assert.True(target.IsAlive);
		Assert.IsType<IdleState>(attacker.CurrentState);

		// The second blow of 15 exceeds the 12 left; health stops at 0 rather than going negative.
		attacker.AttackTo(Targets(attacker.GetTile(), target, Damage(15)), AttackType.Physical, () => done++);
		RunUntilDone(() => done > 1);
		// One more frame for the target to pass into DieState.
		PlayerLoop.RunFrame();

		Assert.Equal(0, target.CurrentHealth);
		Assert.True(target.IsDead);
		Assert.IsType<DieState>(target.CurrentState);
		Assert.Equal(new List<BaseUnit> { target }, dying);
		// Knocked out, it still lies on its tile, which can now be walked onto.
		Assert.Same(At(2, 2), target.GetTile());
		Assert.True(At(2, 2).IsWalkable);
		Assert.True(At(2, 2).IsDirty);
	}

	[Fact]
	public void ACharacterSteppingOnAKnockedOutUnitFinishesItOffAndTheDeathIsCounted()
	{
		// HP 5 against 9 damage knocks the target out; the attacker then walks onto its tile.
		Board(Unit(1, 2, Team.TEAM_1, 30) + "," + Unit(2, 2, Team.TEAM_2, 5) + "," + Unit(5, 5, Team.TEAM_2, 20));
		var attacker = UnitAt(1, 2);
		var target = UnitAt(2, 2);
		int done = 0;
		attacker.AttackTo(Targets(attacker.GetTile(), target, Damage(9)), AttackType.Physical, () => done++);
		RunUntilDone(() => done > 0);

		attacker.MoveToTile(At(2, 2), false, () => done++);
		RunUntilDone(() => done > 1);

		// Stepping on it removes the unit for good: it is marked removed, counted in unitsDied,
		// its object deactivated, and the tile passes to the attacker.
		Assert.True(target.IsMarkedAsRemoved);
		Assert.Equal(1, StatsController.Instance.GetStat("unitsDied"));
		Assert.False(target.gameObject.activeSelf);
		Assert.Same(attacker, At(2, 2).GetUnit());
		Assert.False(At(2, 2).IsWalkable);
	}

	[Fact]
	public void AKnockBackPushesTheTargetToItsTileButNotAnUnmovableOne()
	{
		// (2,4) is made unknockbackable through an extra field of its unit JSON.
		Board(Unit(1, 2, Team.TEAM_1, 30) + "," + Unit(2, 2, Team.TEAM_2, 20) + "," + Unit(2, 4, Team.TEAM_2, 20, ",\"isKnockbackable\":false"));
		var pushed = UnitAt(2, 2);
		var rooted = UnitAt(2, 4);
		var heard = new List<Tile>();
		EventBus.Local.Subscribe<BaseUnit, Tile, Tile>("unitOnKnockback", (unit, from, to) => heard.Add(to));
		int done = 0;

		pushed.DoKnockBack(Targets(At(1, 2), pushed, At(3, 2)), () => done++);
		rooted.DoKnockBack(Targets(At(1, 2), rooted, At(3, 4)), () => done++);
		// Both pushes start together and the test waits for both callbacks.
		RunUntilDone(() => done == 2);

		Assert.Same(At(3, 2), pushed.GetTile());
		Assert.Equal(At(3, 2).GetPosition(), pushed.transform.position);
		Assert.True(At(2, 2).IsWalkable);
		// Only the push that moved a unit raises unitOnKnockback.
		Assert.Equal(new List<Tile> { At(3, 2) }, heard);
		Assert.Same(At(2, 4), rooted.GetTile());
		Assert.IsType<IdleState>(pushed.CurrentState);
	}

	[Fact]
	public void UndoingTheActionTakesTheDamageBackAndTheKnockedOutUnitRises()
	{
		Board(Unit(1, 2, Team.TEAM_1, 30) + "," + Unit(2, 2, Team.TEAM_2, 20) + "," + Unit(5, 5, Team.TEAM_2, 20));
		var attacker = UnitAt(1, 2);
		var target = UnitAt(2, 2);
		var risen = new List<BaseUnit>();
		EventBus.Global.Subscribe<BaseUnit>("unitOnRisen", risen.Add);
		int done = 0;
		// 25 damage on 20 health knocks the target out.
		attacker.AttackTo(Targets(attacker.GetTile(), target, Damage(25)), AttackType.Physical, () => done++);
		RunUntilDone(() => done > 0);
		PlayerLoop.RunFrame();
		Assert.True(target.IsDead);

		// The game's undo restores the full 20, raises unitOnRisen once, returns the unit to idle
		// and makes its tile unwalkable again.
		GameController.Instance.UndoLastAction();
		PlayerLoop.RunFrames(2);

		Assert.Equal(20, target.CurrentHealth);
		Assert.True(target.IsAlive);
		Assert.Equal(new List<BaseUnit> { target }, risen);
		Assert.IsType<IdleState>(target.CurrentState);
		Assert.False(At(2, 2).IsWalkable);
	}
}
