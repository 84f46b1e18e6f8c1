/*
 * A Character that uses CaptainSpecialAttackState, assigned before base.Awake(); that state reads
 * and clears the moveHook flag.
 */
using UnityEngine;

public class Captain : Character
{	
	public Transform hook;
	
	public bool moveHook {
		get {
			return _moveHook;
		}
		set {
			_moveHook = value;
		}
	}
	bool _moveHook;
	
	/////////////////////////////////////////////////////
	
	void Awake()
	{
		stateSpecialAttack = new CaptainSpecialAttackState();
		
		base.Awake();
	}		
}
