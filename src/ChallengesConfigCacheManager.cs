/*
 * Holds the challenge packs loaded from a JSON resource and a per-challenge star map saved to
 * player prefs, and answers the game's questions about them. Instance creates the object on first
 * use, loading the packs and then the stars, and every lookup scans packsList in its stored order.
 * The star map decides which challenges are unlocked, passed or completed. SetTutorialStars is the
 * write path: it saves stars, updates the reward, marks the profile dirty and sends tracking
 * events. RefreshRewards overwrites cached rewards from the server, and the mission-map methods
 * read the pack held in ChallengesForm.currentChallengePack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ChallengesConfigCacheManager
{
	/// <summary>
	/// Only the names are used: SetTutorialStars passes the next pack's list index to Enum.GetName,
	/// so index 1 gives "medium" and an index of 3 or more gives null.
	/// </summary>
	public enum Difficulty
	{
		easy,
		medium,
		hard
	}

	private static ChallengesConfigCacheManager _instance;

	// The player preference the tutorials' stars are saved under, as JSON of uid to stars.
	private const string TutorialsStarsKey = "TutorialsStarsKey";

    /// <summary>
    /// List order is pack order for the prev/next lookups and FindPackIndexByChallengeUID;
    /// LoadCache replaces the list object, so a list got earlier from GetAllPacks goes stale.
    /// </summary>
    private List<ChallengePack> packsList = new List<ChallengePack>();


    /// <summary>
    /// Challenge uid as a string maps to stars as a string; a missing key reads as 0 stars, and
    /// every reader converts the value with Convert.ToInt32.
    /// </summary>
    private Dictionary<string,string> _tutorialStars = new Dictionary<string, string>();

	public ChallengesConfigCacheManager()
	{
	}


    public static ChallengesConfigCacheManager Instance {
        get
        {
            CreateInstance();
            return _instance;
        }
    }

	public static void CreateInstance()
	{
        // Only the first call creates and loads the instance; Instance calls this on first use.
        if(_instance == null)
		{
			// The packs must be loaded before the stars, because star methods look challenges up
			// in packsList.
			_instance = new ChallengesConfigCacheManager();
			_instance.LoadCache();
			_instance.LoadTutorialStars();
		}
	}

    public void ClearCache(){
        // Only the packs are dropped; the star map stays as it was.
        packsList.Clear();
    }
   


	public void LoadCache()
	{
		// Clearing empties the old list, which callers of GetAllPacks may still hold, before it is
		// replaced by the newly loaded one.
		packsList.Clear();
        ResourcesHelper.Init();
		packsList = ResourcesHelper.LoadJsonToList<ChallengePack>("PackListDatabaseData");
	}

    public void AddPackToCache(ChallengePack pack)
    {
        packsList.Add(pack);
    }


    public int GetPacksCount(){
        return packsList.Count;
    }

    public List<ChallengePack> GetAllPacks() {
        // Returns the live cached list, so a caller's changes alter the cache.
        return packsList;
    }

	/// <summary>
	/// Scans every pack in order and returns the first match, or null; several callers, such as
	/// IsChallengeUnlocked, use the result without a null check.
	/// </summary>
	public Challenge GetChallengeByUID(int id)
	{
		foreach(ChallengePack pck in packsList)
		{
			foreach(Challenge ch in pck.challenges)
			{
                if (((Challenge)ch).uid == id)
					return (Challenge)ch;
			}
		}

        return null;
	}

    public List<Challenge> GetAllChallenges(){
        List<Challenge> list = new List<Challenge>();
        foreach (ChallengePack pck in packsList) {  
            list.AddRange(pck.challenges);
        }

        return list;
       
    }

	public ChallengePack GetChallengePackByUID(int id)
	{
        foreach (ChallengePack pck in packsList)
		{
            if ((pck).challengePackUID == id)
				return pck;
		}

		return null;
	}

	
		
	/// <summary>
	/// Looks packIdx up as a pack uid and answers true when uid is at least the uid of the pack's
	/// last-listed challenge; for uids [5, 6, 7], 7 gives true and 5 gives false. An unknown pack
	/// uid throws NullReferenceException.
	/// </summary>
	public bool IsChallengeFirstInPack(int uid, int packIdx)
    {
        ChallengePack chpack = GetChallengePackByUID(packIdx);
        if (uid < chpack.challenges[chpack.challenges.Count - 1].uid)
            return false;

        return true;
	}

	
	
	/// <summary>
	/// Reads the pack shown by ChallengesForm, not packsList; the strict comparison keeps the first
	/// challenge among those tied at the highest difficulty.
	/// </summary>
	public bool IsChallengeLastInPack(int uid)
	{
		ChallengePack chpack = ChallengesForm.currentChallengePack;

		int maxDif = -1;
		int maxUid = -1;

        foreach (Challenge ch in chpack.challenges)
        {
			if (ch.difficulty > maxDif)
			{
				maxDif = ch.difficulty;
				maxUid = ch.uid;
			}
		}

		return (uid == maxUid);
	}
	

	
    public ChallengePack GetPrevChallengePack(ChallengePack currentChallengePack)
    {
        // A pack not in the list gives -1, so this returns null, while GetNextChallengePack with
        // -1 returns the first pack.
        int idx = packsList.IndexOf(currentChallengePack);
        return idx > 0 ? packsList[idx - 1] : null;
    }

	public ChallengePack GetNextChallengePack(ChallengePack currentChallengePack)
	{
		int idx = packsList.IndexOf(currentChallengePack);
		return idx + 1 < packsList.Count? packsList[idx + 1] : null;
	}


	/// <summary>
	/// The next uid in list order within the same pack; for the pack's last challenge, i + 1 is out
	/// of range, the exception is caught and -1 is returned.
	/// </summary>
	public int ReturnNextChallengeUID(int currentChallengeID)
    {
		foreach(ChallengePack pck in packsList)
		{
			for (int i = 0; i < pck.challenges.Count; i++)
			{
				if (pck.challenges[i].uid == currentChallengeID)
				{
                    try
                    {
					return pck.challenges[i + 1].uid;
                    }
                    catch
                    {
                        return -1;
                    }
				}
			}
		}

		return -1;
    }

	/// <summary>
	/// With no break, the last pack containing the uid wins; if none contains it, -1 is passed on
	/// as the pack uid.
	/// </summary>
	public int ReturnNextChallengeUIDNode(int currentChallengeID)
	{
		int charPackID = -1;
		foreach(ChallengePack pck in packsList)
		{
			for (int i = 0; i < pck.challenges.Count; i++)
			{
				if (pck.challenges[i].uid == currentChallengeID)
				{
					charPackID = pck.challengePackUID;
				}
			}
		}

		return ReturnNextChallengeUIDNodeByPackUID(charPackID);
	}
	
	
	/// <summary>
	/// The argument is looked up as a pack uid; the result is the unlocked challenge with the
	/// highest difficulty, or -1 when none is unlocked.
	/// </summary>
	public int ReturnNextChallengeUIDNodeByPackUID(int currentChallengeID )
	{
		int challengeId = -1;
		
		var currentPack = GetChallengePackByUID(currentChallengeID);
		int maxDif = -1;
		
        foreach(Challenge ch in currentPack.challenges)
        {
            if (IsChallengeUnlocked(ch.uid) == false)
                continue;

            if (ch.difficulty > maxDif)
            {

                maxDif = ch.difficulty;
                challengeId = ch.uid;
            }
        }
        return challengeId;
	}



	/// <summary>
	/// A challenge with null or empty requirements is open; otherwise one required challenge with
	/// any stars is enough, so [3, 4] with one star on 4 returns true.
	/// </summary>
	public bool IsChallengeUnlocked(int uidChallenge)
	{
		int[] arr = GetChallengeByUID(uidChallenge).requiredChallenges;
		
		if (arr == null)
			return true;
		
		if (arr.Length == 0)
			return true;
		

		
		foreach(int ch in GetChallengeByUID(uidChallenge).requiredChallenges)
		{
			if (GetGemsInChallenge(ch)> 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	
	

	
   
    public void SetTutorialStars(int uid, int stars)
    {
        // Only the first time this uid gets stars is the message state set, with the localized
        // name and the 1-based pack index.
        if (!_tutorialStars.ContainsKey(uid.ToString()))
        {
            GameSettings.Instance.SetMessageState(Localization.Localize(GetChallengeByUID(uid).name), FindPackIndexByChallengeUID(uid));
        }

        var packList = FindPackByChallengeUID(uid);

		// The count before the write lets the end of the method detect a crossing of the half-pack
		// threshold.
		int applesBefore = GetChallengesWithGemsInPack(packList.challengePackUID);


        var prevGemsInChallenge = GetGemsInChallenge(uid);

		
        // The first write stores stars as given; later writes keep the larger value, so a stored 2
        // followed by a new 1 stays "2" and stars never drop.
        _tutorialStars[uid.ToString()] = (!_tutorialStars.ContainsKey(uid.ToString())) ? stars.ToString() : Mathf.Max(prevGemsInChallenge,stars).ToString();

        // The whole map is saved on each call, so stars survive a restart.
        PlayerPrefsExt.SetString(TutorialsStarsKey, MiniJSON.jsonEncode(_tutorialStars));
        PlayerPrefsExt.Save();

        // The reward gets the previous stars and the new stars as passed in, not the kept maximum.
        GetChallengeByUID(uid).challengeReward.UpdateReward(prevGemsInChallenge, stars);


		if (NetworkController.IsAuthenticated)
		{
			NetworkController.IsProfileDirty = true;
		}

        int challengePackId = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(uid).challengePackUID; 
		// With both flags true, every challenge in the pack needs 3 stars, so this event fires on
		// every call that finds the pack at full stars, not just the first.
		if(ChallengesConfigCacheManager.Instance.IsChallengePackPassed(challengePackId, true, true))
		{
			KontagentEventTracker.Instance.Track("tutorial_completed", new object[] {
				ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(uid).challengePackUID
			});
		}

        // These events need tutorial mode and exactly 3 stars in this call; the second action also
        // needs NetworkController.IsComplete.
        if (GameController.gameMode == GameMode.Tutorial && stars == 3) {
			KontagentEventTracker.Instance.Track("challenge_complete", new object[] {
				uid, Localization.Localize(ChallengesForm.currentChallengePack.nameKey)
			});

			TapjoyPlugin.ActionComplete(GameSettings.tapjoyTutorialComplete);

			if(NetworkController.IsComplete)
			{
				TapjoyPlugin.ActionComplete(GameSettings.tapjoyGameComplete);
			}
        }


		var applesAfter = GetChallengesWithGemsInPack(packList.challengePackUID);
		
		
		// Runs only for uid 100 with 3 stars and while the user has no trophy tagged
		// "TutorialProgress".
		if (uid == 100 && stars == 3 && UserController.Instance.GetUserTrophyWithTag("TutorialProgress") == null)
        {
			AchievementsController.Instance.succesTutorials = 1;
			SendAchievementIncrements();
        }


		// Half the pack rounded up: 5 challenges give 3, 4 give 2. The event fires only when this
		// call lifts the count from below that to at least that, and a next pack exists.
		var apples = (int)Math.Ceiling(packList.challenges.Count / 2.0);
		
		ChallengePack nextPack = GetNextChallengePack(packList);
		if (applesBefore < apples && applesAfter >= apples && nextPack != null)
		{
			
			KontagentEventTracker.Instance.Track("complete_block", new object[] {
				Platform.GetName(), Enum.GetName(typeof (Difficulty), packsList.IndexOf(nextPack))
			});
		}
    }


	/// <summary>
	/// Gives the stars to the challenge of that uid; a plain tutorial's uid names no challenge and
	/// gets none.
	/// </summary>
	public void CallingChallengeMethod(int uid, int stars)
	{
		// The null check keeps SetTutorialStars, which uses GetChallengeByUID's result without
		// one, from running for a uid that names no challenge.
		if (GetChallengeByUID(uid) != null)
		{
			SetTutorialStars(uid, stars);
		}
	}

	/// <summary>
	/// Sends the registered achievement events as one JSON parameter in a new request.
	/// </summary>
	public void SendAchievementIncrements(){
		var request = NetworkController.Instance.CreateRequest();
		request.AddParameter("Events", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
		NetworkController.Instance.SendAchievementProgressOnCompleteTutorial(request);
	}

    /// <summary>
    /// A missing key gives 0; a stored value that is not a number makes Convert.ToInt32 throw.
    /// </summary>
    public int GetGemsInChallenge(int challengeID)
    {
        return _tutorialStars.ContainsKey(challengeID.ToString()) ? Convert.ToInt32(_tutorialStars[challengeID.ToString()]) : 0;
    }


    public bool IsChallengeCompleted(int uidIndex)
	{
		return GetChallengeStars(uidIndex) > 0;
		
	}

	
	public int GetChallengeStars(int challengeId)
	{
        return !_tutorialStars.ContainsKey(challengeId.ToString()) ? 0 : Convert.ToInt32(_tutorialStars[challengeId.ToString()]);
	}

	
	/// <summary>
	/// Cleared means every challenge has at least one star; an empty pack counts as cleared.
	/// </summary>
	public bool IsChallengePackCleared(int packId)
	{
		var pack = GetChallengePackByUID(packId);
		
		foreach(Challenge chal in pack.challenges)
		{
			if (GetGemsInChallenge(chal.uid) < 1)
				return false;
		}
		
		return true;
		
	}
	
	/// <summary>
	/// need is 3 with isGemsOnNodeMap and 1 otherwise. With bStars true, every challenge must reach
	/// need. With bStars false, the highest-difficulty challenge must still have no stars and every
	/// other one must reach need; for example, others at 3, 3 and 3 with the top one at 0 returns
	/// true when isGemsOnNodeMap is true. An empty pack returns true.
	/// </summary>
	public bool IsChallengePackPassed(int packId, bool bStars, bool isGemsOnNodeMap)
	{
		var pack = GetChallengePackByUID(packId);
		int maxDif = -1;
		int maxUid = -1;
		
		foreach(Challenge ch in pack.challenges)
		{
			if (ch.difficulty > maxDif)
			{
				maxDif = ch.difficulty;
				maxUid = ch.uid;
			}
		}
		
		foreach(Challenge chal in pack.challenges)
		{
			int need = (!isGemsOnNodeMap) ? 1 : 3;
			
			if (!bStars && chal.uid == maxUid && GetGemsInChallenge(chal.uid) > 0)
				return false;
			if (GetGemsInChallenge(chal.uid) < need)
			{
				if (chal.uid != maxUid  && !bStars)
					return false;
				if (bStars)
					return false;
			}
		}
		
		return true;
	}
	
	public bool IsCurrentChallengePackCompleted(){
		// The pack is fetched again from the cache by uid; with an empty pack, maxUid stays -1,
		// which has no stars, so the result is false.
		var pack = GetChallengePackByUID(ChallengesForm.currentChallengePack.challengePackUID);
		int maxDif = -1;
		int maxUid = -1;
		
		foreach(Challenge ch in pack.challenges)
		{
			if (ch.difficulty > maxDif)
			{
				maxDif = ch.difficulty;
				maxUid = ch.uid;
			}
		}
		
		return (GetGemsInChallenge(maxUid) > 0);
	}
	
	public int GetChallengesWithGemsInPack(int uid)
	{
		var pack = GetChallengePackByUID(uid);
		int apples = 0;
		// An unknown pack uid counts 0 instead of throwing.
		if (pack != null)
		foreach(Challenge chal in pack.challenges)
		{
			if (GetGemsInChallenge(chal.uid) > 0)
			{
				apples++;
			}
		}
		
		return apples;
	}

    public List<Challenge> GetAllChallengesWithGems(int packUID)
    {
        var pack = GetChallengePackByUID(packUID);

        // FindAll returns a new list, so changing it leaves the pack untouched.
        return pack.challenges.FindAll(challenge => GetGemsInChallenge(challenge.uid) > 0);
    }

	
	
	
	public void LoadTutorialStars()
	{
		// A missing or empty pref starts a fresh empty map.
		if(!string.IsNullOrEmpty(PlayerPrefsExt.GetString(TutorialsStarsKey)))
		{
			string stringjson = PlayerPrefsExt.GetString(TutorialsStarsKey);

			if(!string.IsNullOrEmpty(stringjson))
			{
                try
                {
                    // The stored JSON is first read as an object of uid to stars.
                    _tutorialStars = MiniJsonExtensions.HashtableToDictionary<string, string>(MiniJsonExtensions.hashtableFromJson(stringjson));
                }
                catch
                {
                  // If that fails, it is read as an array of uids, each set to "10" in the map
                  // already held, which is not reset first.
                  List<int> keysList     = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(stringjson));
                    foreach (int key in keysList)
                    {
                        _tutorialStars[key.ToString()] = "10";
                    }
                }
				
			}


		}
		else
		{
			_tutorialStars = new Dictionary<string, string>();
		}


	}


    /// <summary>
    /// The index is 1-based: a challenge in the second pack gives 2, and -1 means no pack has it.
    /// </summary>
    public int FindPackIndexByChallengeUID(int uid)
    {
        int index = 1;
        foreach (ChallengePack ch in packsList)
        {
            for (int i = 0; i < ch.challenges.Count; i++)
            {
                if (ch.challenges[i].uid == uid)
                    return index;
            }
            index ++;
        }

        return -1;
    }

    public ChallengePack FindPackByChallengeUID(int uid)
    {
        foreach (ChallengePack ch in packsList)
        {
            for (int i = 0; i < ch.challenges.Count; i++)
            {
                if (ch.challenges[i].uid == uid)
                    return ch;
            }
        }

        return null;
    }


	public void RefreshRewards(bool isForce)
	{
		RefreshRewards(null, isForce);
	}

	/// <summary>
	/// A null response or null challengesProgress returns without calling onComplete; otherwise
	/// onComplete runs after the rewards are applied or the error is logged.
	/// </summary>
	public void RefreshRewards(Callback onComplete, bool isForce)
	{

		NetworkController.Instance.GetChallengesRewards((response) => 
		{
			if(response == null || response.challengesProgress == null)
				return;
			
			if(response.type == 200 && response.errorNumber == 0)
			{			
				// For each cached challenge, the matching server entry is copied slot by slot over
				// the local reward array's length, so the server array must be at least that long.
				foreach(Challenge chal in GetAllChallenges())
				{
					for (int k=0; k < chal.challengeReward.rewards.Length; k++)
					{
						var serverRewards = response.challengesProgress.challengeRewards.Find(item => item.challengeId == chal.uid);
						
						if (serverRewards != null)
						{
							chal.challengeReward.rewards[k] = serverRewards.rewards[k];
						}							
					}
				}
				
			}
			else
				Debug.LogError(response.exception);

			if (onComplete != null)
				onComplete();
		}, isForce);
	}
	

	/// <summary>
	/// Throws when no packs are loaded or the first pack is empty.
	/// </summary>
	public Challenge GetFirstChallenge()
	{
		return packsList[0].challenges[0];
	}

    /// <summary>
    /// The argument is a pack uid; the lowest-difficulty challenge (first one on ties) decides.
    /// With an empty pack, the 1000 start values stay and uid 1000's stars decide.
    /// </summary>
    public bool IsPrevChallengeComplete(int uidIndex)
    {
        ChallengePack pckr = GetChallengePackByUID(uidIndex);

		int minDif = 1000;
		int minUid = 1000;

		foreach (Challenge ch in pckr.challenges)
		{
			if (ch.difficulty < minDif)
			{
				minUid = ch.uid;
				minDif = ch.difficulty;
			}
		}


			return GetGemsInChallenge(minUid) > 0;
    }
	
	
	/// <summary>
	/// True when the lowest-difficulty challenge of any pack has stars; the loop does not stop
	/// early.
	/// </summary>
	public bool IsAnyChallengeCompleted(){
		
		bool isCompleted = false;
		foreach(ChallengePack pack in packsList)
		{
			if (IsPrevChallengeComplete(pack.challengePackUID))
			{
				isCompleted = true;
			}
		}
		
		return isCompleted;
	}
	
	
	
	/// <summary>
	/// True when any challenge other than the lowest-difficulty one has stars.
	/// </summary>
	public bool CanCompleteCurrentChallengePack(int uidIndex)
	{
        ChallengePack pckr = GetChallengePackByUID(uidIndex);

		int minDif = 1000;
		int minUid = 1000;

		foreach (Challenge ch in pckr.challenges)
		{
			if (ch.difficulty < minDif)
			{
				minUid = ch.uid;
				minDif = ch.difficulty;
			}
		}

		foreach (Challenge ch in pckr.challenges)
		{
            if (GetGemsInChallenge(ch.uid) > 0 && ch.uid != minUid )
                return true;
		}

		return false;
	}

    /// <summary>
    /// The highest-difficulty challenge of the shown pack; an empty pack passes -1 to
    /// GetChallengeByUID.
    /// </summary>
    public Challenge GetCurrentChallenge(){
        int currUid = -1;
        int maxDif = -1;
        foreach(Challenge ch in ChallengesForm.currentChallengePack .challenges)
        {
            if (ch.difficulty > maxDif)
            {
                currUid = ch.uid;
                maxDif = ch.difficulty;     
            }
        }

        return GetChallengeByUID(currUid);

    }

    public Challenge GetNextAvailableChallenge(){
        int currUid = -1;
        int maxDif = -1;
        // Excluding the current top challenge by uid gives the next highest: difficulties 1, 2 and
        // 3 give the one at 2, and two challenges tied at 3 give the second of them.
        int currChallengePackCurrUID = GetCurrentChallenge().uid;
        foreach(Challenge ch in ChallengesForm.currentChallengePack .challenges)
        {
            if (ch.difficulty > maxDif && ch.uid != currChallengePackCurrUID)
            {
                currUid = ch.uid;
                maxDif = ch.difficulty;     
            }
        }

        return GetChallengeByUID(currUid);

    }

    public int GetChallengePackLastElementUID(int uidChallPack)
    {
        // A computed number, not a lookup: 4 challenges give (4 - 1) * 3 = 9.
        return (GetChallengePackByUID(uidChallPack).challenges.Count - 1) * 3;
    }
	
	/// <summary>
	/// Sums stars over challenges for which IsChallengeFirstInPack is false; for uids [5, 6, 7]
	/// with stars 3, 2 and 3, the result is 5.
	/// </summary>
	public int GetChallengePackStars(int uid)
	{
		var pack = GetChallengePackByUID(uid);

	    int result = 0;
		foreach(Challenge chal in pack.challenges)
		{
            if (IsChallengeFirstInPack(chal.uid, uid) == false)
				result += GetGemsInChallenge(chal.uid);
		}

        return result;
		
	}

	// The mission map's reading of the cache: which mission of a pack is open now, its treasure
	// node (the mission of highest difficulty, opened once the others have three stars) and the
	// popups already shown.

	// Set once the mission-map-complete popup has been shown, so it is not shown again.
	private const string AirhornedKey = "MissionMapAirhorned";

	// Written by ChallengesForm when the tutorial-complete popup is shown.
	private const string TutorialCompletePopupKey = "ShowTutorialCompletePopup";

	/// <summary>
	/// Points ChallengesForm at the cached copy of the pack it shows (the first pack when none is
	/// chosen), reloading the saved stars first unless told not to.
	/// </summary>
	public void ResetCurrentPackUI(bool reloadStars = true)
	{
		if (reloadStars)
			LoadTutorialStars();

		// Using the cached instance keeps ChallengesForm on the same object as packsList; with no
		// packs loaded, it is set to null.
		ChallengePack pack = ChallengesForm.currentChallengePack != null ? GetChallengePackByUID(ChallengesForm.currentChallengePack.challengePackUID) : null;
		if (pack == null && packsList.Count > 0)
			pack = packsList[0];
		ChallengesForm.currentChallengePack = pack;
	}

	public bool TutorialPassed(int packUID)
	{
		// The pack is only checked for existence; every known pack uid reads the same saved flag.
		return GetChallengePackByUID(packUID) != null && PlayerPrefsExt.GetInt(TutorialCompletePopupKey, 0) > 0;
	}

	public bool IsAirhorned()
	{
		return PlayerPrefsExt.GetInt(AirhornedKey, 0) > 0;
	}

	public void SetAirhorned()
	{
		PlayerPrefsExt.SetInt(AirhornedKey, 1);
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// The last open mission of the whole map, in pack order; null when none is open.
	/// </summary>
	public Challenge GetLastChallengeUIDInProgress()
	{
		Challenge last = null;
		// Later packs overwrite earlier ones, so the result comes from the last pack with any
		// unlocked challenge.
		foreach (ChallengePack pack in packsList)
		{
			Challenge inPack = GetLastOpenChallenge(pack);
			if (inPack != null)
				last = inPack;
		}
		return last;
	}

	/// <summary>
	/// The last open mission of the pack ChallengesForm shows; null when none is open.
	/// </summary>
	public Challenge GetLastInProgressOrAvailableChallengeUIDByPack()
	{
		return GetLastOpenChallenge(ChallengesForm.currentChallengePack);
	}

	/// <summary>
	/// One of the current pack's missions without stars, picked at random; null when all have stars.
	/// </summary>
	public Challenge GetRandomNotCompleteChallengeFromCurrentPack()
	{
		List<Challenge> notComplete = ChallengesForm.currentChallengePack.challenges.FindAll(challenge => GetGemsInChallenge(challenge.uid) == 0);
		// The int overload of Random.Range excludes its upper bound, so the index stays within the
		// list.
		return notComplete.Count > 0 ? notComplete[UnityEngine.Random.Range(0, notComplete.Count)] : null;
	}

	/// <summary>
	/// Opens the pack's treasure: once every other mission has three stars, its treasure mission
	/// is completed with three stars, on the server and in the cache.
	/// </summary>
	public void DeclareCollect(ChallengePack pack)
	{
		if (!IsChallengePackPassed(pack.challengePackUID, false, true))
			return;

		// The treasure is the highest-difficulty challenge, the first one on ties. Because the
		// pass check needs it to have no stars yet, a second call after collecting returns early.
		Challenge treasure = null;
		foreach (Challenge challenge in pack.challenges)
		{
			if (treasure == null || challenge.difficulty > treasure.difficulty)
				treasure = challenge;
		}

		// The server is told first, then the cache, stars and events are updated through
		// SetTutorialStars.
		NetworkController.Instance.CompleteMission(treasure.uid, 3);
		SetTutorialStars(treasure.uid, 3);
	}

	/// <summary>
	/// Open here means unlocked, whether or not the challenge has stars; the last unlocked one in
	/// list order is returned.
	/// </summary>
	private Challenge GetLastOpenChallenge(ChallengePack pack)
	{
		Challenge last = null;
		if (pack != null)
		{
			foreach (Challenge challenge in pack.challenges)
			{
				if (IsChallengeUnlocked(challenge.uid))
					last = challenge;
			}
		}
		return last;
	}
}
