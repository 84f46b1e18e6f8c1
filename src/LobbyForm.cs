using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/* this is the form that holds all the games available for the user and 
 * the list of finished games 
 */
public partial class LobbyForm : MonoBehaviour {

	public GameObject grid;			// Used to show the available games
	public GameObject lobbyGamePrefab;
	public GameObject labelCurrent;
	public GameObject labelWaiting;
	public GameObject labelFinished;
	public GameObject labelRecentlyCompleted;
	public GameObject labelBored;
	public GameObject gamesList;
	public GameObject startFirstGame;
	public GameObject unseenGameLabel;


	public UIScrollBar scrollBar;
	
	public UITexture myAvatar;
	
	public GUIController main;
	
	public	float	gameInterval = 10f;
	public	float	titleInterval = 10f;
	public	float	labelHeight = 80f;
	public	float	gameHeight = 130f;
	public  float	gridHeight = 280f;
	
	/// <summary>
	/// Read from GameSettings when the component is created; a value set in the inspector overrides
	/// it.
	/// </summary>
	public float refreshTime = GameSettings.Instance.lobbyAutorefreshTime;
	
	public BetterList<GameReference> currentGames = new BetterList<GameReference>();
	public BetterList<GameReference> waitingGames= new BetterList<GameReference>();
	public BetterList<GameReference> finishedGames = new BetterList<GameReference>();
	public BetterList<GameReference> unseenGames = new BetterList<GameReference>();
	
	private BetterList<GameObject> lobbyGamePrefabs = new BetterList<GameObject>();
	
	private bool checkWaitingGamesForRefresh = true;


	void OnEnable()
	{
		ClearLabels(true);

		checkWaitingGamesForRefresh = true;
		
		// If the request fails while popups are open, the popups are closed and the request is
		// sent once more.
		if(!RefreshGameList("LobbyForm") && PopupStack.popupsOpen) {
			PopupStack.Instance.Clear();
			RefreshGameList("LobbyForm");
		}
		
		Messenger.AddListener<bool>(EventConstants.LOBBY_HIDE_LABELS, ClearLabels);
		Messenger.AddListener(EventConstants.LOBBY_FINISHED, CallUpdateOnLobbyGames);
		Messenger.AddListener(EventConstants.INTRO_DESTROYED, LobbyUnseenGameAnimations);
		Messenger.AddListener(EventConstants.PLAYER_UPDATE_PREFERENCES, OnPreferences);
		Messenger.AddListener<GameReference[]>(EventConstants.LOBBY_GET_GAMES_COMPLETE, UpdateLobbyForm);
		
		OnPreferences();
		
		// The interstitial is shown once per run and only for players with no games played.
		if(PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.GAMES_PLAYED_TOTAL, 0) == 0) {
			if(!GUIController.showedIntersitialChartBoost) {
				Chartboost.showInterstitial(null);
				GUIController.showedIntersitialChartBoost = true;
			}
		}
		
