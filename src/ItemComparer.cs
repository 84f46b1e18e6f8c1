/*
 * Orders GA_Submit items so that GA_Event items come before all others, and within the same group
 * items with larger AddTime come first.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class ItemComparer : IComparer<GA_Submit.Item>
{
	public ItemComparer()
	{
	}

	public int Compare(GA_Submit.Item a, GA_Submit.Item b)
	{
		if (a.Type != GA_Submit.CategoryType.GA_Event && b.Type == GA_Submit.CategoryType.GA_Event)
		{
			return 1;
		}
		if (b.Type != GA_Submit.CategoryType.GA_Event && a.Type == GA_Submit.CategoryType.GA_Event)
		{
			return -1;
		}
		// Example: AddTime values 5 and 3 return -1, so the item with 5 sorts first.
		float addTimeA = a.AddTime;
		float addTimeB = b.AddTime;
		if (addTimeA < addTimeB)
		{
			return 1;
		}
		if (addTimeA == addTimeB)
		{
			return 0;
		}
		return -1;
	}
}
