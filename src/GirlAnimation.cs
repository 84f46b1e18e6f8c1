/*
 * Drives a character's Animator. A repeating timer picks a random idle variant, press handlers
 * cycle through the spin and tap variants, and Update reads the current state of the base layer
 * and the tap layer each frame. Once the animator has reached the matching states, Update clears
 * the SpecReset, IdleSpin and CastWheel bools, so each works like a one-shot trigger. The press
 * handlers act only while the base layer is outside the idle states.
 */
using UnityEngine;

public class GirlAnimation : MonoBehaviour
{
	private Animator _animator;

	private AnimatorStateInfo _animState;
	private AnimatorStateInfo _animTapState;
	public  AnimatorStateInfo _animSpecState;

	private bool _isIdle;
	private bool _isSpin;
	private bool _isSpecState;

	public float changeInterval = 3f;
	public int tapLayerIndex;
	public int numberOfIdleStates = 7;
	public int numberOfSpinStates = 2;
	public int numberOfNoStates = 2;

	private int _current = 1;
	private int _currentSpin = 1;
	private int _currentNo = 1;

	private int _tapLayerTapRun;
	private int _tapLayerSpinRun;
	private int _tapLayerNoRun;

	public float wheelDelay = 1.5f;

	static public bool spin = false;
	static public bool tap = false;
	static public float angle = 0f;

	// hash values for state transitions
	static int _idle = Animator.StringToHash("base.Idle");
	static int _idleSpin = Animator.StringToHash("base.IdleSpin");
	static int _idleNo = Animator.StringToHash("base.IdleNo");
	static int _idleSpecial = Animator.StringToHash("base.IdleSpecial");
	static int _stateReset = Animator.StringToHash("base.Reset");

	void Start ()
	{
		_animator = gameObject.GetComponent<Animator>();

		// Tap-layer hashes are built from the layer's name at runtime because full-path hashes
		// include it; tapLayerIndex must be set before Start runs.
		_tapLayerTapRun = Animator.StringToHash(_animator.GetLayerName(tapLayerIndex) + ".Touch");
		_tapLayerSpinRun = Animator.StringToHash(_animator.GetLayerName(tapLayerIndex) + ".Spin");
		_tapLayerNoRun = Animator.StringToHash(_animator.GetLayerName(tapLayerIndex) + ".No");

		// Calls GetRandomIdle at once and then every changeInterval seconds; changing
		// changeInterval after Start has no effect on this timer.
		InvokeRepeating("GetRandomIdle", 0, changeInterval);
	}

	void Update ()
	{
		_animState = _animator.GetCurrentAnimatorStateInfo(0);
		_animTapState = _animator.GetCurrentAnimatorStateInfo(tapLayerIndex);

		if( _animState.nameHash == _idleSpin || _animState.nameHash == _idle || 
				_animState.nameHash == _idleNo || _animState.nameHash == _idleSpecial)
		{
			_isIdle = true;
		}
		else
		{
			_isIdle = false;
		}

		if( _animTapState.nameHash == _tapLayerTapRun || _animTapState.nameHash == _tapLayerSpinRun || _animTapState.nameHash == _tapLayerNoRun)
		{
			_isSpin = true;
		}
		else
		{
			_isSpin = false;
		}

		if(_animState.nameHash == _stateReset)
		{
			_isSpecState = true;
		}
		else
		{
			_isSpecState = false;
		}

		if (_isSpecState)
		{
			_animator.SetBool("SpecReset", false);
		}

		if (_isIdle)
		{
			_animator.SetBool("IdleSpin", false);
		}

		if (_isSpin)
		{
			_animator.SetBool("CastWheel", false);
		}
	}

	public void PressOnGirl_Wheel()
	{
		if (!_isIdle)
		{
			// Cycles through 1 to numberOfSpinStates; with 2 states the values go 1, 2, 1, 2.
			_currentSpin = _currentSpin + 1;
			if(_currentSpin > numberOfSpinStates)
				_currentSpin = 1;
			_animator.SetInteger("PickedNoSpin", _currentSpin);
			_animator.SetBool("IdleSpin", true);
		}
	}

	public void PressOnGirl_Tap(float angle)
	{
		if (!_isIdle && !_isSpin)
		{
			// Cycles the tap variant the same way as the spin variant, wrapping after
			// numberOfNoStates.
			_currentNo = _currentNo + 1;
			if(_currentNo > numberOfNoStates)
				_currentNo = 1;
			_animator.SetInteger("PickedNo", _currentNo);
			_animator.SetBool("CastWheel", true);
			_animator.SetFloat("RotationAngle", angle);
		}
	}

	void GetRandomIdle()
	{
		// Unity's integer Random.Range excludes its upper bound, so with numberOfIdleStates 7 this
		// picks a value from 1 to 6.
		_current = Random.Range(1, numberOfIdleStates);
		_animator.SetInteger("PickedIdle", _current);
    }

	public void ResetToIdle()
	{
		_animator.SetBool("SpecReset", true);
	}
}
