using System;
using Behave.Runtime;

/// <summary>
/// The enemy's behaviour tree, built over the agent's own Tick...Action handlers. One tick makes
/// one move: a target and an attacker are defined (or kept while both live), then the attacker
/// attacks when the target is in range and approaches it otherwise, and the pair is reset for the
/// next move.
/// </summary>
public static class BLEnemyBehaveLibrary
{
	public enum ActionType
	{
		IsTargetDefined,
		DefineTarget,
		IsAttackerDefined,
		TargetInAttackRange,
		TargetNotInRange,
		IsTargetAlive,
		TargetIsDead,
		IsTargetAttackable,
		ResetTargetAttacker,
		AttackTarget,
		ApproachTarget,
	}

	/// <summary>
	/// Tree 0 is the enemy tree; the agent's handlers are found by name, Tick + action + Action,
	/// and an action without a handler is ticked through the agent's Tick.
	/// </summary>
	public static Tree InstantiateTree(int treeId, IAgent agent)
	{
		Func<Tree, BehaveResult> root = Sequence(
			Selector(Action(agent, ActionType.IsTargetDefined), Action(agent, ActionType.DefineTarget)),
			Action(agent, ActionType.IsAttackerDefined),
			Selector(
				Sequence(Action(agent, ActionType.TargetInAttackRange), Action(agent, ActionType.AttackTarget)),
				Sequence(Action(agent, ActionType.TargetNotInRange), Action(agent, ActionType.ApproachTarget))),
			Action(agent, ActionType.ResetTargetAttacker));
		return new Tree(agent, root);
	}

	static Func<Tree, BehaveResult> Action(IAgent agent, ActionType action)
	{
		var method = agent.GetType().GetMethod("Tick" + action + "Action", new Type[] { typeof(Tree) });
		return tree =>
		{
			tree.ActiveID = (int)action;
			return method != null ? (BehaveResult)method.Invoke(agent, new object[] { tree }) : agent.Tick(tree);
		};
	}

	/// <summary>
	/// Ticks the children in order until one does not succeed, and answers what that one answered.
	/// </summary>
	static Func<Tree, BehaveResult> Sequence(params Func<Tree, BehaveResult>[] children)
	{
		return tree =>
		{
			foreach (var child in children)
			{
				BehaveResult result = child(tree);
				if (result != BehaveResult.Success)
				{
					return result;
				}
			}
			return BehaveResult.Success;
		};
	}

	/// <summary>
	/// Ticks the children in order until one does not fail, and answers what that one answered.
	/// </summary>
	static Func<Tree, BehaveResult> Selector(params Func<Tree, BehaveResult>[] children)
	{
		return tree =>
		{
			foreach (var child in children)
			{
				BehaveResult result = child(tree);
				if (result != BehaveResult.Failure)
				{
					return result;
				}
			}
			return BehaveResult.Failure;
		};
	}
}
