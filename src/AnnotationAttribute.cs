/*
 * Declares an empty attribute that may be applied only to assemblies.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
internal sealed class AnnotationAttribute : Attribute
{
	public AnnotationAttribute()
	{
	}
}
