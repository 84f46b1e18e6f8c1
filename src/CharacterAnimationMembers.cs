using System;
using UnityEngine;

/// <summary>
/// The clip lookup and the current clip's timing.
/// </summary>
public partial class CharacterAnimation
{
	/// <summary>
	/// The clip of a type: a name set through setAnimationName wins (an empty one disables the
	/// type), then the last clip registered from code, then a random pick of the type's list, then
	/// its default name. Null when the model has no such clip.
	/// </summary>
	protected AnimationState getAnimState( AnimationType type )
	{
		string animName;
		if( !animMap.TryGetValue( type, out animName ) )
		{
			BetterList<string> fromCode;
			string[] names = getAnimNamesMap( type );
			if( animMapFromCode.TryGetValue( type, out fromCode ) && fromCode.size > 0 )
				animName = fromCode[ fromCode.size - 1 ];
			else if( names != null && names.Length > 0 )
				animName = names[ UnityEngine.Random.Range( 0, names.Length ) ];
			else
				animName = getAnimName( type );
		}
		if( String.IsNullOrEmpty( animName ) || _animation == null )
			return null;
		return _animation[ animName ];
	}

	/// <summary>
	/// Starts the clip at once on layer 0, without a fade.
	/// </summary>
	protected void playAnim( AnimationState anim )
	{
		anim.layer = 0;
		if( !weaponTrailsEnabled )
			_animation.Play( anim.name );
		else
			crossFadeShort( anim, CROSSFADE_FRAMETIME );
	}

	/// <summary>
	/// How far the current clip has played: 0 at its start, 1 at its end; 0 when nothing plays.
	/// </summary>
	public float GetNormalizedTime()
	{
		AnimationState anim = getCurrentAnimState();
		return anim != null ? anim.normalizedTime : 0f;
	}

	/// <summary>
	/// The current clip's length in seconds; 0 when nothing plays.
	/// </summary>
	public float GetAnimationDuration()
	{
		AnimationState anim = getCurrentAnimState();
		return anim != null ? anim.length : 0f;
	}
}
