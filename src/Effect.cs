/*
 * Holds one playing instance of an effect definition for a unit. The constructor checks the
 * definition and copies its timing, then loads at once if there is no delay. Otherwise Update
 * counts the delay down and then loads. After loading, Update counts the duration down unless the
 * effect is immortal, and it unloads when the duration ends or a root particle system stops.
 * Predicate tells the owning list which effects are finished.
 */
using System;
using UnityEngine;

public class Effect
{
	public string Name;
	/// <summary>
	/// Set only by the constructor: when the name or prefab check fails it stays false, and Load
	/// and Unload do nothing.
	/// </summary>
	public readonly bool isLoaded = false;

	private GameObject instance;
	private EffectData data;
	public bool isImmortal;
	private BaseUnit parent;
	private ParticleSystem parrentSystem;
	
	private bool isDelayed = true;
	/// <summary>
	/// The default of float.Epsilon counts as no delay.
	/// </summary>
	public float delay = float.Epsilon;
	/// <summary>
	/// A definition duration of 0 or less leaves this at MaxValue, so the effect runs until
	/// unloaded.
	/// </summary>
	public float duration = float.MaxValue;
	
	public Effect(EffectData effectData, BaseUnit parent)
	{
		isLoaded = false;
		if (string.IsNullOrEmpty(effectData.name))
		{
			DebugUtils.LogError("Effect Name cannot been empty!");
			return;
		}
		
		if (string.IsNullOrEmpty(effectData.prefabPath) && effectData.prefab == null)
		{
			DebugUtils.LogError("Effect Prefab cannot been empty!");
			return;
		}
		
		data = effectData;
		delay = data.delay;
		if(data.duration > 0)
			duration = data.duration;
		this.parent = parent;
		
		Name = effectData.name;
		isImmortal = effectData.immortal;
		isLoaded = true;
		
		// A delay of 0 or less loads in the constructor, and Update then goes straight to the
		// duration countdown.
		if (delay <= Single.Epsilon)
		{
			isDelayed = false;
			Load();
		}
	}
	
	public void Load()
	{
		if (isLoaded)
			if (instance == null)
			{
				// A prefab reference wins over the path; the path is loaded for the parent unit's
				// team.
				if(data.prefab != null)
				{
					instance = data.prefab;
				}
				else
				{
					instance = ResourcesHelper.LoadPrefab(parent.team, data.prefabPath);
				}
				if (instance != null)
				{
					// Three placements: a custom offset and rotation applied on top of the
					// prefab's own transform, a named socket on the unit, or the unit's position
					// plus the prefab's offset. isLocal keeps the instance under the unit, and in
					// socket mode clearing it detaches the instance.
					if (data.customTransform)
					{
						instance = GameObject.Instantiate(instance, data.customPosition + instance.transform.position, data.customRotation * instance.transform.rotation) as GameObject;
						if(data.isLocal)
						{
							instance.transform.parent = parent.transform;
						}
					}
					else if (!String.IsNullOrEmpty(data.socket) && parent.ObjectSocketSystem != null)
					{
						instance = parent.ObjectSocketSystem.GetGameObjectToAttachToSocketByName(instance, data.socket);

						if(!data.isLocal)
						{
							instance.transform.parent = null;
						}
					}
					else
					{
						instance = GameObject.Instantiate(instance, parent.transform.position + instance.transform.position, instance.transform.rotation) as GameObject;
						if(data.isLocal)
						{
							instance.transform.parent = parent.transform;
						}
						
					}
					// The root particle system is cached so Update can unload the effect when it
					// stops emitting.
					parrentSystem = instance.GetComponent<ParticleSystem>();
				}
			}
	}
	
	public void Unload()
	{
		if (isLoaded && instance != null)
		{
			parrentSystem = null;
			GameObject.Destroy(instance);
			instance = null;
		}
	}
	
	public void Update(float deltaTime)
	{
		if (isDelayed)
		{
			// With a delay of 0.25 and steps of 0.1, the delay goes 0.15, 0.05, then -0.05, so the
			// effect loads on the third update.
			delay -= deltaTime;
			if (delay <= Single.Epsilon)
			{
				isDelayed = false;
				Load();
			}
		}
		else if (!isImmortal)
		{
			duration -= deltaTime;
			if (duration <= Single.Epsilon)
			{
				Unload();
			}
		}

		// This check runs in any branch, so a finished particle system unloads the effect even
		// when it is immortal.
		if(parrentSystem && !parrentSystem.IsAlive())
		{
			Unload();
		}
	}

	/// <summary>
	/// A delayed effect counts as alive. Once past its delay, a missing instance or an expired
	/// duration marks it dead, which includes a load that produced nothing.
	/// </summary>
	private bool isDead()
	{
		if (isDelayed)
			return false;
		if (instance == null)
			return true;
		if (!isImmortal && duration < Single.Epsilon)
			return true;
		return false;
	}

	public static bool Predicate(Effect effect)
	{
		return effect.isDead();
	}
}
