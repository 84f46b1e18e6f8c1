/*
 * Adds no members and behaves as BoostUnit under its own type.
 */
using UnityEngine;

public class VictoryBoost : BoostUnit 
{
    public VictoryBoost() { }
}
