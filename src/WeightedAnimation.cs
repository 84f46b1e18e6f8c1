/*
 * Serializable pairing of an animation name with an integer weight.
 */
using System;

[Serializable]
public class WeightedAnimation
{
  public string animation;

  public int weight;
}
