/*
 * Maps animation types to clip names on a Unity Animation component and plays them, either through
 * Unity's own CrossFade and CrossFadeQueued or, when weaponTrailsEnabled is set, through a
 * hand-driven blend system. In that mode LateUpdate splits each frame into sub-steps. Each
 * sub-step fades clips in and out, interpolates the transform between last frame's pose and this
 * frame's pose, samples the Animation and advances the weapon trails. playAnim decides per type
 * whether to skip the clip during replay skipping, jump to its last frame, delay it, or cross-fade
 * it. One-shot clips on layer 5 are counted in a static counter shared by every instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public partial class CharacterAnimation : MonoBehaviour
{
	/// <summary>
	/// NONE makes playAnim cross-fade from the start, while LAST and RANDOM make it set
	/// normalizedTime directly on the state.
	/// </summary>
	public enum FrameNumber
	{
		NONE,
		FIRST,
		RANDOM,
		LAST
	}
	
	/// <summary>
	/// Filled by setAnimationName, which may also store a null or empty name for a type.
	/// </summary>
	protected Dictionary<AnimationType, string> 		animMap = new Dictionary<AnimationType, string>();
	/// <summary>
	/// Extra clip names per type; registering the same name twice stores it twice.
	/// </summary>
	protected Dictionary<AnimationType, BetterList<string>> animMapFromCode = new Dictionary<AnimationType, BetterList<string>>();
	
	public Animation 									_animation;
	/// <summary>
	/// Switches on the manual blend and trail system; Awake only allocates the blend dictionaries
	/// and the trail list when this is true.
	/// </summary>
	public bool 										weaponTrailsEnabled;
	public string 										defaultIdle				= "Idle";
	public string[] 								 	idleAnimations			= new string[] { "Idle" };
	
	public string 										defaultIdleSelected		= "IdleSelected";
	public string[] 								 	idleSelectedAnimations	= new string[] { "IdleSelected" };
	
	public string 										defaultWalk				= "Walk";
	public string[] 									walkAnimations			= new string[] { "Walk" };
	
	public string 										defaultAttack			= "Attack";
	public string[] 									attackAnimations		= new string[] { "Attack" };
	
	public string 										defaultHeal				= "Heal";
	public string[] 									healAnimations			= new string[] { "Heal" };
	
	public string 										defaultDie				= "Die";
	public string[] 								 	dieAnimations			= new string[] { "Die" };
	
	public string 										defaultHit				= "Hit";
	public string[] 									hitAnimations			= new string[] { "Hit" };
	
	public string 										defaultSpawn			= "Spawn";
	public string[] 							        spawnAnimations			= new string[] { "Spawn" };
	
	public string 										defaultKnockBack		= "KnockBack";
	public string[]									    knockBackAnimations		= new string[] { "KnockBack" };
	
	public string 										defaultPull				= "Pull";
	public string[]									    pullAnimations			= new string[] { "Pull" };
	
	public string										defaultRotate			= "Rotate";
	public string[]										rotateAnimations		= new string[] { "Rotate" };
	/// <summary>
	/// Evaluated at the ROTATE clip's normalized time; with the default linear keys, a clip halfway
	/// through yields 0.5.
	/// </summary>
	public AnimationCurve 								rotationCurve			= new AnimationCurve( new Keyframe( 0.0f, 0.0f ), new Keyframe( 1.0f, 1.0f ) );
	
	public string 										defaultLoss				= "Loss";
	public string[] 									lossAnimations			= new string[] { "Loss" };
	
	public string 										defaultWin				= "Win";
	public string[] 									winAnimations			= new string[] { "Win" };
	
	public string 										defaultStomp			= "SpecialStomp";
	public string[] 									stompAnimations			= new string[] { "SpecialStomp" };
	
	public WeightedAnimation[] 							idleInsertions;
	/// <summary>
	/// Sum of idleInsertions weights, computed once in Awake and used as the exclusive upper bound
	/// of the weighted pick.
	/// </summary>
	protected int 										idleInsertionsTotalWeight;
	
	/// <summary>
	/// Not serialized, so it stays null until code assigns it; getAnimName has no default name for
	/// CUSTOM_ACTION.
	/// </summary>
	[NonSerialized]
	public string [] 									customActionAnimations;
	
	protected AnimationType 							curentAnimType;
	protected AnimationState 							curentanimation;
	
	/// <summary>
	/// This instance's share of the static one-shot count, kept so OnDisable can subtract it.
	/// </summary>
	public int											countPlayingAnimationsOnce = 0;
	
	private BaseCharacter								bc;
	
	protected BetterList<WeaponTrail>					weaponTrails;
	/// <summary>
	/// Per layer, the clips currently fading out; changeAnimWeightLayer drains their weight each
	/// sub-step.
	/// </summary>
	private Dictionary< int, BetterList<AnimationState> >	playingAnimations;
	/// <summary>
	/// Clips fading in or fully playing; crossFadeShort moves the previous clip of the same layer
	/// out before adding a new one.
	/// </summary>
	private BetterList<AnimationState>					allPlayingAnimations;
	/// <summary>
	/// Shared playhead per layer; every clip in allPlayingAnimations on that layer gets its time
	/// from it.
	/// </summary>
	private Dictionary<int, float>						timeLayer;
	/// <summary>
	/// Fade duration per layer, used both to raise weights and to drain them.
	/// </summary>
	private Dictionary<int, float>						crossFadeTimes;
	private Dictionary<int, Queue<QueuedAnimation>>		queuedAnimations;
	
	public bool											gatherDeltaTimeAutomatically	= true;
	/// <summary>
	/// Real frame step being split into sub-steps, clamped to 0 to 0.066 in LateUpdate when
	/// gathered automatically.
	/// </summary>
	protected float										UNITY_FRAMETIME					= 0.033f;
	/// <summary>
	/// Sub-step used while any trail is active; a 0.033 frame becomes about eleven 0.003 sub-steps.
	/// </summary>
	protected float										CROSSFADE_FRAMETIME				= 0.003f;
	private float										UNITY_CACHED_FRAMETIME;
	/// <summary>
	/// Time covered by sub-steps so far; the overshoot past UNITY_FRAMETIME carries into the next
	/// frame.
	/// </summary>
	private float										ANIM_TIMER;
	protected float										LAST_ANIM_TIME;
	
	/// <summary>
	/// Pose at the end of the previous frame; sub-steps interpolate from it toward curAngle and
	/// curPosition.
	/// </summary>
	protected Vector3									lastAngle				= Vector3.zero;
	protected Vector3									lastPosition			= Vector3.zero;
	protected Vector3									curAngle				= Vector3.zero;
	protected Vector3									curPosition				= Vector3.zero;
	
	
	/// <summary>
	/// Whether any playing animation is played once (attack for instance)
	/// </summary>
	public static bool IsPlayingAnimationOnce
	{
		// The count is static, so this reports one-shot clips on any character, not just this one.
		get
		{
			return playingAnimationsOnce > 0;
		}
	}
	
	/// <summary>
	/// Stops a pending queued switch so it cannot later overwrite the state set here.
	/// </summary>
	protected void setCurrentAnimState( AnimationState state )
	{
		StopCoroutine( "SC_ChangeCurrentAnimationQued" );
		curentanimation = state;
	}
	
	protected AnimationState getCurrentAnimState( )
	{
		return curentanimation;
	}
	
	public bool HasAnimation( AnimationType type )
	{
		return getAnimState( type ) != null;
	}
	
	public bool HasAnimation( string animName )
	{
		return !string.IsNullOrEmpty( animName ) && _animation[ animName ] != null;
	}
	
	/// <summary>
	/// In blend mode, this stops Unity's own playback and seeds the previous pose. Everything in
	/// that mode depends on these allocations having run.
	/// </summary>
	protected void Awake()
	{
		bc = GetComponent< BaseCharacter >();
		
		if( idleInsertions != null && idleInsertions.Length > 0 )
		{
			idleInsertionsTotalWeight = 0;
			for ( int i = 0, iMax = idleInsertions.Length; i < iMax; ++i )
			{
				idleInsertionsTotalWeight += idleInsertions[ i ].weight;
			}
		}
		if ( weaponTrailsEnabled )
		{
			weaponTrails = new BetterList<WeaponTrail>();
			
			playingAnimations = new Dictionary< int, BetterList<AnimationState> >();
			allPlayingAnimations = new BetterList<AnimationState>();
			
			timeLayer = new Dictionary<int, float>();
			crossFadeTimes = new Dictionary<int, float>();
			queuedAnimations = new Dictionary<int, Queue<QueuedAnimation>>();
			
			_animation.Stop();
			
			// Seeds the previous-frame pose so the first interpolated frame starts from the spawn
			// pose instead of the origin.
			lastPosition = transform.position;
			lastAngle = transform.eulerAngles;
			
			_animation.playAutomatically = false;
			_animation.Stop();
		}
	}
	
	protected void Start()
	{
		if( weaponTrailsEnabled && curentAnimType == AnimationType.IDLE )
		{
			_animation.Stop();
		}
	}
	
	
	/// <summary>
	/// Removes this instance's share from the shared static count and zeroes it, so the count does
	/// not keep one-shots this object no longer drives.
	/// </summary>
	void OnDisable()
	{
		if( countPlayingAnimationsOnce > 0 )
		{
			playingAnimationsOnce -= countPlayingAnimationsOnce;
			countPlayingAnimationsOnce = 0;
		}
	}
	
	/// <summary>
	/// Returns the variant array for a type, or null for unlisted types; CUSTOM_ACTION may also be
	/// null until assigned.
	/// </summary>
	protected string[] getAnimNamesMap( AnimationType type )
	{
		switch( type )
		{
		case AnimationType.IDLE: 			return idleAnimations;
		case AnimationType.IDLE_SELECTED: 	return idleSelectedAnimations;
		case AnimationType.WALK: 			return walkAnimations;
		case AnimationType.ATTACK:			return attackAnimations;
		case AnimationType.DIE: 			return dieAnimations;
		case AnimationType.HIT: 			return hitAnimations;
		case AnimationType.SPAWN: 			return spawnAnimations;
		case AnimationType.KNOCK_BACK: 		return knockBackAnimations;
		case AnimationType.ROTATE: 			return rotateAnimations;
		case AnimationType.LOSS: 			return lossAnimations;
		case AnimationType.WIN: 			return winAnimations;
		case AnimationType.HEAL: 			return healAnimations;
		case AnimationType.CUSTOM_ACTION: 	return customActionAnimations;
		case AnimationType.PULL: 			return pullAnimations;
		case AnimationType.SPECIALSTOMP: 	return stompAnimations;
		default: 							return null;
		}
	}
	
	protected string getAnimName( AnimationType type )
	{
		switch( type )
		{
		case AnimationType.IDLE: 			return defaultIdle;
		case AnimationType.IDLE_SELECTED: 	return defaultIdleSelected;
		case AnimationType.WALK: 			return defaultWalk;
		case AnimationType.ATTACK:			return defaultAttack;
		case AnimationType.DIE: 			return defaultDie;
		case AnimationType.HIT: 			return defaultHit;
		case AnimationType.SPAWN: 			return defaultSpawn;
		case AnimationType.KNOCK_BACK: 		return defaultKnockBack;
		case AnimationType.ROTATE: 			return defaultRotate;
		case AnimationType.LOSS: 			return defaultLoss;
		case AnimationType.WIN: 			return defaultWin;
		case AnimationType.HEAL: 			return defaultHeal;
		case AnimationType.PULL: 			return defaultPull;
		case AnimationType.SPECIALSTOMP: 	return defaultStomp;
		default: 							return null;
		}
	}
	
	/// <summary>
	/// Creates the list on first use for a type.
	/// </summary>
	public void registerAditionalAnimation( AnimationType type, string animationName )
	{
		if ( !animMapFromCode.ContainsKey( type ) )
		{
			animMapFromCode[ type ] = new BetterList<string>();
		}
		animMapFromCode[ type ].Add( animationName );
	}
	
	/// <summary>
	/// Does nothing if the type was never registered.
	/// </summary>
	public void unregisterAditionalAnimation( AnimationType type, string animationName )
	{
		if( animMapFromCode.ContainsKey( type ) )
		{
			animMapFromCode[ type ].Remove( animationName );
		}
	}
	
	/// <summary>
	/// Accepts null or empty names, names of clips that exist, and the target-indication constant
	/// even if no such clip exists. Any other name is logged, and the existing mapping is left
	/// unchanged.
	/// </summary>
	public void setAnimationName( AnimationType type, string animationName )
	{
		if( String.IsNullOrEmpty( animationName )
			|| HasAnimation( animationName )
			|| animationName == Consts.DEFAULT_TARGET_INDICATION_ANIMATION )
		{
			this.animMap[ type ] = animationName;
		}
		else
		{
			DebugUtils.LogError( "Animation doesn't exist for the 3D model " + this.gameObject.name
							  + ". Animation type " + type.ToString()
							  + " will be disabled. Please, register new animation for the 3D model under "
							  + type.ToString() + " type." );
		}
	}
	
	/// <summary>
	/// Returns false while replay skipping is on; otherwise the type must match and the current
	/// state must not have passed its end.
	/// </summary>
	public bool IsPlaying( AnimationType type )
	{
		if( GameController.Instance.SkipReplay ) return false ;
		return curentAnimType == type && getCurrentAnimState().normalizedTime < 1;
	}
	
	public void playAnim( AnimationType type )
	{
		playAnim( type, false );
	}
	
	/// <summary>
	/// Play specified animation on wanted character
	/// </summary>
	/// <param name='type'> Animation type </param>
	/// <param name='jumpToLastFrame'> Show the last frame of the animation at once, when it's TRUE. </param>
	public void playAnim( AnimationType type, bool jumpToLastFrame )
	{
		// Clears the child handler's event flags before every play so events from the previous
		// clip do not carry over.
		if( gameObject.GetComponentInChildren<CharacterAnimationEventHandler>() != null )
			gameObject.GetComponentInChildren<CharacterAnimationEventHandler>().ResetAnimationEventsFlags();
		
		FrameNumber frameNumber = ( jumpToLastFrame ) ? FrameNumber.LAST : FrameNumber.NONE;
		bool skipReplayCheck = false;
		// During replay skipping or auto battle, DIE jumps to its last frame and bypasses the skip
		// return below, unless a per-turn end action is running.
		if( type == AnimationType.DIE )
		{
			if( GameController.Instance.SkipReplay || GameController.Instance.HasAutoBattleStarted () )
			{
				// Do not skip per turn OnEnd die because it might cause inconsistency.
				if( !GameController.Instance.IsPerTurnEndActionDoing )
				{
					frameNumber = FrameNumber.LAST ;
					skipReplayCheck = true;
				}
			}
		}
		// While replay skipping, only idle types, plus DIE when it was forced above, get past this
		// point.
		if( !skipReplayCheck && GameController.Instance.SkipReplay && type != AnimationType.IDLE && type != AnimationType.IDLE_SELECTED )
			return ;

		if( !HasAnimation( type ) )
			return ;

		if( frameNumber == FrameNumber.LAST || frameNumber == FrameNumber.RANDOM )
		{
			AnimationState anim = getAnimState( type );
			playAnim( anim );
			if(frameNumber == FrameNumber.LAST)
				anim.normalizedTime = 1.0f;
			else if(frameNumber == FrameNumber.RANDOM)
			{
				anim.normalizedTime = anim.wrapMode == WrapMode.Loop ? UnityEngine.Random.Range(0.0f, 1.0f) : 0.0f;
			}
			
			if(weaponTrailsEnabled)
			{
				// Converts the normalized position into seconds, so a 2 s clip at speed 1 and
				// normalizedTime 1 gives 2. The layer playhead is set to match, so the blend
				// update continues from there instead of resetting the time.
				float time = anim.length * anim.speed * anim.normalizedTime;
				timeLayer[ anim.layer ] = time;
				anim.time = time;
			}
			setCurrentAnimState( anim );
			curentAnimType = type;
		}
		else
		if( type == AnimationType.LOSS || type == AnimationType.WIN )
		{
			// Delay these immediately after battle end animations so they are not interrupted by IDLE before they start to play.
			StopCoroutine( "SC_CrossFadeMain" );
			// Starts the clip after a random delay between the configured minimum and maximum.
			StartCoroutine( SC_CrossFadeMain( type, UnityEngine.Random.Range( GameSettings.Instance.ImmideatelyAfterBattleEndAnimDelayMin, GameSettings.Instance.ImmideatelyAfterBattleEndAnimDelayMax ) ) );
		}
		else
		{
			immediatelyPlayAnim( type );
		}
	}
	
	public IEnumerator SC_CrossFadeMain( AnimationType type, float delay )
	{
		if( delay > 0.0f )
			yield return new WaitForSeconds( delay );
		immediatelyPlayAnim( type );
	}
	
	/// <summary>
	/// Play random idle insertion animation (if defined) and returns its length. Must be called before the regular idle animation has started to play.
	/// </summary>
	/// <returns>
	/// The length of curent idle insertion or 0 if no insertion is defined
	/// </returns>
	public float playIdleInsertionAnim()
	{
		if( curentAnimType != AnimationType.IDLE )
			return 0 ;
		if( idleInsertions == null || idleInsertions.Length == 0 )
			return 0;
		AnimationState randomIdleInserionState = null;
		int random = UnityEngine.Random.Range( 0, idleInsertionsTotalWeight );
		for ( int i = 0, iMax = idleInsertions.Length; i < iMax; ++i )
		{
			if( random < idleInsertions[ i ].weight )
			{
				// Yields null if the named clip is absent from the Animation, which then returns 0
				// below.
				randomIdleInserionState = _animation[ idleInsertions[ i ].animation ];
				break;
			}
			random -= idleInsertions[ i ].weight;
		}
		if( randomIdleInserionState == null )
			return 0;
		
		// Forced to Once so the clip ends and the queued IDLE behind it takes over.
		randomIdleInserionState.wrapMode = WrapMode.Once;
		immediatelyPlayAnim( randomIdleInserionState, AnimationType.IDLE, false );
		immediatelyPlayAnim( AnimationType.IDLE, true );
		
		return randomIdleInserionState.length;
	}
	
	/// <summary>
	/// Returns 1, the full rotation, whenever ROTATE is not the current playing type.
	/// </summary>
	public float getRotationValue()
	{
		if( !IsPlaying(AnimationType.ROTATE) )
			return 1.0f;
		
		return rotationCurve.Evaluate( getCurrentAnimState().normalizedTime );
	}
	
	/// <summary>
	/// Ignored when the clip is missing, the character is loading, auto battle has started or
	/// replay is being skipped.
	/// </summary>
	public void playAnimOneTimeOnCharacterAndChild( string animName, float crossFade, float start )
	{
		if( !HasAnimation( animName ) )
			return ;
		
		if( bc.IsLoading )
			return ;
		
		if (GameController.Instance.HasAutoBattleStarted ())
			return;
		
		if( GameController.Instance.SkipReplay )
		{
			return ;
		}
		
		StartCoroutine( SC_PlayAnimOneTimeOnCharacterAndChild( animName, crossFade, start ) );
	}
	
	private static int playingAnimationsOnce = 0;
	
	/// <summary>
	/// Increments both counters and plays the clip from its start on layer 5. It waits until the
	/// clip ends, stops playing or the character is selected, then fades the weight to zero over
	/// the third argument's seconds, stops the clip, decrements the counters and broadcasts the end
	/// message.
	/// </summary>
	IEnumerator SC_PlayAnimOneTimeOnCharacterAndChild( string name, float crossFade, float animFade )
	{
		playingAnimationsOnce++;
		countPlayingAnimationsOnce++;
		AnimationState anim = _animation[ name ];
		anim.normalizedTime = 0.0f;
		// Layer 5 keeps the one-shot separate from the layer 0 base clips, with its own playhead
		// and fade time in blend mode.
		anim.layer = 5;
		
		crossFadeShort( anim, crossFade );
		while( IsPlaying( anim ) && anim.normalizedTime < 1.0f && !bc.IsSelected ) // Adding !bc.IsSelected for hotfixing issue of skill effect after loss.
			yield return null;
		
		if( IsPlaying( anim ) && weaponTrailsEnabled )
		{
			// In blend mode, this hands the clip to the fade-out list, and LateUpdate drains its
			// weight.
			removeFromPlayingAnimations( anim, animFade );
		}
		while( IsPlaying( anim ) && anim.weight > 0 )
		{
			if( !weaponTrailsEnabled )
				anim.weight = Mathf.Clamp01( anim.weight - Time.deltaTime / animFade );
			yield return null;
		}
		if( IsPlaying( anim ) && anim.weight == 0 )
		{
			_animation.Stop( anim.name );
		}
		countPlayingAnimationsOnce--;
		playingAnimationsOnce--;
		if( bc.IsVisibleNow )
		{
			bc.BroadcastMessage( Consts.MSG_END_ANIM_ONCE, anim.name );
		}
	}
	
	/// <summary>
	/// In blend mode only clips fading in or fully playing count, and clips already fading out do
	/// not.
	/// </summary>
	private bool IsPlaying( AnimationState anim )
	{
		if( !weaponTrailsEnabled )
			return _animation.IsPlaying( anim.name ) ;
		return allPlayingAnimations.Contains( anim ) ;
	}
	
	/// <summary>
	/// Started by name so setCurrentAnimState can stop it; it marks the queued clip as current once
	/// the present clip's length has passed.
	/// </summary>
	IEnumerator SC_ChangeCurrentAnimationQued( AnimationState anim )
	{
		yield return new WaitForSeconds( getCurrentAnimState().length );
		setCurrentAnimState( anim );
	}
	
	protected void immediatelyPlayAnim( AnimationType type )
	{
		immediatelyPlayAnim( type, false );
	}
	
	protected void immediatelyPlayAnim( AnimationType type, bool queued )
	{
		AnimationState anim = getAnimState( type );
		immediatelyPlayAnim( anim, type, queued );
	}
	
	/// <summary>
	/// Logs and returns on a missing state, leaving the current type unchanged. Base clips always
	/// go on layer 0 with a 0.1 s fade.
	/// </summary>
	protected void immediatelyPlayAnim( AnimationState anim, AnimationType type, bool queued )
	{
		if(anim == null)
		{
			DebugUtils.LogError( "Animation doesn't exist for the 3D model " + this.gameObject.name
							  + ". Animation type will be disabled: " + type.ToString() );
			return;
		}
		anim.layer = 0;
		if( queued )
		{
			crossFadeQueued( anim, 0.1f );
			StartCoroutine( "SC_ChangeCurrentAnimationQued", anim );
		}
		else
		{
			anim.normalizedTime = 0.0f;
			crossFadeShort( anim, 0.1f );
			setCurrentAnimState( anim );
		}
		curentAnimType = type;
	}
	
	/// <summary>
	/// Broadcasts the end-once message for the named clip after the delay, but only while the
	/// character is visible.
	/// </summary>
	IEnumerator playAnimOneTimeOnCharacterAndChild( string name, float timeToPlay )
	{
		if( timeToPlay > 0.0f )
			yield return new WaitForSeconds( timeToPlay );
		
		if( bc.IsVisibleNow )
		{
			bc.BroadcastMessage( Consts.MSG_END_ANIM_ONCE, name );
		}
	}
	
	/// <summary>
	/// Callers set the new current state after this call, so without blend mode the end message is
	/// scheduled for the outgoing clip.
	/// </summary>
	protected void crossFadeShort( AnimationState anim, float fade )
	{
		if(!weaponTrailsEnabled)
		{
			_animation.CrossFade( anim.name, fade );
			StopCoroutine( "playAnimOneTimeOnCharacterAndChild" );
			if(getCurrentAnimState() != null)
			{
				StartCoroutine( playAnimOneTimeOnCharacterAndChild( getCurrentAnimState().name, fade ) ); 
			}
		}
		else
		{
			int layer = anim.layer;
			// A clip already fading in or playing on its layer is left untouched.
			foreach (AnimationState state in allPlayingAnimations)
			{
				if( state.layer == layer && state == anim ) return;
			}
			
			crossFadeTimes[ layer ] = fade;
			
			// Play animation on same layer - make them fade out
			
			foreach (KeyValuePair< int, BetterList<AnimationState> > pair in playingAnimations )
			{
				for( int i = 0; i < pair.Value.size; ++i )
				{
					if(anim.name == pair.Value[i].name)
					{
						pair.Value.RemoveAt(i);
						for (int j = 0; j < allPlayingAnimations.size; j++)
						{
							if(allPlayingAnimations[j].layer == layer)
							{
								pair.Value.Add(allPlayingAnimations[ j ]);
								allPlayingAnimations.RemoveAt(j);
								j--;
							}
						}
						allPlayingAnimations.Add(anim);
						return;
					}
				}
			}
			
			// Otherwise the first playing clip of this layer moves to the fade-out list.
			for (int i = 0; i < allPlayingAnimations.size; i++)
			{
				if( allPlayingAnimations[i].layer == layer )
				{
					if( !playingAnimations.ContainsKey( layer ) )
						playingAnimations[ layer ] = new BetterList<AnimationState>();
					playingAnimations[layer].Add(allPlayingAnimations[ i ]);
					allPlayingAnimations.RemoveAt(i);
					break;
				}
			}
			
			// A fresh play drops the layer's queue. When this runs from the queue hand-over, it
			// also discards any clips still queued behind the one just dequeued.
			if( queuedAnimations.ContainsKey( layer ) )
			{
				queuedAnimations.Remove( layer );
			}
			
			// The clip starts at weight 0 and time 0 on its layer's playhead, then ramps up in
			// updateAllPlaingAnimationWieghts.
			anim.weight = 0.0f;
			timeLayer[ layer ] = anim.time = 0.0f;
			anim.enabled = true;
			allPlayingAnimations.Add(anim);
		}
	}
	
	/// <summary>
	/// Without blend mode, Unity queues a copy and its start is reset. In blend mode the clip waits
	/// in its layer's queue until a one-shot clip on that layer finishes.
	/// </summary>
	protected void crossFadeQueued( AnimationState anim, float fade )
	{
		if(!weaponTrailsEnabled)
		{
			_animation.CrossFadeQueued( anim.name, fade ).normalizedTime = 0.0f;
		}
		else
		{
			int layer = anim.layer;
			
			if( !queuedAnimations.ContainsKey( layer ) )
				queuedAnimations[ layer ] = new Queue<QueuedAnimation>();
			
			QueuedAnimation queuedAnimation;
			queuedAnimation.animationState = anim;
			queuedAnimation.fade = fade;
			queuedAnimations[ layer ].Enqueue( queuedAnimation );
		}
	}
	
	/// <summary>
	/// Moves the clip from the playing list to its layer's fade-out list with the given fade time;
	/// it does nothing if the clip is not playing.
	/// </summary>
	protected void removeFromPlayingAnimations( AnimationState anim, float fade )
	{
		int layer = anim.layer;
		for (int i = 0, iMax = allPlayingAnimations.size; i < iMax; ++i)
		{
			if( allPlayingAnimations[i].layer == layer && allPlayingAnimations[i] == anim )
			{
				allPlayingAnimations.RemoveAt(i);
				if( !playingAnimations.ContainsKey( layer ) )
					playingAnimations[ layer ] = new BetterList<AnimationState>();
				crossFadeTimes[ layer ] = fade;
				playingAnimations[ layer ].Add( anim );
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs after Unity's own animation update each frame, and only in game and in blend mode.
	/// </summary>
	protected void LateUpdate()
	{ 
		if( !GameController.IsGame() )
		{
			return;
		}
		
		if (weaponTrailsEnabled == false)
			return;
		
		if (gatherDeltaTimeAutomatically)
			UNITY_FRAMETIME = Mathf.Clamp(Time.deltaTime, 0.0f, 0.066f);
		
		updateAnimations();
	}
	
	/// <summary>
	/// With a fade of 0.1 and a 0.003 sub-step, the weight drops by 0.03 per step, reaching 0 after
	/// about 34 steps. Its time advances on its own, apart from the layer playhead.
	/// </summary>
	private bool changeAnimWeightLayer( AnimationState anim, float delta )
	{
		anim.weight -= delta / crossFadeTimes[ anim.layer ];
		anim.time += delta * anim.speed;
		
		if( anim.weight <= 0 )
		{
			if( bc.IsVisibleNow )
			{
				bc.BroadcastMessage( Consts.MSG_END_ANIM_ONCE, anim.name );
			}
			// Returning true tells updateAnimations to remove the clip from the fade-out list.
			anim.enabled = false;
			return true;
		}
		return false;
	}
	
	private void updateAllPlaingAnimationWieghts( float delta )
	{
		int layer = 0;
		
		AnimationState anim;
		for (int i = 0, iMax = allPlayingAnimations.size; i < iMax; ++i)
		{
			anim = allPlayingAnimations[i];
			layer = anim.layer;
			
			// A finished one-shot clip (wrap mode Default, Once or ClampForever) hands over to the
			// next queued clip on its layer.
			// crossFadeShort removes the finished clip from allPlayingAnimations, so i is stepped
			// back to revisit the same index.
			if ((anim.wrapMode == WrapMode.Default || anim.wrapMode == WrapMode.Once ||  anim.wrapMode == WrapMode.ClampForever ) && anim.normalizedTime >= 1.0f)
			{
				if (queuedAnimations.ContainsKey(layer) && queuedAnimations[ layer ].Count > 0)
				{
					QueuedAnimation queuedAnimation = queuedAnimations[ layer ].Dequeue();
					queuedAnimation.animationState.normalizedTime = 0;
					crossFadeShort( queuedAnimation.animationState, queuedAnimation.fade );
					
					if (queuedAnimations.ContainsKey(layer) && queuedAnimations[ layer ].Count == 0)
					{
						queuedAnimations.Remove(layer);
					}
					
					i--;
					
					continue;
				}
			}

			// With a fade of 0.1 and a 0.003 sub-step, the weight rises by 0.03 per step and is
			// capped at 1.
			anim.weight = Mathf.Clamp( anim.weight + delta / crossFadeTimes[ layer ], 0.0f, 1.0f );
			// Every clip on the layer adds to and reads the same playhead.
			timeLayer[ layer ] += delta * anim.speed;
			anim.time = timeLayer[ layer ];
		}
	}
	
	private void updateAnimations()
	{
		// Trails need fine sampling for smooth ribbons, so the small sub-step is used while any
		// trail is active; otherwise one step covers the whole frame.
		if (isAnyAnimationActive())
		{
			UNITY_CACHED_FRAMETIME = CROSSFADE_FRAMETIME;
		}
		else
		{
			UNITY_CACHED_FRAMETIME = Time.deltaTime;
		}
		
		// A zero sub-step with a positive frame step would never let the loop below end.
		if (UNITY_FRAMETIME > 0 && UNITY_CACHED_FRAMETIME > 0)
		{
			curAngle = transform.eulerAngles;
			curPosition = transform.position;

			while(ANIM_TIMER < UNITY_FRAMETIME)
			{
				ANIM_TIMER += UNITY_CACHED_FRAMETIME;
				foreach (KeyValuePair< int, BetterList<AnimationState> > pair in playingAnimations )
				{
					for (int i = 0; i < pair.Value.size; ++i)
					{
						if(changeAnimWeightLayer(pair.Value[i], UNITY_CACHED_FRAMETIME))
						{
							pair.Value.RemoveAt(i);
							i--;
						}
					}
				}
				updateAllPlaingAnimationWieghts(UNITY_CACHED_FRAMETIME);
			
				// Fraction of the frame covered so far, for example 0.012 of 0.033 gives about
				// 0.36 of the way from the last pose.
				LAST_ANIM_TIME = ANIM_TIMER / UNITY_FRAMETIME;
				
				transform.eulerAngles = new Vector3(Mathf.LerpAngle(lastAngle.x, curAngle.x, LAST_ANIM_TIME),
					Mathf.LerpAngle(lastAngle.y, curAngle.y, LAST_ANIM_TIME),
					Mathf.LerpAngle(lastAngle.z, curAngle.z, LAST_ANIM_TIME));
	
				transform.position = Vector3.Lerp(lastPosition, curPosition, LAST_ANIM_TIME);
				
				// Applies the weights and times set manually above, since automatic playback was
				// turned off in Awake.
				_animation.Sample();
				for (int i = 0, iMax = weaponTrails.size; i < iMax; ++i)
				{
					if(weaponTrails[ i ].time > 0)
					{
						// Each trail is fed the sub-step's time inside the frame, so its points
						// line up with the sampled pose.
						weaponTrails[ i ].updateTrail((Time.time - UNITY_FRAMETIME + ANIM_TIMER));
					}
					else
					{
						weaponTrails[ i ].activate(false);
					}
				}
			}
			// Keeps the overshoot so sub-steps stay on a fixed grid across frames.
			ANIM_TIMER -= UNITY_FRAMETIME;
	
			// Restores this frame's real pose after the interpolated sub-steps and stores it as
			// the starting pose for the next frame.
			transform.position = curPosition;
			transform.eulerAngles = curAngle;
			
			lastPosition = curPosition;
			lastAngle = curAngle;
			
			for (int i = 0, iMax = weaponTrails.size; i < iMax; ++i)
			{
				if(weaponTrails[ i ].time > 0)
				{
					weaponTrails[ i ].updateLastFrame(Time.time, UNITY_FRAMETIME);
				}
			}
		}
	}
	
	/// <summary>
	/// True when any registered trail has time left, which selects the fine sub-step.
	/// </summary>
	private bool isAnyAnimationActive()
	{
		for (int i = 0, iMax = weaponTrails.size; i < iMax; ++i)
		{
			if(weaponTrails[i].time > 0)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Prunes trails whose objects were destroyed while scanning, and returns the first one with
	/// the name, or null.
	/// </summary>
	private WeaponTrail getTrailByName( string name )
	{
		for (int i = 0; i < weaponTrails.size; ++i)
		{
			if((weaponTrails[i] as Object) == null)
			{
				weaponTrails.RemoveAt(i);
				--i;
				continue;
			}
			if(weaponTrails[i].name == name)
			{
				return weaponTrails[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reuses the named trail, or instantiates its prefab, attaches it to the data's socket, adds
	/// the component and registers it before activating.
	/// </summary>
	public void activateTrail( WeaponTrailData data )
	{
		WeaponTrail weaponTrail = getTrailByName( data.name );
		if (( weaponTrail as Object ) == null)
		{
			GameObject go = Instantiate( data.trailPrefab as GameObject ) as GameObject;
			bc.ObjectSocketSystem.Attach( data.socket, go );
			weaponTrail = go.AddComponent<WeaponTrail>();
			weaponTrails.Add( weaponTrail );
		}
		weaponTrail.activate( data );
	}
	
	public void deactivateTail( WeaponTrailData data )
	{
		WeaponTrail weaponTrail = getTrailByName( data.name );
		if (weaponTrail as Object != null)
		{
			weaponTrail.deactivate();
		}
	}
	
	public void clearAllTails( WeaponTrailData data )
	{
		WeaponTrail weaponTrail = getTrailByName( data.name );
		if (weaponTrail as Object != null)
		{
			weaponTrail.clearMesh();
		}
	}
	
	/// <summary>
	/// Zeroes the shared count for all instances; the per-instance shares are left as they are.
	/// </summary>
	public static void resetPlayingAnimationsOnce()
	{
		playingAnimationsOnce = 0;
	}
}
