/*
 * Maps one scoreboard entry between a Hashtable of JSON values and public fields. FromJson
 * overwrites a field only when its key is present, so any missing key leaves that field's earlier
 * value, or its default of zero or null. ToJsonObject writes all nine fields back, so reading its
 * output restores the same values. Six keys come from EB.ac.lk lookups and three are plain
 * literals.
 */
using System;
using System.Collections;

public class UserScoreboard : JsonInterface {
    public int Place;
    public int SkillRating;
    public string UserName;
    public int wins;
    public int losses;
    public int trophies;
    public int UserID;
    public int Level;
    /// <summary>
    /// The rank band the skill rating falls in; it names the rank's title and icon.
    /// </summary>
    public int RatingLevel;

    /// <summary>
    /// Leaves every field at its default: zero for the numbers and null for UserName.
    /// </summary>
    public UserScoreboard() { }
    public UserScoreboard(Hashtable json) : base(json) { }

    /// <summary>
    /// Each numeric field is unboxed with a direct (int) cast, so the stored value must be a boxed
    /// int. Any other numeric type, such as a long or double, throws InvalidCastException.
    /// </summary>
    public override void FromJson(Hashtable json) {
        // Contains and the indexer look up the same key, so a key that is present but maps to null
        // fails on the cast rather than being skipped.
        if(json.Contains(EB.ac.lk(1168639205)))
            this.Place = (int)json[EB.ac.lk(1168639205)];

        if(json.Contains(EB.ac.lk(1168675425)))
            this.SkillRating = (int)json[EB.ac.lk(1168675425)];

        if(json.Contains(EB.ac.lk(1168675204)))
            this.UserName = (string)json[EB.ac.lk(1168675204)];

        if(json.Contains(EB.ac.lk(1168639496)))
            this.wins = (int)json[EB.ac.lk(1168639496)];

        if(json.Contains(EB.ac.lk(1168639735)))
            this.losses = (int)json[EB.ac.lk(1168639735)];

        if(json.Contains(EB.ac.lk(1168675401)))
            this.trophies = (int)json[EB.ac.lk(1168675401)];

        if(json.Contains("id"))
            this.UserID = (int)json["id"];

        if(json.Contains("level"))
            this.Level = (int)json["level"];

        if(json.Contains("rank"))
            this.RatingLevel = (int)json["rank"];
    }

    /// <summary>
    /// Writes every field, including a null UserName, under the same keys FromJson reads.
    /// </summary>
    public override void ToJsonObject(Hashtable json) {
        json[EB.ac.lk(1168639205)] = this.Place;
        json[EB.ac.lk(1168675425)] = this.SkillRating;
        json[EB.ac.lk(1168675204)] = this.UserName;
        json[EB.ac.lk(1168639496)] = this.wins;
        json[EB.ac.lk(1168639735)] = this.losses;
        json[EB.ac.lk(1168675401)] = this.trophies;
        json["id"] = this.UserID;
        json["level"] = this.Level;
        json["rank"] = this.RatingLevel;
    }
}
