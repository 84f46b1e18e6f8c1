/*
 * A lazily loaded singleton that holds the team list, deserialized from an XML resource whose root
 * element is "Config". On first access it records each team's name key under the suffixed sku in
 * BaseProductConfig.nameIDs. Only in play mode does it also append ShopController.skuSuffix to
 * each sku, so runtime sku lookups expect suffixed values. Lookups scan the list in order and
 * return the first match or null. CheckGlory compares owned teams with a comma-separated list kept
 * in prefs, and IsTeamNew reports what that comparison found.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class TeamsConfig
{
    private static TeamsConfig _Instance = null;

    public static TeamsConfig Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new TeamsConfig();
                var load = ResourcesHelper.Load("Configs/Shop/Teams/TeamsConfig", typeof(TextAsset)) as TextAsset;

                XmlSerializer serializer = new XmlSerializer(typeof(TeamsConfig), new XmlRootAttribute("Config"));
                using (System.IO.TextReader reader = new System.IO.StringReader(load.text))
                {
                    _Instance = serializer.Deserialize(reader) as TeamsConfig;
                }
                // The nameIDs key is always suffixed, even outside play mode where the sku itself
                // keeps no suffix.
                _Instance.Teams.ForEach(x =>
                {
                    BaseProductConfig.nameIDs[x.sku + ShopController.skuSuffix] = x.name;
                });

                if (Application.isPlaying)
                {
                    foreach (var x in _Instance.Teams)
                    {
                        x.sku = x.sku + ShopController.skuSuffix;
                    }
                }
            }
            return _Instance;
        }
    }

    [XmlArray("Teams"), XmlArrayItem("Team")]
    public List<TeamConfig> Teams = new List<TeamConfig>();

    public TeamConfig getTeamById(int id)
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            if (Teams[i].id == id)
                return Teams[i];
        }
        return null;
    }

    /// <summary>
    /// For a known team whose consumable is 0, this returns the first team whose bundle_id equals
    /// the given id. In every other case it returns the getTeamById result, which may be null.
    /// </summary>
    public TeamConfig getTeamByBundleId(int id)
    {
        TeamConfig teamConfig = getTeamById(id);
        if (teamConfig != null && teamConfig.consumable == 0)
        {
            for (int i = 0; i < Teams.Count; i++)
            {
                if (Teams[i].bundle_id == id)
                {
                    return Teams[i];
                }
            }
        }
        return teamConfig;
    }

    public TeamConfig getTeamBySku(string sku)
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            if (Teams[i].sku == sku)
                return Teams[i];
        }
        return null;
    }

    public int GetRandomFreeTeam()
    {
        List<TeamConfig> configs = Teams.FindAll(x => ShopController.Instance.IsProductInInventory(x.sku));
        // The integer Range excludes its maximum, so any owned index from 0 to Count-1 can be
        // picked. The method returns 0 when no team is owned.
        return configs.Count > 0 ? configs[UnityEngine.Random.Range(0, configs.Count)].id : 0;
    }

    public int NumberNotBoughtTeams()
    {
        // Counts teams whose config consumable is 1, leaving out those whose product is a
        // consumable with zero quantity.
        List<TeamConfig> configs = Teams.FindAll(x => x.consumable == 1 && !(ShopController.Instance.GetProduct(x.sku).quantity == 0 && ShopController.Instance.GetProduct(x.sku).consumable == 1));
        return configs.Count;
    }

    public List<TeamConfig> BoughtTeams()
    {
        // Here "bought" means only that the config's consumable is 1; the inventory is not
        // checked.
        List<TeamConfig> configs = Teams.FindAll(x => x.consumable == 1);
        return configs;
    }

    public int BoughtTeamsCount()
    {
        List<TeamConfig> configs = Teams.FindAll(x => x.consumable == 1);
        return configs.Count;
    }

    public TeamConfig getTeamByNameKey(string name_key)
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            if (Teams[i].name == name_key)
                return Teams[i];
        }
        return null;
    }

    public int GetCount()
    {
        return Teams.Count;
    }

    /// <summary>
    /// The team at that place in the config's list, or null when the index is out of range.
    /// </summary>
    public TeamConfig GetTeamSetup(int teamIndex)
    {
        if (teamIndex < 0 || teamIndex >= Teams.Count)
            return null;
        return Teams[teamIndex];
    }

    public void UpdateTeams()
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            Teams[i].UpdateData();
        }
    }

    private const string PREFS_KEY_SEEN_TEAMS = "SeenTeams";

    /// <summary>The skus of the teams the last CheckGlory found owned but not seen before.</summary>
    private List<string> newTeams = new List<string>();

    /// <summary>
    /// Finds the teams owned now that were not owned at the previous check (they are shown as new
    /// in the setup), then remembers every owned team as seen.
    /// </summary>
    public void CheckGlory()
    {
        // With nothing saved yet, no owned sku matches the split list, so every owned team counts
        // as new.
        List<string> seen = new List<string>(PlayerPrefsExt.GetString(PREFS_KEY_SEEN_TEAMS, string.Empty).Split(','));
        List<string> owned = Teams.FindAll(x => ShopController.Instance.IsProductInInventory(x.sku)).ConvertAll(x => x.sku);
        newTeams = owned.FindAll(sku => !seen.Contains(sku));
        // The saved list is overwritten with the currently owned teams only. A team that drops out
        // and is owned again later counts as new once more.
        PlayerPrefsExt.SetString(PREFS_KEY_SEEN_TEAMS, string.Join(",", owned.ToArray()));
        PlayerPrefsExt.Save();
    }

    /// <summary>True when the last CheckGlory found the team newly owned.</summary>
    public bool IsTeamNew(string sku)
    {
        return newTeams.Contains(sku);
    }
}
