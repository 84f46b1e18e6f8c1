/*
 * Keeps one lazily created store of Ability entries, loaded from the "Json/Ability" resource the
 * first time Instance or Init runs. CacheAbility adds an ability together with the abilities it
 * enables, and GetAbility looks entries up by UID.
 */
using System.Collections.Generic;

/// <summary>
/// Singleton cache of Ability entries; Instance loads them on its first use.
/// </summary>
public class AbilityCacheManager
{
	private static AbilityCacheManager instance;

	private List<Ability> abilities = new List<Ability>();

	public static AbilityCacheManager Instance
	{
		get
		{
			Init();
			return instance;
		}
	}

	public static void Init()
	{
		if (instance == null)
		{
			instance = new AbilityCacheManager();
			instance.Load();
		}
	}

	public void Clear()
	{
		abilities.Clear();
	}

	public void Load()
	{
		abilities.Clear();
		ResourcesHelper.Init();
		// Replaces the list with the loaded one, so entries cached earlier are dropped.
		abilities = ResourcesHelper.LoadJsonToList<Ability>("Json/Ability");
	}

	public void CacheAbility(Ability ability)
	{
		if (ability.UID > 0)
		{
			abilities.Add(ability);
			// Recursion also caches each enabled ability's own enabled abilities.
			foreach (Ability item in ability.FindAllEnabledAbilities())
			{
				CacheAbility(item);
			}
		}
		else
		{
			DebugUtils.LogError("cache ability uid <= 0");
		}
	}

	public Ability GetAbility(int uid)
	{
		// Linear scan; with duplicate UIDs the earliest added entry is returned.
		foreach (Ability item in abilities)
		{
			if (item.UID == uid)
			{
				return item;
			}
		}
		return null;
	}

	public bool HasAbility(int uid)
	{
		return GetAbility(uid) != null;
	}
}
