/*
 * Holds one trophy's code, texts, state, progress and rewards, reads and writes its JSON form, and
 * turns a rewards JSON string into Reward objects on demand. Setting rewardsString clears the
 * cached array, so the next rewardsFromString call parses the new text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class TrophyDetails : JsonInterface
{
	[XmlElement("Code")]
    public string trophyCode;

    [XmlElement("Title")]
    public string title;

    [XmlElement("Image")]
    public string icon;

	[XmlElement("Description")]
    public string description;

    [XmlElement("State")]
    public int state = 0;

    public int percent = 0;

    public int chipRedeemed;

    public bool isTopTen = false;

    /// <summary>
    /// Set by UserController once the server's copy of this trophy has been merged into the local one.
    /// </summary>
    public bool syncAchieved;

    /// <summary>
    /// When a match's reward lists this trophy as new: the time the server gave for it, and how
    /// many times it came with that reward.
    /// </summary>
    public string _LastTrophyTS;
    public int NewTrophiesCount;

    /// <summary>
    /// True once the player has earned the trophy (state 1); locked (0) and secret (2) ones are not.
    /// </summary>
    public bool IsOpened
    {
        get { return state == 1; }
    }

    private Reward[] _rewardsArr;
    private string _rewardsString = string.Empty;
    public string rewardsString
    {
        get { return _rewardsString; }
        set
        {
            _rewardsString = value;
            _rewardsArr = null;
        }
    }

    public Reward[] rewardsArr
    {
        // Callers can replace the cache but read it only through rewardsFromString.
        private get { return _rewardsArr; }
        set 
        {
            _rewardsArr = value;
           
        }
    }

    public Reward[] rewardsFromString ()
    {
        // An empty cached array counts as unparsed, so a string holding no rewards is parsed again
        // on each call.
        if (_rewardsArr == null || _rewardsArr.Length == 0)
        {
            object obj = MiniJSON.jsonDecode(_rewardsString);

            // An object maps product ID numbers to counts; for example {"3":50} gives one Reward
            // for product 3 with count 50. int.Parse throws on a key that is not a number.
            if (obj is Hashtable)
            {
                Hashtable hash = _rewardsString.hashtableFromJson();

                BetterList<Reward> list = new BetterList<Reward>();

                foreach (string key in hash.Keys)
                {
                    Reward reward = new Reward
                    {
                        product = ShopController.Instance.GetProduct((ShopController.ProductIDs)int.Parse(key)),
                            count = (int)hash[key]
                    };
                    list.Add(reward);
                }

                Reward[] arr = list.ToArray();

                _rewardsArr = arr == null ? new Reward[0] : arr;

            }
            else if (obj is ArrayList)
            {
                List<Reward> rewardsList = ((ArrayList)obj).toList<Reward>();
                Reward[] rewardsTemp = rewardsList.ToArray();
                _rewardsArr = rewardsTemp == null ? new Reward[0] : rewardsTemp;
            }
        }

        // When the text decodes to neither an object nor an array, the previous cache is returned,
        // and it can be null.
        return _rewardsArr;
    }

	/// <summary>
	/// Only keys present in the object are copied; the JSON key "chipReward" fills chipRedeemed.
	/// </summary>
	public override void FromJson(Hashtable json)
    {
		if (json.Contains("Code"))
	        this.trophyCode = (string)json["Code"];

        if (json.Contains("State"))
            this.state = (int)json["State"];

        if (json.Contains("percent"))
            this.percent = (int)json["percent"];

        if (json.Contains("chipReward"))
            this.chipRedeemed = (int)json["chipReward"];

        if (json.Contains("rewards"))
            this.rewardsString = (string)json["rewards"];
	}

    /// <summary>
    /// Writes the same five keys that FromJson reads, so these fields round-trip; title, icon,
    /// description and the other fields are not written.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["Code"] = this.trophyCode;

        json["State"] = this.state;

        json["percent"] = this.percent;

        json["chipReward"] = this.chipRedeemed;

        json["rewards"] = this.rewardsString;
    }
}
