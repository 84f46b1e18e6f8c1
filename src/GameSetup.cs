/*
 * Holds two maximum stats, MAX_HP and MAX_MP, and copies them to and from a Hashtable through the
 * JsonInterface overrides.
 */
using System;
using System.Collections;

public class GameSetup : JsonInterface
{
    public int MAX_HP;
    public int MAX_MP;

    public GameSetup()
    {
    }

    public GameSetup(Hashtable hash)
        : base(hash)
    {
    }

    /// <summary>
    /// An absent key leaves its field unchanged; a present one must hold a boxed int, or the cast
    /// throws.
    /// </summary>
    public override void FromJson(Hashtable hash)
    {
        if (hash.Contains("MAX_HP"))
        {
            this.MAX_HP = (int)hash["MAX_HP"];
        }
        if (hash.Contains("MAX_MP"))
        {
            this.MAX_MP = (int)hash["MAX_MP"];
        }
    }

    public override void ToJsonObject(Hashtable hash)
    {
        hash["MAX_HP"] = this.MAX_HP;
        hash["MAX_MP"] = this.MAX_MP;
    }
}
