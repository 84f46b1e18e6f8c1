using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Growable list that exposes its backing array. Only the first size slots of items hold entries,
/// and items is null until the first Add or Insert.
/// </summary>
public class BetterList<T>
{
	public T[] items;

	public int size;

	[DebuggerStepThrough]
	[DebuggerHidden]
	public IEnumerator<T> GetEnumerator()
	{
		if (this.items != null)
		{
			for (int i = 0; i < this.size; i++)
			{
				yield return this.items[i];
			}
		}
		yield break;
	}

	[DebuggerHidden]
	public T this[int i]
	{
		get
		{
			return this.items[i];
		}
		set
		{
			this.items[i] = value;
		}
	}

	private void AllocateMore()
	{
		// The first allocation has 32 slots, and each later one doubles the length, e.g. 32, then
		// 64, then 128.
		T[] array = (this.items == null) ? new T[32] : new T[Mathf.Max(this.items.Length << 1, 32)];
		if (this.items != null && this.size > 0)
		{
			this.items.CopyTo(array, 0);
		}
		this.items = array;
	}

	private void Trim()
	{
		if (this.size > 0)
		{
			if (this.size < this.items.Length)
			{
				T[] array = new T[this.size];
				for (int i = 0; i < this.size; i++)
				{
					array[i] = this.items[i];
				}
				this.items = array;
			}
		}
		else
		{
			this.items = null;
		}
	}

	public void Clear()
	{
		// Only size is reset. The array and the references still in its slots stay allocated.
		this.size = 0;
	}

	public void ClearAndFree()
	{
		this.size = 0;
		this.items = null;
	}

	public void Add(T item)
	{
		if (this.items == null || this.size == this.items.Length)
		{
			this.AllocateMore();
		}
		this.items[this.size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (this.items == null || this.size == this.items.Length)
		{
			this.AllocateMore();
		}
		// An index at or past size appends to the end instead of shifting.
		if (index < this.size)
		{
			for (int i = this.size; i > index; i--)
			{
				this.items[i] = this.items[i - 1];
			}
			this.items[index] = item;
			this.size++;
		}
		else
		{
			this.Add(item);
		}
	}

	public bool Contains(T item)
	{
		if (this.items == null)
		{
			return false;
		}
		for (int i = 0; i < this.size; i++)
		{
			if (EqualityComparer<T>.Default.Equals(this.items[i], item))
			{
				return true;
			}
		}
		return false;
	}

	public bool Remove(T item)
	{
		if (this.items != null)
		{
			EqualityComparer<T> @default = EqualityComparer<T>.Default;
			for (int i = 0; i < this.size; i++)
			{
				if (@default.Equals(this.items[i], item))
				{
					// Shifts the later entries left, then clears the freed last slot so it holds
					// no stale reference.
					this.size--;
					this.items[i] = default(T);
					for (int j = i; j < this.size; j++)
					{
						this.items[j] = this.items[j + 1];
					}
					this.items[this.size] = default(T);
					return true;
				}
			}
		}
		return false;
	}

	public void RemoveAt(int index)
	{
		if (this.items != null && index < this.size)
		{
			this.size--;
			this.items[index] = default(T);
			for (int i = index; i < this.size; i++)
			{
				this.items[i] = this.items[i + 1];
			}
			this.items[this.size] = default(T);
		}
	}

	public T Pop()
	{
		if (this.items != null && this.size != 0)
		{
			T result = this.items[--this.size];
			this.items[this.size] = default(T);
			return result;
		}
		return default(T);
	}

	public T[] ToArray()
	{
		// Trim shrinks items to exactly size, so the caller gets the list's own storage, not a
		// copy, or null when the list is empty.
		this.Trim();
		return this.items;
	}

	[DebuggerHidden]
	[DebuggerStepThrough]
	public void Sort(BetterList<T>.CompareFunc comparer)
	{
		// In-place bubble sort. It swaps only when comparer returns > 0, so equal items keep their
		// order.
		int num = 0;
		int num2 = this.size - 1;
		bool flag = true;
		while (flag)
		{
			flag = false;
			for (int i = num; i < num2; i++)
			{
				if (comparer(this.items[i], this.items[i + 1]) > 0)
				{
					T t = this.items[i];
					this.items[i] = this.items[i + 1];
					this.items[i + 1] = t;
					flag = true;
				}
				else if (!flag)
				{
					num = ((i == 0) ? 0 : (i - 1));
				}
			}
		}
	}

	public delegate int CompareFunc(T left, T right);
}
