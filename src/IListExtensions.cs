using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class IListExtensions {
    /// <summary>
    /// Shuffles the element order of the specified list.
    /// </summary>
	public static void Shuffle<T>(this IList<T> list) {        
		// A new generator on each call; two calls within the same clock tick can produce the same
		// order.
		System.Random rng = new System.Random();
        
		int n = list.Count;
		// Fisher-Yates: each pass swaps position n with a random index from 0 to n, so every order
		// is equally likely.
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

    /// <summary>
    /// Remove excludeabilities with no concrete game play ability class (their Note names none).
    /// </summary>
    public static void FilterFromNotExistAbilitise(this List<ExcludeAbility> original)
    {
        original.RemoveAll(ea => string.IsNullOrEmpty(ea.Note));
    }

	public static void Swap<T>(this IList<T> list, int indexA, int indexB ) 
	{
		T tmp = list[indexA];
		list[indexA] = list[indexB];
		list[indexB] = tmp;
	}


    /// <summary>
    /// Selection sort by descending priority; equal priorities may change their relative order.
    /// </summary>
    public static void Sort(this IList<Ability> list)
    {
        int min = 0;
        for (int i = 0; i < list.Count - 1; ++i)
        {
            min = i;
            for (int j = i + 1; j < list.Count; ++j)
            {
                // Despite its name, min holds the index of the highest priority found so far.
                if (list[j].priority > list[min].priority)
                {
                    min = j;
                }
            }
            list.Swap<Ability>(i, min);
        }
    }
}
