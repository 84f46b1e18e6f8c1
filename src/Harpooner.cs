/*
 * A Character whose special attack is the harpoon pull state.
 */
using UnityEngine;



public class Harpooner : Character
{
	void Awake () 
	{
        stateSpecialAttack = new HarpoonerSpecialAttackState();
        base.Awake();
	}
}
