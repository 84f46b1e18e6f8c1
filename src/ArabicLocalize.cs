/*
 * Stores scale and layout flags for an object; each resolve method returns its own factor when
 * above zero, otherwise a GameSettings default, and the scaled-default methods multiply
 * defaultScale by that resolved factor.
 */
using UnityEngine;

public class ArabicLocalize : MonoBehaviour
{
	public bool keepFont;
	
	public bool keepPivot;

	public float scaleFactorLarge;

	public float scaleFactorSmall;

	[HideInInspector]
	public Vector3 defaultScale;

	[HideInInspector]
	public bool hasDefaultScale;
	
	public float ResolveLargeScale()
	{
		return (this.scaleFactorLarge <= 0f) ? GameSettings.ARABIC_FONT_SCALE : scaleFactorLarge;
	}
	
	public float ResolveSmallScale()
	{
		return (this.scaleFactorSmall <= 0f) ? GameSettings.ARABIC_FONT_SCALE_SMALL : scaleFactorSmall;
	}
	
	public Vector3 LargeScaledDefault()
	{
		return this.defaultScale * ResolveLargeScale();
	}
	
	public Vector3 SmallScaledDefault()
	{
		return this.defaultScale * ResolveSmallScale();
	}
}
