/*
 * A JSON-serialisable integer setting: Value is computed lazily from BaseValue and MinValue and
 * cached until Reset marks it dirty, while an explicit set overrides the cache. ClampValue caps
 * the cache at MaxValue, Clone copies every field including the current Value, and ToJsonObject
 * writes only fields differing from DEFAULT.
 */
using System;
using System.Collections;

public class ApplicationValue : JsonInterface
{
	public int BaseValue;
	
	public int MinValue = int.MinValue;
	
	public int MaxValue = int.MaxValue;
	
	public double Multiplier = 1.0;
	
	private int _val;
	
	private bool _dirty = true;
	
	public ApplicationValue()
	{
	}
	
	public ApplicationValue(Hashtable a) : base(a)
	{
	}
	
	public static readonly ApplicationValue DEFAULT = new ApplicationValue();
	
	public int Value
	{
		// Example: BaseValue 5 with MinValue 3 raises MinValue to 5, so Value is 5; with MinValue
		// 8 it stays 8 and Value is 8. The raise persists in MinValue.
		get
		{
			if (_dirty)
			{
				if (MinValue < BaseValue)
				{
					MinValue = BaseValue;
				}
				if (BaseValue != MinValue)
				{
					_val = Math.Max(BaseValue, MinValue);
				}
				else
				{
					_val = BaseValue;
				}
				_dirty = false;
			}
			return _val;
		}
		set
		{
			_dirty = false;
			_val = value;
		}
	}
	
	/// <summary>
	/// Marks the cache dirty so the next read recomputes Value, discarding any value set directly.
	/// </summary>
	public void Reset()
	{
		_dirty = true;
		Multiplier = 1.0;
	}
	
	public int ClampToMax(int a)
	{
		return (a <= MaxValue) ? a : MaxValue;
	}
	
	public void ClampValue()
	{
		_val = ClampToMax(_val);
	}
	
	public ApplicationValue Clone()
	{
		ApplicationValue applicationValue = new ApplicationValue();
		applicationValue.BaseValue = BaseValue;
		applicationValue.MinValue = MinValue;
		applicationValue.MaxValue = MaxValue;
		applicationValue.Multiplier = Multiplier;
		applicationValue.Value = Value;
		return applicationValue;
	}
	
	public override void FromJson(Hashtable json)
	{
		if (json.Contains("baseValue"))
		{
			BaseValue = (int)json["baseValue"];
		}
		if (json.Contains("maxValue"))
		{
			MinValue = (int)json["maxValue"];
		}
		if (json.Contains("minValue"))
		{
			MaxValue = (int)json["minValue"];
		}
		if (json.Contains("value"))
		{
			Value = (int)json["value"];
		}
	}
	
	public override void ToJsonObject(Hashtable container)
	{
		if (BaseValue != DEFAULT.BaseValue)
		{
			container["baseValue"] = BaseValue;
		}
		if (MinValue != DEFAULT.MinValue)
		{
			container["maxValue"] = MinValue;
		}
		if (MaxValue != DEFAULT.MaxValue)
		{
			container["minValue"] = MaxValue;
		}
		if (Value != DEFAULT.Value)
		{
			container["value"] = Value;
		}
	}
}
