/*
 * Lazily created shared holder of completed daily quests; the first Instance read creates it with
 * an empty list, so CompletedQuests is non-null unless reassigned.
 */
using System.Collections.Generic;

public class CompleatedDailyQuestsContainer
{
    public List<DailyQuest> CompletedQuests;

    private static CompleatedDailyQuestsContainer _instance;
    public static CompleatedDailyQuestsContainer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CompleatedDailyQuestsContainer();
                _instance.CompletedQuests = new List<DailyQuest>();
            }

            return _instance;
        }
    }
}
