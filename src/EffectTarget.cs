/// <summary>
/// One target of an effect: a tile, a unit or any object, plus a damage amount. MakeCopy returns a
/// new target with the same four values, sharing the references.
/// </summary>
public class EffectTarget
{
    public Tile tile;       // = null
    public BaseUnit unit; // = null
    public object obj;   // = null
    public float dmg;     // = 0f

    public EffectTarget MakeCopy()
    {
        EffectTarget target = new EffectTarget();
        target.tile = tile;
        target.unit = unit;
        target.obj = obj;
        target.dmg = dmg;
        return target;
    }
}
