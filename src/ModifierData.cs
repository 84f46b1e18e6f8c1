using System.Collections.Generic;

// Holds all parameters that could be passed to pillar
public class ModifierData
{
    // Additions to the base value, percent additions, a factor, and additions to the final value;
    // the _scaled ones are multiplied by the value's reinforcement before they apply.
    public int int_base;
    public int int_mult1;
    public double int_mult2 = 1.0;
    public int int_final;
    public int int_base_scaled;
    public int int_mult1_scaled;
    public double double_mult2_scaled = 1.0;
    public int int_final_scaled;
    public bool immunityToInvulnerability;
    public List<AbilityEffect> effects = new List<AbilityEffect>();

    /// <summary>
    /// Restores the construction defaults: zero additions, factors of 1.0, no immunity. effects is
    /// cleared in place, so holders of the list see it empty.
    /// </summary>
    public void ClearModifiers()
    {
        int_base = 0;
        int_mult1 = 0;
        int_mult2 = 1.0;
        int_final = 0;
        int_base_scaled = 0;
        int_mult1_scaled = 0;
        double_mult2_scaled = 1.0;
        int_final_scaled = 0;
        immunityToInvulnerability = false;
        effects.Clear();
    }

    /// <summary>
    /// The flat amount the modifier adds (base and final additions, scaled ones at a reinforcement
    /// of 1); for a stat with no base of its own, such as a defence, this is the stat's value.
    /// </summary>
    public int number
    {
        get { return int_base + int_base_scaled + int_final + int_final_scaled; }
    }

    /// <summary>
    /// True when the modifier lowers what it modifies: a negative flat or percent addition, or a
    /// factor below 1.
    /// </summary>
    public bool isLessThanBase
    {
        get { return number < 0 || int_mult1 + int_mult1_scaled < 0 || int_mult2 * double_mult2_scaled < 1.0; }
    }
}
