using System;
using System.Collections.Generic;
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

	/// <summary>
	/// Layer of the clips ability effects stack over the base clips (below the one-shots' layer 5).
	/// </summary>
	private const int STACK_LAYER = 3;

	/// <summary>
	/// How many effects now hold each stacked clip.
	/// </summary>
	private readonly Dictionary<string, int> stackAnimations = new Dictionary<string, int>();

	/// <summary>
	/// An ability effect's clip, played over the base clips with the effect's wrap mode while the
	/// effect lasts. Several effects may hold the same clip; it starts with the first.
	/// </summary>
	public void AddStackAnimation( WrapMode wrapMode, string animName )
	{
		if( !HasAnimation( animName ) )
			return;
		int count;
		stackAnimations.TryGetValue( animName, out count );
		stackAnimations[ animName ] = count + 1;
		if( count > 0 )
			return;
		AnimationState anim = _animation[ animName ];
		anim.wrapMode = wrapMode;
		anim.layer = STACK_LAYER;
		anim.normalizedTime = 0.0f;
		crossFadeShort( anim, 0.1f );
	}

	/// <summary>
	/// The effect holding the clip is gone; the clip stops once no effect holds it.
	/// </summary>
	public void RemoveStackAnimation( WrapMode wrapMode, string animName )
	{
		int count;
		if( !stackAnimations.TryGetValue( animName, out count ) )
			return;
		if( count > 1 )
		{
			stackAnimations[ animName ] = count - 1;
			return;
		}
		stackAnimations.Remove( animName );
		AnimationState anim = _animation[ animName ];
		if( anim == null )
			return;
		if( weaponTrailsEnabled )
			removeFromPlayingAnimations( anim, 0.1f );
		else
			_animation.Stop( animName );
	}

	/// <summary>
	/// Plays the clip once over the others at the given speed (0 keeps the clip's own speed),
	/// fading in and out over fadeTime.
	/// </summary>
	public void PlayAnimationOnce( string animName, float speed, float fadeTime )
	{
		if( !HasAnimation( animName ) )
			return;
		if( speed > 0f )
			_animation[ animName ].speed = speed;
		playAnimOneTimeOnCharacterAndChild( animName, fadeTime, fadeTime );
	}
}
