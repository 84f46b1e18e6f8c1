/*
 * Declares two method-only attributes; LabelAttribute takes a label string but never stores it.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
internal sealed class LabelAttribute : Attribute
{
	public LabelAttribute(string label)
	{
	}
}
[AttributeUsage(AttributeTargets.Method)]
internal sealed class MarkerAttribute : Attribute
{
	public MarkerAttribute()
	{
	}
}
