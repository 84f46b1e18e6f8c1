using System.Collections.Generic;

// Holds all parameters that could be passed to pillar
public class ModifierData
{
    public int AttackBonus;
    public int DefenseBonus;
    public int HealthBonus;
    public int SpeedBonus;
    public int RangeBonus;
    public int CostBonus;
    public bool IsActive;
    public double AttackMultiplier = 1.0;
    public double HealthMultiplier = 1.0;
    public List<AbilityEffect> Effects = new List<AbilityEffect>();

    /// <summary>
    /// Restores the construction defaults: zero bonuses, multipliers of 1.0, inactive. Effects is
    /// cleared in place, so holders of the list see it empty.
    /// </summary>
    public void Reset()
    {
        AttackBonus = 0;
        DefenseBonus = 0;
        AttackMultiplier = 1.0;
        HealthBonus = 0;
        SpeedBonus = 0;
        RangeBonus = 0;
        HealthMultiplier = 1.0;
        CostBonus = 0;
        IsActive = false;
        Effects.Clear();
    }
}
