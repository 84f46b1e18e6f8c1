/*
 * Declares a stateless attribute that may be applied to any target.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
internal sealed class NoteAttribute : Attribute
{
	public NoteAttribute()
	{
	}
}
