using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager
{
	private BaseUnit parent;
	private List<Effect> effects = new List<Effect>();

	public EffectManager(BaseUnit parent)
	{
		this.parent = parent;
	}

	public void Add(EffectData effectData)
	{
		// Dead effects are purged before each add.
		effects.RemoveAll(Effect.Predicate);
		// During replay skip, once the match is over or while loading, only immortal effects are accepted.
		if (GameController.Instance.SkipReplay || GameController.Instance.IsGameOver() 
			|| parent.IsLoading || GridManager.Instance.Grid.IsLoading)
		{
			if (!effectData.immortal)
				return;
		}
		if(GameController.Instance.IsGameOver() && effectData.immortal)
		{
			// This changes the caller's data object, not a copy.
			effectData.delay = 0;
		}
		Effect effect = new Effect(effectData, parent);
		if (effect.isLoaded)
			effects.Add(effect);
	}

	/// <summary>
	/// Removes only the first effect with this name.
	/// </summary>
	public void Remove(string name)
	{
		Effect effektos = effects.Find(x => x.Name == name);
		if (effektos != null)
		{
			effektos.Unload ();
			effects.Remove (effektos);
		}
	}

	/// <summary>
	/// Adds the effect only when no live effect of that name is playing, so an event repeated
	/// each loop of an animation starts it once.
	/// </summary>
	public void ActivateEffectIfNotExist(EffectData effectData)
	{
		if (effects.Find(x => x.Name == effectData.name && !Effect.Predicate(x)) == null)
			Add(effectData);
	}

	public void Update(float deltaTime)
	{
		foreach (Effect effect in effects)
			effect.Update(deltaTime);
		// Purged after the updates, never during the loop that enumerates the list.
		effects.RemoveAll(Effect.Predicate);
	}
}
