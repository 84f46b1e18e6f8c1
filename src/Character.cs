/*
 * Declares a character type that adds nothing to BaseCharacter.
 */
using UnityEngine;

public class Character : BaseCharacter
{
}
