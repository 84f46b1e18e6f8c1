/*
 * Drives the challenge screen's friend lists. On enable it requests the friend list, shows the
 * nickname tab, and rebuilds its rows when friend-request, friend-list or in-game-friends events
 * arrive. Rows are made from prefabs, stacked downward by fixed heights, and tracked so that each
 * rebuild and OnDisable destroys the previous set. Tapping a row raises SHOW_USER_PROFILE, which
 * opens a sliding popup and stores the clicked user; the game and friend actions then act on that
 * stored user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class ChallengeForm : MonoBehaviour
{
	public UIInput Username;
	public SlidingPopup slidingPopup;
	public GameObject challengeFriendPrefab;
	public GameObject grid;
	public GameObject gridRequestedFriends;
	public GUIController guiController;
	public GameObject labelChallenge;
	public GameObject labelFacebookChallenge;
	public GameObject labelRequestedFriend;
	public UIScrollBar myScrollBar;
	public GameObject tabNickName;
	public GameObject tabFacebook;
	public GameObject tabNoFacebookAvailable;
	private GameObject _activePageGUI;
	
	/// <summary>
	/// Vertical layout steps in local units: a section label takes labelHeight, a friend row takes
	/// gameHeight, and friendPrefabInterval is added after each of them.
	/// </summary>
	public float labelHeight = 70;
	public float friendPrefabInterval = 10;
	public float gameHeight = 130;
	
	public float refreshTime = 60;
	
	/// <summary>
	/// Every row built into grid or gridRequestedFriends is recorded here so DestroyInstances can
	/// remove it; Facebook rows go to instListFB instead.
	/// </summary>
	private BetterList<GameObject> instList = new BetterList<GameObject>();
	private List<PreferencesResponse> friends = new List<PreferencesResponse>();
	private List<PreferencesResponse> friendsRequested = new List<PreferencesResponse>();
	
	/// <summary>
	/// Set by OnShowUserProfileEvent and read by SM_CreateGame, SM_Unfriend and the friend-request
	/// actions, so a profile must have been opened before any of them runs.
	/// </summary>
	private PreferencesResponse clickedUser;
	
	public GameObject facebookChallengePrefab;
	public GameObject facebookInvitePrefab;
	public GameObject gridFB;
	public GameObject buttonEmail;
	public GameObject buttonFacebook;
	public UIGrid buttonsGrid;
	public FriendDescription friendDescription;
	private BetterList<GameObject> instListFB = new BetterList<GameObject>();

	void Awake()
	{
		if( Platform.IsStandalone() )
		{
			Destroy(buttonFacebook);
		}
		else if(Platform.IsMobile())
		{
			Destroy(buttonFacebook);
		}
		
		// Unity destroys objects only at the end of the frame, so an immediate reposition would
		// still lay out the removed button; the coroutine waits one frame first.
		StartCoroutine(RepositionButtonsNextFrame());
	}
	
	private IEnumerator RepositionButtonsNextFrame()
	{
		yield return null;
		buttonsGrid.Reposition();
		buttonsGrid.onReposition = delegate() 
		{
		};
	}
	
	void OnEnable() 
	{
		GetFriendsList(NetworkController.playerUID);
		
		// Both tabs are turned off and SelectedPage is cleared so the setter sees a change. If the
		// nickname tab were still recorded from an earlier enable, setting it again would be
		// skipped and the tab would stay inactive.
		tabFacebook.SetActive( false );
		tabNickName.SetActive( false );
		
		SelectedPage = null;
		SM_ShowTabNickname();
        
		guiController.challengedUser = null;
		Username.value = string.Empty;
		
		labelChallenge.SetActive( false );
		labelRequestedFriend.SetActive( false );
		
		// Every observer added here is removed with the same handler in OnDisable, so the form
		// reacts to these events only while it is enabled.
		EventDispatcher.AddObserver(Events.CANCEL_FRIEND_REQUEST, BuildChallengeFriendList);
        EventDispatcher.AddObserver<PreferencesResponse[]>(Events.SUCCESS_FRIEND_REQUEST, BuildChallengeFriendList2);
        EventDispatcher.AddObserver<PreferencesResponse>(Events.SHOW_USER_PROFILE, OnShowUserProfileEvent);
        EventDispatcher.AddObserver(Events.UPDATE_FRIEND_LIST, BuildFacebookList);
        EventDispatcher.AddObserver(Events.INGAME_FRIENDS_LOADED, SM_ShowTabFacebook);
	}
    
	public void GetFriendsList(int UID)
	{
		NetworkController.Instance.GetFriendsList("ChallengeForm", UID);
	}
    
	public void OnDisable() 
	{
		if( myScrollBar )
		{
			myScrollBar.alpha = 0;
		}

		DestroyInstances();
		
		EventDispatcher.RemoveObserver(Events.CANCEL_FRIEND_REQUEST, BuildChallengeFriendList);
        EventDispatcher.RemoveObserver<PreferencesResponse[]>(Events.SUCCESS_FRIEND_REQUEST, BuildChallengeFriendList2);
        EventDispatcher.RemoveObserver<PreferencesResponse>(Events.SHOW_USER_PROFILE, OnShowUserProfileEvent);
        EventDispatcher.RemoveObserver(Events.UPDATE_FRIEND_LIST, BuildFacebookList);
        EventDispatcher.RemoveObserver(Events.INGAME_FRIENDS_LOADED, SM_ShowTabFacebook);
	}
	
	private void OnFriendsListSuccess()
	{
		DebugUtils.Log("CANCEL_FRIEND_REQUEST ");
		
		SM_ShowTabFacebook();
	}
	
	private void OnFriendsListFail(P31Error error)
	{
		DebugUtils.Log("OnFriendsListFail " + error);
	}
	
	/// <summary>
	/// Handles SHOW_USER_PROFILE, raised by a friend row's SM_OnChallenge; the panel is activated
	/// before the popup opens, and the Closed callback deactivates it again.
	/// </summary>
	public void OnShowUserProfileEvent( PreferencesResponse data )
	{
		this.clickedUser = data;
		slidingPopup.slidePanel.SetActive( true );
		slidingPopup.Closed = OnSetupScreenHide;
		slidingPopup.OpenPopup();
		
		friendDescription.SetData(data);
	}
	
	
	/// <summary>
	/// Friends are matched by id only; pending requests are not counted as friends.
	/// </summary>
	public bool isFriend( PreferencesResponse user )
	{
		PreferencesResponse friend = friends.Find(delegate(PreferencesResponse obj) {
            return obj.id == user.id;
        });
		
		return friend != null;
	}
	
	public void SM_AddFriend (bool state)
	{
		guiController.addToFriends = state;
	}
	
	/// <summary>
	/// Runs only from the confirm popup that SM_Unfriend opens; it closes that popup and then sends
	/// the removal for clickedUser.
	/// </summary>
	private void OnAcceptRemoveFriend()
	{
		PopupStack.Instance.ClosePopUp();
		NetworkController.Instance.RemoveFriend( clickedUser.id );
	}
	
	/// <summary>
	/// The profile popup is hidden and a confirmation naming the user is shown; nothing is removed
	/// until OnAcceptRemoveFriend runs.
	/// </summary>
	public void SM_Unfriend ()
	{
		slidingPopup.SM_HidePopup();
		PopupStack.Instance.ShowConfirmPopup( string.Format( Localization.Localize("action_unfriend_player"), clickedUser.nickname ), 
		                               "btn_no", 
		                               "btn_yes", 
		                               null, 
		                               OnAcceptRemoveFriend );
	}
	
	public void BuildChallengeFriendList()
	{
		DestroyInstances();

		if( grid != null )
		{
			((UIScrollView)grid.transform.parent.GetComponent<UIScrollView>()).ResetPosition();
		}
		friends = NetworkController.Instance.currentFriends;
		
		friendsRequested = NetworkController.Instance.currentFriendsRequsted;
		
		// y runs downward from 0. With the defaults (label 70, row 130, gap 10) and one pending
		// request, the requested label sits at 0, the request row at -80, the challenge label at
		// -220, the first friend at -300 and the next at -440.
		float x = 0;
		float y = 0;
		
		// The requested-friends header appears only when there is at least one pending request; a
		// null list counts as empty.
		if( friendsRequested != null && friendsRequested.Count > 0 )
		{
			labelRequestedFriend.SetActive( true );
			
			labelRequestedFriend.transform.localPosition = new Vector3(x,y,0);
			y -= labelHeight + friendPrefabInterval;
		}
		else
		{
			labelRequestedFriend.SetActive(false);
		}
		
		for( int i = 0; friendsRequested != null && i < friendsRequested.Count; ++i )
		{
			GameObject entry = Instantiate(challengeFriendPrefab) as GameObject;
			// Request rows go under gridRequestedFriends and friend rows under grid, but both use
			// the same running y, so friend rows are offset by the space the requests took.
			entry.transform.parent = gridRequestedFriends.transform;
			
			entry.GetComponent<ChallengeFriendPrefab>().Initialize(friendsRequested[i]);
			
			entry.transform.localPosition = new Vector3(x, y, 0);
			y -= gameHeight + friendPrefabInterval;
			
			instList.Add(entry);
		}
		
		labelChallenge.SetActive( true );
		labelChallenge.transform.localPosition = new Vector3(x,y,0);
		y -= labelHeight + friendPrefabInterval;
		
		// This list is not null-checked, so currentFriends must be set before a rebuild.
		for( int i = 0; i < friends.Count; ++i )
		{
			GameObject entry = Instantiate(challengeFriendPrefab) as GameObject;
			entry.transform.parent = grid.transform;
			
			entry.GetComponent<ChallengeFriendPrefab>().Initialize(friends[i]);
			
			entry.transform.localPosition = new Vector3(x, y, 0);
			y -= gameHeight + friendPrefabInterval;
			
			instList.Add(entry);
		}
		
		guiController.challengedUser = null;
		guiController.addToFriends = true;
	}

	/// <summary>
	/// Handles UPDATE_FRIEND_LIST. In-game Facebook friends come first with the challenge prefab,
	/// then other Facebook friends with the invite prefab, all in gridFB on one running y that
	/// drops 140 per row with the defaults.
	/// </summary>
	public void BuildFacebookList()
	{
		DestroyFacebookInstances();
		
		if( gridFB != null )
		{
			((UIScrollView)gridFB.transform.parent.GetComponent<UIScrollView>()).ResetPosition();
		}
		
		float y = 0;
		
		BetterList<FacebookFriendInfo> friends = FacebookController.ingameFriends;
		for( int i = 0; i < friends.size; ++i )
		{
			GameObject entry = Instantiate(facebookChallengePrefab) as GameObject;
			entry.transform.parent = gridFB.transform;
			
			entry.GetComponent<FacebookFriendPrefab>().UpdateFriendInfo(friends[i]);
			
			entry.transform.localPosition = new Vector3(0, y, 0);
			y -= gameHeight + friendPrefabInterval;
			
			instListFB.Add(entry);
		}
		
		BetterList<FacebookFriendInfo> otherFriends = FacebookController.otherFriends;
		for( int i = 0; i < otherFriends.size; ++i )
		{
			GameObject entry = Instantiate(facebookInvitePrefab) as GameObject;
			entry.transform.parent = gridFB.transform;
			
			entry.GetComponent<FacebookFriendPrefab>().UpdateFriendInfo(otherFriends[i]);
			
			entry.transform.localPosition = new Vector3(0, y, 0);
			y -= gameHeight + friendPrefabInterval;
			
			instListFB.Add(entry);
		}
		
		guiController.challengedUser = null;
		guiController.addToFriends = true;
        
		ResourcesHelper.SwitchLoadingPopup();
	}

	public void DestroyFacebookInstances()
	{
		
		// Destroy takes effect at the end of the frame; ClearAndFree then empties the list so the
		// next build starts from nothing.
		for( int i = instListFB.size - 1; i >= 0; --i )
		{
			Destroy( instListFB[i] );
		}
		
		instListFB.ClearAndFree();
	}
	
	private void DestroyInstances()
	{
		for( int i = instList.size - 1; i >= 0; --i )
		{
			Destroy( instList[i] );
		}
		
		instList.ClearAndFree();
	}

	public void SM_CreateGame ()
	{
		guiController.accepted = null;
		guiController.challengedUser = clickedUser;
		guiController.SM_ShowSetupForm();
	}
	
	public void SM_CreateBlitzGame ()
	{
		guiController.accepted = null;
		guiController.challengedUser = clickedUser;
		guiController.SM_ShowSetupForm( OnlineGameMode.Blitz );
	}
	
	public void SM_ShowTabNickname()
	{
		this.SelectedPage = tabNickName;
	}
	
	/// <summary>
	/// Also handles INGAME_FRIENDS_LOADED. When FacebookController is unavailable, the tab is still
	/// shown if both the FacebookAndroid access token and the stored token are set, after a Graph
	/// friends request is started; otherwise the no-Facebook page is shown.
	/// </summary>
	public void SM_ShowTabFacebook()
	{
		if( FacebookController.IsAvailable )
		{
			this.SelectedPage = tabFacebook;
		}
		else
		{
			string id = string.Empty;
			id = FacebookAndroid.getAccessToken();
			DebugUtils.LogWarning("cant_locate_online_user" + (string.IsNullOrEmpty(PlayerPrefsExt.GetString(PlayerPrefsExt.FB_access_token)) ? "none" : "set") + "empty_string");
			DebugUtils.LogWarning("checking_for_id" + (string.IsNullOrEmpty(id) ? "none" : "set") + "empty_string");
			
			if( !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(PlayerPrefsExt.GetString(PlayerPrefsExt.FB_access_token)) )
			{
				string fields = "picture";
				Facebook facebook = Facebook.instance;
				string url = "/v2.0/me/friends";
				Prime31.HTTPVerb verb = Prime31.HTTPVerb.GET;
				Dictionary<string, object> arguments = new Dictionary<string, object>();
				arguments.Add("fields", fields);
				arguments.Add("access_token", id);
				// The request completes later; the tab is switched at once, and FacebookFriendList
				// passes the answer on when it arrives.
				facebook.graphRequest( url, verb, arguments, FacebookFriendList );
				this.SelectedPage = tabFacebook;
			}
			else
			{
				this.SelectedPage = tabNoFacebookAvailable;
			}
		}
	}
	
	/// <summary>
	/// Re-encodes the Graph result as JSON for the FacebookController on the GUIController's
	/// object; the as-cast gives null for a result that is not a dictionary.
	/// </summary>
	private void FacebookFriendList(string error, object result)
	{
		Dictionary<string,object> friendList = result as Dictionary<string,object>;
		guiController.gameObject.GetComponent<FacebookController>().SM_fbFriendList( MiniJSON.jsonEncode(friendList) );
	}
	
	/// <summary>
	/// Nothing happens when the value is unchanged. Otherwise the old page is hidden through
	/// GUIController, then the new one is activated and shown; null just hides the current page.
	/// </summary>
	private GameObject SelectedPage 
	{
		get 
		{ 
			return _activePageGUI; 
		}
		set 
		{
			if( _activePageGUI != value)
			{
				if(_activePageGUI)
				{
					this.guiController.HideObject( _activePageGUI );
				}
                
				_activePageGUI = value;
                
				if( _activePageGUI )
				{
					_activePageGUI.SetActive( true );
					this.guiController.ShowObject( _activePageGUI );
				}
			}
		}
	}
	
	/// <summary>
	/// An empty field shows a message and stops; otherwise a search is sent, and a false result
	/// from SearchFriendsByName is only logged.
	/// </summary>
	public void SM_OnSubmit()
	{
		if( string.IsNullOrEmpty(  username ) )
		{
			PopupStack.Instance.ShowMessage( "player_name_required" );
			return;
		}
		
		if( NetworkController.Instance.SearchFriendsByName(username) )
		{
			return;
		}
		
		DebugUtils.LogWarning( "misspelled_nickname" );
	}
    
	public string username
	{
		get
		{
			return Username.value;
		}
	}
	
	/// <summary>
	/// The success event's handler: it carries the new list, which NetworkController has already
	/// sorted into its cache, so the rows are built from there as for the cancel event.
	/// </summary>
	private void BuildChallengeFriendList2(PreferencesResponse[] friends)
	{
		BuildChallengeFriendList();
	}
	
	private void Login()
	{
		NetworkController.Instance.PerformAutoLogin();
	}
	
	private void SaveSettings()
	{
		GameSettings.Instance.Save();
	}
	
	/// <summary>
	/// These actions hide the profile popup first and act on clickedUser; AddToFriend sends the
	/// whole response, while RequestPlayer sends only its id.
	/// </summary>
	private void AddToFriend()
	{
		slidingPopup.SM_HidePopup();
		NetworkController.Instance.AddFriend( clickedUser );
	}
	
	private void Decline()
	{

		slidingPopup.SM_HidePopup();
		NetworkController.Instance.RemoveFriend( clickedUser.id );
	}
	
	private void RequestPlayer()
	{
		slidingPopup.SM_HidePopup();
		NetworkController.Instance.AddFriend( clickedUser.id );
	}
	
	private void OnSetupScreenHide()
	{
		slidingPopup.slidePanel.SetActive( false );
	}
}
