/*
 * Builds and runs the store screen. Start creates one row per team, booster pack and avatar pack
 * from their configs, plus two feature rows, each parented to its tab's grid and kept in a list.
 * Each time the form is enabled it refreshes every row's status, resets to the teams tab and
 * subscribes to messages; disabling removes the same listeners. Tab buttons and show-tab messages
 * switch the one active tab through activeTab and refresh that tab's rows. Row clicks arrive as
 * the store buy message and are passed on as a store action, and a shop update rebuilds the
 * booster rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreForm : MonoBehaviour {
	
	public UIGrid gridTeams;
	public UIGrid gridBoosters;
	public UIGrid gridAvatars;
	public UIGrid gridFeatures;
	public UIGrid gridBank;
	
	public GameObject tabTeams;
	public GameObject tabCards;
	public GameObject tabAvatars;
	public GameObject tabFeatures;
	public GameObject tabFreeCoins;
	
	public GameObject buttonRestorePurchases;
	public GameObject buttonFreeCoins;
	
	public SlidingPopup slidingPopup;
	public GUIController guiController;
	
	public UIGrid grid;
	
	/// <summary>
	/// Backing field for activeTab. HideAllTabs resets it straight to null, so the next tab switch
	/// does not ask the GUI controller to hide anything.
	/// </summary>
	GameObject activePrefab;
	
	GameObject activeTab{
		get{return activePrefab;}
		set{
			// Assigning the current tab again does nothing, so pressing the same tab button twice
			// does not replay the hide and show.
			if(activePrefab != value)
			{
				if(activePrefab != null)
				{
					guiController.HideObject(activePrefab);
				}
				
				activePrefab = value;
				
				if(activePrefab != null)
				{
					activePrefab.SetActive(true);
					guiController.ShowObject(activePrefab);
				}
			}
		}
	}
	
	BetterList<GameObject> teamPrefabs = new BetterList<GameObject>(); 
	BetterList<GameObject> boosterPrefabs = new BetterList<GameObject>(); 
	BetterList<GameObject> avatarPrefabs = new BetterList<GameObject>();
	BetterList<GameObject> featuresPrefabs = new BetterList<GameObject>();
	
	/// <summary>
	/// Coin count read when the booster rows were last built.
	/// </summary>
	int CurrentCurrencyPosition;
	

	
	/// <summary>
	/// The rows are made once, from the configs; the booster rows again whenever the shop's data
	/// arrives (ShopUpdated), since the packs come from the server's catalogue.
	/// </summary>
	void Start()
	{
		SetTeamPrefabs();
		SetBoosterPacksPrefabs();
		SetAvatarPackPrefabs();
		SetFeaturePrefabs();
	}
	
	public void OnEnable()
	{
		// On the first enable this runs before Start, so the row lists are still empty and nothing
		// is refreshed; team and feature rows built in Start get their status from SetConfig
		// instead.
		ReLocalize();
		
		// Tabs are switched off here without going through the GUI controller, then the teams tab
		// is shown, so each opening of the form starts on teams.
		HideAllTabs();
		SM_ShowTabTeams();
		
		Messenger.AddListener(NotificationNames.RETURN_TO_SOMEWHERE, ReLocalize);
		
		// Both buttons of every team and feature row broadcast this message, so their clicks only
		// reach ShowTab while the form is enabled.
		Messenger.AddListener<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, ShowTab);
		
		Messenger.AddListener(NotificationNames.STORE_SHOW_TAB_FREECOINS, SM_ShowTabFreeCoins);
		Messenger.AddListener(NotificationNames.STORE_SHOW_TAB_AVATARS, SM_ShowTabAvatars);
		Messenger.AddListener(NotificationNames.STORE_SHOW_TAB_FEATURES, SM_ShowTabFeatures);
		Messenger.AddListener(NotificationNames.STORE_SHOW_TAB_CARDS, SM_ShowTabCards);
		Messenger.AddListener(EventId.ShopUpdated, SetBoosterPacksPrefabs);
	}
	
	public void HideAllTabs()
	{
		tabCards.SetActive(false);
		tabAvatars.SetActive(false);
		tabFeatures.SetActive(false);
		tabFreeCoins.SetActive(false);
		tabTeams.SetActive(false);
		
		activePrefab = null;
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener(NotificationNames.RETURN_TO_SOMEWHERE, ReLocalize);
		
		Messenger.RemoveListener<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, ShowTab);
		
		Messenger.RemoveListener(NotificationNames.STORE_SHOW_TAB_FREECOINS, SM_ShowTabFreeCoins);
		Messenger.RemoveListener(NotificationNames.STORE_SHOW_TAB_AVATARS, SM_ShowTabAvatars);
		Messenger.RemoveListener(NotificationNames.STORE_SHOW_TAB_FEATURES, SM_ShowTabFeatures);
		Messenger.RemoveListener(NotificationNames.STORE_SHOW_TAB_CARDS, SM_ShowTabCards);
		Messenger.RemoveListener(EventId.ShopUpdated, SetBoosterPacksPrefabs);
	}
	
	void SetTeamPrefabs()
	{
		int i = TeamsConfig.Instance.GetCount();
		List<TeamConfig> templist = TeamsConfig.Instance.Teams;	
		GameObject obj = null;
		for(int j = 0; j < i; j++)
		{
			// One row per team in config order; templist is indexed up to the count from GetCount,
			// so the two must agree.
			obj = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("STOREElement", typeof(GameObject)) as GameObject);
			obj.transform.parent = gridTeams.transform;
			obj.transform.localPosition = Vector3.zero;
			
			obj.GetComponent<StoreTeamPrefab>().SetConfig(templist[j]);
			teamPrefabs.Add(obj);
		}
		
		// Asks the grid to lay out its new children.
		gridTeams.repositionNow = true;
	}
	
	void SetBoosterPacksPrefabs()
	{
		CurrentCurrencyPosition = ShopController.Instance.currentInventory.coins;
		
		//clear
		for(int i = boosterPrefabs.size - 1; i >= 0 ; --i)
		{
			GameObject.Destroy(boosterPrefabs[i]);
		}
		boosterPrefabs.Clear();
		
		int storeSkus = BoosterPacksConfig.Instance.GetPackCount();
		GameObject obj = null;
		for(int i = 0; i < storeSkus; i++)
		{
			obj = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("STOREBooster", typeof(GameObject)) as GameObject);
			obj.transform.parent = gridBoosters.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<StoreBoosterPrefab>().Setup(BoosterPacksConfig.Instance.packs[i]);
			boosterPrefabs.Add(obj);
		}
		
		gridBoosters.repositionNow = true;
	}
	
	void SetAvatarPackPrefabs()
	{
		int size = AvatarsConfig.Instance.avatarPacks.Count;
		
		for(int i = 0; i < size; ++i)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("STOREAvatar", typeof(GameObject)) as GameObject);
			obj.transform.parent = gridAvatars.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<StoreAvatarsPrefab>().Setup(AvatarsConfig.Instance.avatarPacks[i]);
			// Example: with 5 packs the prefixes are 0 to 4; with 12 packs they are 12 to 23
			// instead of 0 to 11. Every prefix then has the same number of digits, so a sort by
			// name cannot put pack 10 before pack 2.
			obj.name = (((size <= 10) ? i : (size + i))).ToString() + obj.name; //dirty way to order
			avatarPrefabs.Add(obj);
		}
	}
	
	
	void SetFeaturePrefabs()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("STOREFeature", typeof(GameObject)) as GameObject);
		obj.transform.parent = gridFeatures.transform;
		obj.transform.localPosition = Vector3.zero;
		// Two feature rows, team colors first and then spyglass, each given its config's shared
		// instance.
		obj.GetComponent<StoreFeaturePrefab>().SetConfig(TeamColorsConfig.Instance);
		featuresPrefabs.Add(obj);
		
		obj = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("STOREFeature", typeof(GameObject)) as GameObject);
		obj.transform.parent = gridFeatures.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<StoreFeaturePrefab>().SetConfig(SpyglassConfig.Instance);
		featuresPrefabs.Add(obj);
	}
	
	void SetTeamsPrefabStatus()
	{
		for(int i = 0; i < teamPrefabs.size; i++)
		{
			teamPrefabs[i].GetComponent<StoreTeamPrefab>().SetStatus();
		}
	}
	
	void SetFeaturesPrefabStatus()
	{
		for(int i = 0; i < featuresPrefabs.size; ++i)
		{
			featuresPrefabs[i].GetComponent<StoreFeaturePrefab>().SetStatus();
		}
	}
	
	void SetAvatarsPrefabStatus()
	{
		for(int i = 0; i < avatarPrefabs.size; ++i)
		{
			avatarPrefabs[i].GetComponent<StoreAvatarsPrefab>().UpdatePanel();
		}
	}
	
	void SetBoosterPacksPrefabStatus()
	{
		for(int i = 0; i < boosterPrefabs.size; i++)
		{
			boosterPrefabs[i].GetComponent<StoreBoosterPrefab>().UpdatePanel();
		}
	}
	
	/// <summary>
	/// Runs on each enable and on the return message, and refreshes every row of every tab, not
	/// only the visible one.
	/// </summary>
	void ReLocalize()
	{
		SetTeamsPrefabStatus();
		SetBoosterPacksPrefabStatus();
		SetAvatarsPrefabStatus();
		SetFeaturesPrefabStatus();
	}
	
	
	
	void ShowTab (BaseProductConfig a)
	{
		// Relays the chosen config under the store action message; the form itself does no
		// purchase work.
		Messenger.Broadcast<BaseProductConfig>(NotificationNames.PROCESS_STORE_ACTION, a);
	}
	
	public void SM_ShowTabTeams()
	{
		activeTab = tabTeams;
		
		SetTeamsPrefabStatus();
	}
	
	public void SM_ShowTabCards()
	{
		activeTab = tabCards;
		
		SetBoosterPacksPrefabStatus();
	}
	
	public void SM_ShowTabAvatars()
	{
		activeTab = tabAvatars;
		
		SetAvatarsPrefabStatus();
	}
	
	public void SM_ShowTabFeatures()
	{
		activeTab = tabFeatures;
		
		SetFeaturesPrefabStatus();
	}
	
	public void SM_ShowTabFreeCoins()
	{
		// The free coins tab has no rows, so nothing is refreshed.
		activeTab = tabFreeCoins;
	}
	
	public void SM_RestorePurchases()
	{
		// Restoring purchases asks the shop for a fresh inventory.
		ShopController.Instance.InventoryRefresh();
	}
}
