/*
 * Holds the data of one game map: the environment and map-info ids, lastUID, the action list, the
 * hex grid, the ready and seed values, and each team's maximum health. FromJson sets only the
 * fields whose keys are present and leaves the others unchanged, while ToJsonObject writes every
 * field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Map : JsonInterface
{
	public int idMapEnvironment;
	public int idMapInfo;
	public int lastUID;
	
	public List<GameActionData> actions;
	public HexGridData	grid;
	
	public int ready;
	public int seed;

	/// <summary>
	/// Summed maximum health of each team's victory units, against which VictoryUnit measures the
	/// health they have left.
	/// </summary>
	public int Team1MaxHealth;
	public int Team2MaxHealth;

	public Map()
	{
	}
	
	public Map(Hashtable source) : base(source)
	{
	}
	
	/// <summary>
	/// The clone gets a new action list whose items come from cloneAction, and its grid comes from
	/// CloneWithoutUnitControllers. If actions or grid is null, it stays null in the clone.
	/// </summary>
	public Map Clone()
	{
		Map clone = new Map();

		clone.idMapEnvironment = idMapEnvironment;
		clone.idMapInfo = idMapInfo;
		clone.lastUID = lastUID;

		if (actions != null)
		{
			clone.actions = new List<GameActionData>(actions.Count);
			foreach (var item in actions)
			{
				clone.actions.Add(item.cloneAction());
			}
		}

		if (grid != null)
		{
			clone.grid = grid.CloneWithoutUnitControllers();
		}

		clone.ready = ready;
		clone.seed = seed;
		clone.Team1MaxHealth = Team1MaxHealth;
		clone.Team2MaxHealth = Team2MaxHealth;
		return clone;
	}

	public override void FromJson(Hashtable jsonObject)
	{
		if (jsonObject.Contains("idMapEnvironment"))
		{
			// Numbers are unboxed straight to int, so each must be stored as a boxed int. A value
			// of any other boxed type throws InvalidCastException.
			idMapEnvironment = (int)jsonObject["idMapEnvironment"];
		}

		if (jsonObject.Contains("idMapInfo"))
		{
			idMapInfo = (int)jsonObject["idMapInfo"];
		}

		if (jsonObject.Contains("lastUID"))
		{
			lastUID = (int)jsonObject["lastUID"];
		}

		if (jsonObject.Contains("actions"))
		{
			actions = ((ArrayList)jsonObject["actions"]).toList<GameActionData>();
		}

		if (jsonObject.Contains("grid"))
		{
			grid = ((Hashtable)jsonObject["grid"]).toObject<HexGridData>();
		}

		if (jsonObject.Contains("ready"))
		{
			ready = (int)jsonObject["ready"];
		}

		if (jsonObject.Contains("seed"))
		{
			seed = (int)jsonObject["seed"];
		}

		if (jsonObject.Contains("Team1MaxHealth"))
		{
			Team1MaxHealth = (int)jsonObject["Team1MaxHealth"];
		}

		if (jsonObject.Contains("Team2MaxHealth"))
		{
			Team2MaxHealth = (int)jsonObject["Team2MaxHealth"];
		}
	}

	public override void ToJsonObject(Hashtable jsonObject)
	{
		jsonObject["idMapEnvironment"] = idMapEnvironment;
		jsonObject["idMapInfo"] = idMapInfo;
		jsonObject["lastUID"] = lastUID;

		// The actions list and grid are stored as the objects themselves, null included.
		jsonObject["actions"] = actions;
		jsonObject["grid"] = grid;
		jsonObject["ready"] = ready;
		jsonObject["seed"] = seed;
		jsonObject["Team1MaxHealth"] = Team1MaxHealth;
		jsonObject["Team2MaxHealth"] = Team2MaxHealth;
	}
}
