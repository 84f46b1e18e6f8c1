/*
 * Declares a stateless attribute with no AttributeUsage, so the default targeting rules apply.
 */
using System;

internal sealed class PreserveAttribute : Attribute
{
	public PreserveAttribute()
	{
	}
}
