using UnityEngine;using System.Collections;using System.Collections.Generic;public partial class DailyQuestsCompletedPopup:MonoBehaviour{public UITexture questIcon;public UILabel titleQuest;public UILabel eloLable;public UILabel coinsLabel;bool clicked;BetterList<DailyQuest>completedQuests=new BetterList<DailyQuest>();void ShowQuest(DailyQuest quest){if(quest==null)return;titleQuest.text=quest.title;eloLable.text=quest.reward.elo.ToString();coinsLabel.text=quest.reward.coins.ToString();ResourcesHelper.UpdateTexture(questIcon,quest.icon);}public void Show(List<DailyQuest>
quests){completedQuests.Clear();shownIndex=0;StopCoroutine(StringTable.Get(1168686303));foreach(DailyQuest quest in quests){if(quest.progress==quest.target)completedQuests.Add(quest);}if(completedQuests!=null&&completedQuests.size>0)StartCoroutine(StringTable.Get(1168686303));}IEnumerator SC_ShowingQuests(){yield
return null;var duration=3f;var startTime=Time.realtimeSinceStartup;var elapsed=0f;clicked=false;for(int i=0;i<completedQuests.size;i++){EventDelegate.Add(TweenAlpha.Begin(gameObject,0.3f,0).onFinished,ShowNextQuest,true);startTime=Time.realtimeSinceStartup;elapsed=0f;clicked=false;while(elapsed<duration&&!clicked){elapsed=Time.realtimeSinceStartup-startTime;yield
return null;}}EventDelegate.Add(TweenAlpha.Begin(gameObject,0.3f,0).onFinished,HidePopup,true);}public
void SM_OnClick(){clicked=true;}}
public partial class DailyQuestsCompletedPopup
{
	int shownIndex;

	/// <summary>
	/// The coroutine Show starts and stops under its id's token: the completed quests shown one by one.
	/// </summary>
	IEnumerator _1168686303()
	{
		return SC_ShowingQuests();
	}

	/// <summary>
	/// Runs when the fade-out ends: puts the next completed quest on the popup and fades it back in.
	/// </summary>
	void ShowNextQuest()
	{
		if (shownIndex < completedQuests.size)
		{
			ShowQuest(completedQuests[shownIndex]);
			shownIndex++;
		}
		TweenAlpha.Begin(gameObject, 0.3f, 1f);
	}

	/// <summary>
	/// Runs when the last fade-out ends: the quests shown are acknowledged and the popup goes.
	/// </summary>
	void HidePopup()
	{
		foreach (DailyQuest quest in completedQuests)
		{
			CompleatedDailyQuestsContainer.Instance.CompletedQuests.Remove(quest);
		}
		completedQuests.Clear();
		Destroy(gameObject);
	}
}