		main.challengedUser = null;
	}
	
	private void Update()
	{
		// The flag keeps a single refresh coroutine pending at a time; the coroutine clears it at
		// once and sets it again after its request.
		if (checkWaitingGamesForRefresh) {
			// Started by name so StopCoroutine with the same name can cancel it.
			StartCoroutine("SC_AutoRefresh", String.Empty);
		}
	}
	

	
	IEnumerator SC_AutoRefresh(string currentTutorial)
	{
		checkWaitingGamesForRefresh = false;
		
		yield return new WaitForSeconds (refreshTime);
		
		RefreshGameList(currentTutorial);
		checkWaitingGamesForRefresh = true;
	}
	
	public bool RefreshGameList(string currentTutorial) {
		return NetworkController.Instance.IM_Lobby(currentTutorial);
	}
	
	void ClearLabels() {
		labelCurrent.SetActive(false);
		labelWaiting.SetActive(false);
		labelFinished.SetActive(false);
		labelBored.SetActive(false);	
		labelRecentlyCompleted.SetActive(false);
	}
	
	void OnPreferences() {
		myAvatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		
		if(myAvatar.material == null)
		{
			Material newMaterial = new Material(myAvatar.shader);
			newMaterial.mainTexture = myAvatar.mainTexture;
			
			myAvatar.material = newMaterial;
		}
		
		myAvatar.material.SetColor("_NewColorRootColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}
	
	void OnDisable()
	{
		// Destroy here is a member of LobbyForm, not Object.Destroy.
		Destroy();
		
		if(scrollBar) {
			scrollBar.alpha = 0.0f;
		}
		
		
		Messenger.RemoveListener<bool>(EventConstants.LOBBY_HIDE_LABELS, ClearLabels);
		Messenger.RemoveListener(EventConstants.LOBBY_FINISHED, CallUpdateOnLobbyGames);
		Messenger.RemoveListener(EventConstants.INTRO_DESTROYED, LobbyUnseenGameAnimations);
		
		Messenger.RemoveListener(EventConstants.PLAYER_UPDATE_PREFERENCES, OnPreferences);
		Messenger.RemoveListener<GameReference[]>(EventConstants.LOBBY_GET_GAMES_COMPLETE, UpdateLobbyForm);
	}
	
	/// <summary>
	/// Rebuilds the list from the lobby's games: the games being played, then those waiting, then
	/// the finished ones, each group under its label; the first unseen game goes to the unseen row.
	/// </summary>
	void UpdateLobbyForm(GameReference[] games) {
		ClearLabels(true);
		currentGames.Clear();
		waitingGames.Clear();
		finishedGames.Clear();
		unseenGames.Clear();

		// The states are grouped as the rows read them (LobbyGame.UpdateUpdatedLabel): a turn of
		// either player, a random game waiting for an opponent, and the rest ended or canceled.
		foreach (GameReference game in games) {
			switch (game.state) {
			case 1:
			case 5:
			case 6:
				currentGames.Add(game);
				break;
			case 0:
				waitingGames.Add(game);
				break;
			default:
				finishedGames.Add(game);
				break;
			}
		}
		foreach (GameReference game in NetworkController.Instance.unseenGames) {
			unseenGames.Add(game);
		}

		startFirstGame.SetActive(games.Length == 0);
		gamesList.SetActive(games.Length > 0);

		float y = 0f;
		y = PlaceSection(labelCurrent, currentGames, y);
		y = PlaceSection(labelWaiting, waitingGames, y);
		PlaceSection(labelFinished, finishedGames, y);

		unseenGameLabel.SetActive(unseenGames.size > 0);
		if (unseenGames.size > 0) {
			unseenGameLabel.GetComponent<LobbyUnseenGame>().game = unseenGames[0];
			unseenGameLabel.GetComponent<LobbyUnseenGame>().RefreshUnseenView();
		}
		PositionGames();
	}

	/// <summary>
	/// Shows the label at y with a row for each game below it, and returns the y under the last
	/// row; an empty group keeps its label hidden and takes no room.
	/// </summary>
	float PlaceSection(GameObject label, BetterList<GameReference> games, float y) {
		if (games.size == 0) {
			return y;
		}
		label.SetActive(true);
		label.transform.localPosition = new Vector3(label.transform.localPosition.x, y, label.transform.localPosition.z);
		y -= labelHeight + titleInterval;
		for (int i = 0; i < games.size; i++) {
			CreateLobbyGame(games[i], new Vector3(0f, y, 0f));
			y -= gameHeight + gameInterval;
		}
		return y;
	}
	
	public void LobbyUnseenGameAnimations() {
		
		TweenScale scaleUp = TweenScale.Begin(unseenGameLabel, 0.5f, new Vector3(1.1f, 1.1f, 1f));
		scaleUp.eventReceiver = gameObject;
		scaleUp.callWhenFinished = "SM_UpdateUnseenLabel";
		
		UIWidget[] widgets = unseenGameLabel.GetComponentsInChildren<UIWidget>();
		
		foreach (UIWidget widget in widgets)
		{
			// Widgets already fully transparent get no fade.
			if (widget.color.a != 0f) {
				Color originalColor = widget.color;
				originalColor.a = 0f;
				TweenColor.Begin (widget.gameObject, 0.3f, originalColor);
			}
		}

	}
	
	/// <summary>
	/// Called by the scale tween when it ends; the label scale is reset first so the next pulse
	/// starts from 1.
	/// </summary>
	public void SM_UpdateUnseenLabel(){
		
		unseenGameLabel.transform.localScale = new Vector3(1f, 1f, 1f);
		
		if (unseenGames.size > 0) {
			UIWidget[] widgets = unseenGameLabel.GetComponentsInChildren<UIWidget>();

			foreach (UIWidget widget in widgets)
			{
				Color originalColor = widget.color;
				originalColor.a = 1f;
				
				// Brief tween instead of setting the colour, so it replaces the running fade-out
				// tween on the widget.
				TweenColor.Begin (widget.gameObject, 0.01f, originalColor);
			}
			
			// Shows the first unseen game; the list order decides which one.
			unseenGameLabel.GetComponent<LobbyUnseenGame>().game = unseenGames[0];
			unseenGameLabel.GetComponent<LobbyUnseenGame>().RefreshUnseenView();
		} else {
			UIWidget[] widgets = unseenGameLabel.GetComponentsInChildren<UIWidget>();
			
			foreach (UIWidget widget in widgets)
			{
				Color originalColor = widget.color;
				originalColor.a = 1f;
					
				widget.color = originalColor;
			}
			
			unseenGameLabel.SetActive(false);
			// Repositioned only once the unseen label is hidden.
			PositionGames();
		}
		
	}
		
	// Receiver for refresh button	
	public void SM_ButtonResfreshClicked() {
		// Cancels a pending auto refresh and lets Update start a new one, so a manual refresh is
		// not followed by an early automatic one.
		StopCoroutine("SC_AutoRefresh");
		checkWaitingGamesForRefresh = true;
		RefreshGameList("LobbyForm");
	}
	
	// Receiver for NEW GAME Button
	public void SM_ButtonNewGame() {
		main.accepted = null;
		main.SM_ShowSetupForm();
	}
	
	// Receiver for CHALLENGE Button
	public void SM_ButonChallenge() {
		main.accepted = null;
		main.SM_ShowChallengeForm();
	}
	
	public void CreateLobbyGame(GameReference game, Vector3 position) {
		// Instantiate a new LobbyGamePrefab
		GameObject go = Instantiate(lobbyGamePrefab) as GameObject;
		// Link the game reference with it
		go.GetComponent<LobbyGame>().game = game;
		// Initialize the game
		go.GetComponent<LobbyGame>().RefreshView();
		// Set the grid as the parent for the game
		go.transform.parent = grid.transform;
		// Set the position of the game
		go.transform.localPosition = position;
		// Add this game to the local list of games
		lobbyGamePrefabs.Add(go);
	}
	
	
	
	void CallUpdateOnLobbyGames() {
		
		if (lobbyGamePrefabs.size > 0) {
			for(int i=0; i<lobbyGamePrefabs.size; i++) {
				lobbyGamePrefabs[i].GetComponent<LobbyGame>().RefreshView();
			}
		}
	}
	
	public void PositionGames() {

		// The scroll view is reset only after the parent's ResetPosition component has started.
		if (grid.transform.parent.GetComponent<ResetPosition>() != null && 
		    grid.transform.parent.GetComponent<ResetPosition>().Started)
		{
			grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	
	}
	
	/// <summary>
	/// Hides the section labels and, when asked, also drops the game rows built so far.
	/// </summary>
	void ClearLabels(bool clearGames) {
		ClearLabels();
		if (clearGames) {
			Destroy();
		}
	}
	
	/// <summary>
	/// Destroys the game rows this form built; the list is built again from the next refresh.
	/// </summary>
	void Destroy() {
		for (int i = 0; i < lobbyGamePrefabs.size; i++) {
			Destroy(lobbyGamePrefabs[i]);
		}
		lobbyGamePrefabs.Clear();
	}
	
}
