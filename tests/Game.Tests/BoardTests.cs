using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests : PlayerTest
{
	static int s_mapId = 900;

	static GridManager Board(string items)
	{
		int id = ++s_mapId;
		var map = ("{\"idMapInfo\":" + id + ",\"gridConfig\":{\"width\":6,\"high\":6,\"hex\":true,\"items\":[" + items + "]}}").hashtableFromJson().toObject<MapConfig>();
		GameMapCacheManager.Instance.Add(map);
		PlayerLoop.CreateSceneObject("GameController", typeof(GameController), typeof(StatsController), typeof(AchievementsController)).SetActive(true);
		var go = PlayerLoop.CreateSceneObject("GridManager", typeof(GridManager));
		var grid = go.GetComponent<GridManager>();
		grid.Hex = Resources.Load<GameObject>("Prefabs/TileBehaviour");
		var hex = grid.Hex.GetComponent<TileBehaviour>();
		foreach (var atlas in new[] { hex.defaultAtlas, hex.moveAtlas, hex.selectAtlas, hex.attackAtlas })
			atlas.spriteMaterial = new Material((Shader)null);
		grid.defaultMapId = id;
		go.SetActive(true);
		PlayerLoop.RunFrame();
		return grid;
	}

	static string Unit(int q, int r, int team, int hp)
	{
		return "{\"pattern\":\"Units/Character\",\"team\":" + team + ",\"mirroring\":0,\"size\":[{\"q\":" + q + ",\"r\":" + r + "}],\"unit\":{\"HP\":" + hp + "}}";
	}

	static int Bfs(Tile a, Tile b, bool walk)
	{
		var dist = new Dictionary<Tile, int> { [a] = 0 };
		var q = new Queue<Tile>(); q.Enqueue(a);
		while (q.Count > 0) { var t = q.Dequeue(); if (t == b) return dist[t]; foreach (var n in t.AllNeighbours) if (!dist.ContainsKey(n) && (!walk || n.IsWalkable)) { dist[n] = dist[t] + 1; q.Enqueue(n); } }
		return int.MaxValue;
	}

	[Fact]
	public void Explore3()
	{
		var gm = Board("");
		foreach (bool shift in new[] { false, true })
		{
			var g = new HexGrid();
			g.LoadFromString("{\"Width\":6,\"Height\":6,\"shiftFirstRow\":" + (shift ? "true" : "false") + "}");
			int bad = 0;
			foreach (var a in g.GetTiles()) foreach (var b in g.GetTiles()) if (a.GetDistance(b) != Bfs(a, b, false)) bad++;
			System.Console.WriteLine("SHIFT " + shift + " BADDIST " + bad);
			var rnd = new System.Random(1);
			int badp = 0;
			for (int k = 0; k < 30; k++)
			{
				foreach (var t in g.GetTiles()) t.IsWalkable = t.IsActive() && rnd.Next(4) != 0;
				foreach (var a in g.GetTiles()) foreach (var b in g.GetTiles()) if (a.IsWalkable && b.IsWalkable)
				{
					int e = PathFinder.GetDistanceEstimate(a, b); int f = Bfs(a, b, true);
					if (e != f) { if (badp++ < 3) System.Console.WriteLine("PATH " + a + b + " astar=" + e + " bfs=" + f); }
				}
			}
			System.Console.WriteLine("SHIFT " + shift + " BADPATH " + badp);
		}
	}

	[Fact]
	public void Explore2()
	{
		var gm = Board("");
		int bad = 0;
		var tiles = gm.Grid.GetTiles().FindAll(t => t.IsActive());
		System.Console.WriteLine("ACTIVE " + tiles.Count + " ALL " + gm.Grid.GetTiles().Count);
		foreach (var a in tiles) foreach (var b in tiles)
		{
			int d = a.GetDistance(b);
			int p = PathFinder.GetDistanceEstimate(a, b);
			if (d != p) { if (bad++ < 10) System.Console.WriteLine("MISMATCH " + a + " " + b + " d=" + d + " path=" + p + " h=" + PathFinder.HeuristicFor(a, b)); }
		}
		System.Console.WriteLine("BAD " + bad);
		var t = gm.Grid.GetTileByGridPosition(2, 2);
		foreach (var n in t.AllNeighbours) System.Console.WriteLine("N22 " + n + " " + t.GetDistance(n));
		t = gm.Grid.GetTileByGridPosition(2, 3);
		foreach (var n in t.AllNeighbours) System.Console.WriteLine("N23 " + n + " " + t.GetDistance(n));
	}

	[Fact]
	public void Explore()
	{
		var gm = Board(Unit(1, 1, 0, 30) + "," + Unit(4, 3, 1, 20));
		var tiles = gm.Grid.GetTiles();
		Assert.NotEmpty(tiles);
		var a = (BaseCharacter)gm.Grid.GetTileByGridPosition(1, 1).GetUnit();
		Assert.NotNull(a);
		Assert.Equal(30, a.CurrentHealth);
		System.Console.WriteLine("STATE " + a.CurrentState);
		var dest = gm.Grid.GetTileByGridPosition(3, 3);
		bool done = false;
		System.Console.WriteLine("FROM " + a.GetTile().GetPosition() + " TO " + dest.GetPosition() + " at " + a.transform.position);
		a.MoveToTile(dest, false, () => done = true);
		for (int i = 0; i < 200 && !done; i++) { PlayerLoop.RunFrame(); if (i % 3 == 0) System.Console.WriteLine("POS " + a.transform.position + " " + a.CurrentState); }
		System.Console.WriteLine("DONE " + done + " " + a.GetTile() + " " + a.CurrentState + " " + Time.time);
		var b = gm.Grid.GetTileByGridPosition(4, 3).GetUnit();
		var targets = new EffectTargets { source = a.GetTile(), target = b.GetTile() };
		targets.Add(new EffectTarget { tile = b.GetTile(), unit = b, obj = new ApplicationValue { BaseValue = 8, MinValue = 8, MaxValue = 8 } });
		done = false;
		a.AttackTo(targets, AttackType.Physical, () => done = true);
		for (int i = 0; i < 200 && !done; i++) PlayerLoop.RunFrame();
		System.Console.WriteLine("ATTACK " + done + " " + b.CurrentHealth + " " + a.CurrentState + " " + Time.time);
	}
}
