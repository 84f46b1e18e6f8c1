using System;
using System.Collections;

/// <summary>
/// Scoreboard entry read from and written to a Hashtable; FromJson leaves any field whose key is
/// absent at its prior value.
/// </summary>
public class UserScoreboard : JsonInterface {
    public int rank;
    public int score;
    public string displayName;
    public int wins;
    public int losses;
    public int trophies;

    public UserScoreboard() { }
    public UserScoreboard(Hashtable json) : base(json) { }

    public override void FromJson(Hashtable json) {
        // Values are unboxed with a direct cast, so a stored value of another numeric type throws
        // InvalidCastException.
        if(json.Contains(EB.ac.lk(1168639205)))
            this.rank = (int)json[EB.ac.lk(1168639205)];

        if(json.Contains(EB.ac.lk(1168675425)))
            this.score = (int)json[EB.ac.lk(1168675425)];

        if(json.Contains(EB.ac.lk(1168675204)))
            this.displayName = (string)json[EB.ac.lk(1168675204)];

        if(json.Contains(EB.ac.lk(1168639496)))
            this.wins = (int)json[EB.ac.lk(1168639496)];

        if(json.Contains(EB.ac.lk(1168639735)))
            this.losses = (int)json[EB.ac.lk(1168639735)];

        if(json.Contains(EB.ac.lk(1168675401)))
            this.trophies = (int)json[EB.ac.lk(1168675401)];
    }

    /// <summary>
    /// Writes every field, including a null displayName, under the same keys FromJson reads.
    /// </summary>
    public override void ToJsonObject(Hashtable json) {
        json[EB.ac.lk(1168639205)] = this.rank;
        json[EB.ac.lk(1168675425)] = this.score;
        json[EB.ac.lk(1168675204)] = this.displayName;
        json[EB.ac.lk(1168639496)] = this.wins;
        json[EB.ac.lk(1168639735)] = this.losses;
        json[EB.ac.lk(1168675401)] = this.trophies;
    }
}
