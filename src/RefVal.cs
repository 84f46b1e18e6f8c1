/*
 * Wraps a numeric value with its effect type so holders share one mutable instance.
 */
using UnityEngine;

public class RefVal
{
    public double Value;
    public AbilityEffectType EffectType;
};
