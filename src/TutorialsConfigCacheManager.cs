/*
 * Keeps the tutorial list loaded from Configs/TUTORIALS and the ids of completed tutorials, which
 * are stored per user under WON_TUTORIALS. Instance creates the single instance on first access
 * and loads both. The list order defines the tutorial sequence used by GetNextTutorialsUID and
 * IsLastTutorial. MarkCompleted saves the completed ids and may report a tutorial achievement to
 * the server.
 */
using System.Collections.Generic;

public class TutorialsConfigCacheManager
{
    private static TutorialsConfigCacheManager _instance;
    public List<TutorialConfig> Configs = new List<TutorialConfig>();
    private List<int> wonTutorials = new List<int>();

    /// <summary>
    /// Initialized on first use.
    /// </summary>
    public static TutorialsConfigCacheManager Instance
    {
        get
        {
            Initialize();
            return _instance;
        }
    }
    
    public static void Initialize()
    {
        if (_instance == null)
        {
            _instance = new TutorialsConfigCacheManager();
            _instance.LoadConfigs();
            _instance.LoadCompletedTutorials();
        }
    }

    public void ClearConfigs()
    {
        Configs.Clear();
    }

    public void LoadConfigs()
    {
        // The old list is cleared and then replaced, so a list obtained earlier from GetConfigs
        // ends up empty.
        Configs.Clear();
        ResourcesHelper.Init();

        Configs = ResourcesHelper.LoadJsonToList<TutorialConfig>("Configs/TUTORIALS");
    }
    
    public void AddConfig(TutorialConfig config) 
    {
        // Negative ids are logged and dropped.
        if (config.Uid >= 0) 
        {
            Configs.Add(config);
        } 
        else 
        {
            DebugUtils.LogError("Found tutorial config with incorrect ID");
        }
    }
    
    public int GetConfigCount()
    {
        return Configs.Count;
    }
    
    public List<TutorialConfig> GetConfigs()
    {
        return Configs;
    }
    
    public TutorialConfig GetTutorialByUID (int id)
    {
        for (int i = 0; i < Configs.Count; i++) 
        {
            if (Configs[i].Uid == id) 
            {
                return Configs[i];
            }
        }
        return null;
    }
    public void LoadCompletedTutorials()
    {
        if (!string.IsNullOrEmpty(PlayerPrefsExt.GetUserString("WON_TUTORIALS")))
        {
            wonTutorials = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(PlayerPrefsExt.GetUserString("WON_TUTORIALS")) );
        }
        else
        {
            wonTutorials = new List<int>();
        }
    }

    public int GetCompletedCount()
    {
        return wonTutorials.Count;
    }
    
    public int GetNextTutorialsUID (int id)
    {
        // The loop stops before the last entry so that i+1 stays in range. The last id, or an id
        // that is not found, yields -1.
        for (int i = 0; i < Configs.Count - 1; i++)
        {
            if (Configs[i].Uid == id)
            {
                return Configs[i+1].Uid;
            }
        }
        return -1;
    }
    public bool IsLastTutorial(int id)
    {
        // Needs at least one config, because an empty list makes this index throw.
        if ( Configs[Configs.Count - 1].Uid == id )
        {
            return true;
        }
        return false;
    }
    
    public void MarkCompleted (int id)
    {
        // Remove followed by Add keeps each id only once and moves it to the end, so marking an
        // already completed id does not change the count.
        wonTutorials.Remove(id);
        wonTutorials.Add(id);
        var finalCount = wonTutorials.Count;
        PlayerPrefsExt.SetUserString("WON_TUTORIALS", MiniJSON.jsonEncode(wonTutorials));
        PlayerPrefsExt.Save();
        // The achievement fires only when the count becomes exactly 10. With 9 stored, a new id
        // makes 10 and triggers it, while later ids give 11 or more and do not.
        if (NetworkController.IsAuthenticated && finalCount == 10 &&
            !UserController.Instance.IsTrophyEarned(Achievement.SUCCES_TUTORIALS))
        {
            AchievementsController.Instance.succesTutorials = 1;
            updateAchievementSetting();
        }
    }

    private void updateAchievementSetting()
    {
        var request = NetworkController.Instance.CreateRequest();
        request.AddParameter("data", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
        NetworkController.Instance.SendAchievementProgressOnCompleteTutorial(request);
        NetworkController.IsProfileDirty = true;
    }

    public bool IsCompleted(int uid)
    {
        for (int i = 0; i < wonTutorials.Count; i++)
        {
            if (wonTutorials[i] == uid)
            {
                return true;
            }
        }
        return false;
    }
}
