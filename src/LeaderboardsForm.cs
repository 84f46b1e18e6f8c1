/*
 * Shows a paged leaderboard of General, Friends or Weekly scores, together with the player's own
 * row. Enabling resets to the first page and runs ShowType, which clears the rows and calls
 * LoadLeaders. LoadLeaders either rebuilds the first page from a cache in PlayerPrefsExt or asks
 * NetworkController for a page, and the answer arrives in SetupData through the leaders-loaded
 * event. Each page is added as new rows under the grid, so "show more" appends rows while
 * switching type starts over.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardsForm : MonoBehaviour {
	public UITexture avatar;
	public GameObject leaderboardPrefab;

	public  UIGrid		leaderboardGrid;
	public  ProfileLeaderboardNew	myScoresLabel;
	/// <summary>
	/// Last type loaded; it is kept across enables, so the form reopens on the same board.
	/// </summary>
	private ScoreboardType type;

	/// <summary>
	/// Every row instantiated since the last ClearLeaders, across all pages, so they can be
	/// destroyed together.
	/// </summary>
	private BetterList<GameObject> cashedLeaderbords = new BetterList<GameObject>();
	private List<UserScoreboard> currLeaderbords = new List<UserScoreboard>();

	/// <summary>
	/// Offset of the page being loaded; 0 is the first page.
	/// </summary>
	private int skip = 0;

    public UIScrollView leaderboardsPanel;
    public GameObject showMoreButton;

	void OnEnable() {
        showMoreButton.SetActive(false);
        skip = 0;

        ClearLeaders();
        myScoresLabel.SetHero();
        
		OnProfileLoaded ();
		ShowType(type);
        // Each response replaces currLeaderbords with that page alone; earlier pages survive only
        // as rows already in the grid.
        Events.OnLeadersListLoaded.AddListener(SetupData);
	}
	void OnDisable() {
		Events.OnLeadersListLoaded.RemoveListener(SetupData);
	}
	
    void OnProfileLoaded() {
        avatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;

        if (avatar.material == null) {
            Material mat = new Material(avatar.shader);
            mat.mainTexture = avatar.mainTexture;
            avatar.material = mat;
        }

        avatar.material.SetColor("_TintColor", TeamHelper.GetTeamColor(Team.TEAM_1));
    }

    void SetupData(ScoreboardResponse response, ScoreboardType requestType) {
        if (response.myScore != null) {
            myScoresLabel.SetData(NetworkController.Instance.currentScoreboard.myScore);
        }

        currLeaderbords.Clear();
        currLeaderbords.AddRange(response.users);

        // Only the first page is cached: LoadLeaders shows the cache for the first page only.
        if (skip == 0) {
            SaveLeaderBoards(response, requestType);
        }
        ShowLeaderboards();

        leaderboardGrid.Reposition();
    }
    
   

	void ShowLeaderboards() {

		GameObject prefab = null;
		
		for(int i = 0, iMax = currLeaderbords.Count; i < iMax; i++) {
            prefab = (GameObject)GameObject.Instantiate(leaderboardPrefab);

            cashedLeaderbords.Add(prefab);

			prefab.transform.parent = leaderboardGrid.transform;

			prefab.GetComponent<ProfileLeaderboardNew>().SetData(currLeaderbords[i]);
            prefab.GetComponent<UIDragScrollView>().scrollView = leaderboardsPanel;
		}
		
        leaderboardGrid.Reposition();
	}

    void SaveLeaderBoards(ScoreboardResponse response, ScoreboardType requestType) {
        // Stored with DateTime.ToString and read back with Convert.ToDateTime, both using the
        // current culture.
        PlayerPrefsExt.SetString("LeaderboardsLastQueryTime" + requestType, DateTime.Now.ToString());
		// Every key ends with the type's name, so each board keeps its own time, list and own
		// score.
		PlayerPrefsExt.SetString("LeaderboardsList" + requestType, new ArrayList(currLeaderbords).toJson());
		
        if (response.myScore != null) {
            PlayerPrefsExt.SetString("LeaderboardsMyScore" + requestType, response.myScore.ToJsonString());
        }
        PlayerPrefsExt.Save();
	}

	void ScrollToTop() {
		leaderboardsPanel.ResetPosition();
        // Unsubscribes itself so that each ShowType scrolls to the top on one reposition only.
        leaderboardGrid.onReposition -= ScrollToTop;
	}

	public void ClearLeaders() {
		for(int i = 0; i < cashedLeaderbords.size; i++) {
			// Detached first because Destroy takes effect at the end of the frame; a Reposition in
			// the same frame then leaves out the old rows.
			cashedLeaderbords[i].transform.parent = null;
			Destroy(cashedLeaderbords[i]);
		}
		
		cashedLeaderbords = new BetterList<GameObject>();

        leaderboardsPanel.ResetPosition();
	}

	public void ShowType(ScoreboardType type) {
		
		// Clear the list to adjust to the number of records and filter
		ClearLeaders();

		// Fill the List at the server response
		myScoresLabel.SetUserId(PlayerPrefsExt.GetString("user_id"));

		
		LoadLeaders(type);

        leaderboardGrid.onReposition += ScrollToTop;
	}

    public void LoadLeaders(ScoreboardType type) {
		// Stored so that SM_ShowMore loads more of the same board.
		this.type = type;

        DateTime lastLeaderboardsDate = (string.IsNullOrEmpty(PlayerPrefsExt.GetString("LeaderboardsLastQueryTime" + this.type)))? DateTime.MinValue : Convert.ToDateTime(PlayerPrefsExt.GetString("LeaderboardsLastQueryTime" + this.type));
		// A cache younger than five minutes is shown instead of making a request, for the first page
		// only; a later page ("show more") always comes from the server, so the cached first page
		// is not appended again.
		if(skip == 0 && lastLeaderboardsDate != DateTime.MinValue && DateTime.Now.Subtract(lastLeaderboardsDate).TotalMinutes < 5) {
			if(PlayerPrefsExt.GetString("LeaderboardsMyScore" + this.type) != null) {
				myScoresLabel.SetData(PlayerPrefsExt.GetString("LeaderboardsMyScore" + this.type).toObject<UserScoreboard>());
			}
			
			if(!string.IsNullOrEmpty(PlayerPrefsExt.GetString("LeaderboardsList" + this.type))) {
				currLeaderbords.Clear();
				currLeaderbords.AddRange(PlayerPrefsExt.GetString("LeaderboardsList" + this.type).listFromJson<UserScoreboard>());
				
				ShowLeaderboards();
			}

			return;
		}
        
        leaderboardGrid.Reposition();
		Request req = NetworkController.Instance.CreateRequest();
		req.AddParameter("skip", skip);
		// Requests a page of 100 entries; SM_ShowMore advances the offset by the same page.
		req.AddParameter("take", 100);
		
        NetworkController.Instance.IM_Scoreboard(req, type);
    }

	public void SM_ShowMore() {
		// Moves the offset one page forward and loads again with the current type.
		skip += 100;
		LoadLeaders(type);
	}

    public void SM_ShowGeneral() {
        // Each board switch starts from the first page, where the cache can apply.
        skip = 0;
        ShowType(ScoreboardType.General);
    }

    public void SM_ShowFriends() {
        skip = 0;
        ShowType(ScoreboardType.Friends);
    }

    public void SM_ShowWeekly() {
        skip = 0;
        ShowType(ScoreboardType.Weekly);
    }
}
