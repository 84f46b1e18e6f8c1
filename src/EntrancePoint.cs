/*
 * Adds no members to BaseUnit, so it behaves as one under its own type.
 */
using UnityEngine;

public class EntrancePoint : BaseUnit
{
	
}
