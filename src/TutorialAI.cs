using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class resonsable for tutorial gaming. It is responsable for guiding player through the
/// tutorial gaming.
/// </summary>
/// <remarks>
/// Class is singleton and it provides instance field.
/// </remarks>
public class TutorialAI : MonoBehaviour {
	// ================================================================================================================
	// PROPERTIES ---------------------------------------------------------------------------------------------------
	/** Instance of TutorialAI */
	private static TutorialAI instance;
	/** Game data with tutorial game turns */
	private GameData2 tutorialData;
	/** flag to check if welcome message is closed */
	private bool welcomeMessageClosed = false;
	/** flag to check if tutorial action is in progress */
	private bool isShown = false;
	/** Storage to current player's team index */
	private Team currentUserTeamIndex = Team.NONE;
	/** Callback that will be run after help exit */
	private Callback onExitHelpCallback;
	/** Callback that will be run after two direction click to contiue */
	private Callback onTwoDirClickCallback;
	/** Callback that will be run after info panel hide */
	private Callback onInfoHideCallback;
	/** Storage of message showing */
	private bool currentIsMessageShowing = false;
	/** Storage when switch is locked */
	private bool canSwitchCards = false;
	/** Flag to check if help can be disabled */
	public bool canDeactivateHelp = true;
	/** Tutorial action the player's game action in progress plays */
	private TutorialAction playingAction;

	// ================================================================================================================
	// ACCESSORS ----------------------------------------------------------------------------------------------------
	/**
	 * Getter for instance
	 */
	public static TutorialAI Instance {
		get {
			return TutorialAI.instance;
		}
	}

	/**
	 * Check if message is shown
	 */
	public bool IsMessageShowing {
		get {
			return this.currentIsMessageShowing;
		}
		private set {
			this.currentIsMessageShowing = value;
		}
	}

	/**
	 * Check if welcome message is closed
	 */
	public bool WelcomeMessageClosed {
		get {
			return this.welcomeMessageClosed;
		}
	}

	// --------------------------------------------------------------------------------------
	// BEHAVIOUR
	/**
	 * Awake is the first method that is called.
	 * 
	 * It sets static instance property and initializes tutorial data with Game Controller data.
	 */
	private void Awake() {
		// set static instance
		if (TutorialAI.instance == null) {
			// The first instance wins and captures the controller's game data once;
			// GameController.Instance must already exist here, or the data stays null and every
			// later lookup fails.
			TutorialAI.instance = this;

			// keep tutorial data in object
			this.tutorialData = GameController.Instance.gameData2;
		}
		// destroy doppelganger
		else {
			
			// Only this component is destroyed, not its GameObject, so other components on a
			// duplicate object survive.
			Destroy( this );
			
		}
	}

	/**
	 * At the start reset all actions data in structures list
	 */
	private void Start() {
		// Runs after every Awake, so tutorialData is already set; the counter reset lets the
		// tutorial be replayed with the same shared data.
		TutorialAI.instance.LoadInitialTutorialParameters();
	}

	/**
	 * This is done, after we have all the components inited
	 */
	private void OnEnable() {
		// local
		Messenger.AddListener< GameAction >( TutorialConstants.TUTORIAL_EVENT_ACTION_FINISHED, OnTutorialActionComplete );
		// Every listener added here must be removed in OnDisable with the same delegate, or the
		// messenger keeps calling a disabled object.
		Messenger.AddListener< GameAction >( TutorialConstants.TUTORIAL_EVENT_ACTION_STARTED, OnTutorialActionStart );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_CLEAN_NEXT_ACTION, CleanNextTutorialAction );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_ENTER_GO_BUTTON, OnEnterGoButton );
		Messenger.AddListener< Card >( TutorialConstants.TUTORIAL_EVENT_ON_SELECT_CARD, OnSelectCard );
		Messenger.AddListener< Card >( TutorialConstants.TUTORIAL_EVENT_ON_DESELECT_CARD, OnDeselectCard );
		Messenger.AddListener< BaseUnit >( TutorialConstants.TUTORIAL_EVENT_ON_UNIT_SELECTED, UnitSelected );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_TWO_CLICK_DIRECTION, OnTwoClickDir );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_INFO_PANEL, OnExitInfoPanel );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_WELCOME_MESSAGE_CLOSED, OnWelcomeMessageClosed );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_GO_BUTTON, OnExitGoButton );
		// The exit-message event deliberately reuses the go-button exit handler.
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_MESSAGE, OnExitGoButton );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_HELP, OnExitHelp );
		Messenger.AddListener( TutorialConstants.TUTORIAL_EVENT_ON_ENTER_HELP, OnHelpEnter );
		
	}

	/**
	 * This is done, before we lost all the components inited
	 */
	private void OnDisable() {
		// local
		Messenger.RemoveListener< GameAction >( TutorialConstants.TUTORIAL_EVENT_ACTION_FINISHED, OnTutorialActionComplete );
		Messenger.RemoveListener< GameAction >( TutorialConstants.TUTORIAL_EVENT_ACTION_STARTED, OnTutorialActionStart );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_CLEAN_NEXT_ACTION, CleanNextTutorialAction );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_ENTER_GO_BUTTON, OnEnterGoButton );
		Messenger.RemoveListener< Card >( TutorialConstants.TUTORIAL_EVENT_ON_SELECT_CARD, OnSelectCard );
		Messenger.RemoveListener< Card >( TutorialConstants.TUTORIAL_EVENT_ON_DESELECT_CARD, OnDeselectCard );
		Messenger.RemoveListener< BaseUnit >( TutorialConstants.TUTORIAL_EVENT_ON_UNIT_SELECTED, UnitSelected );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_TWO_CLICK_DIRECTION, OnTwoClickDir );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_INFO_PANEL, OnExitInfoPanel );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_WELCOME_MESSAGE_CLOSED, OnWelcomeMessageClosed );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_GO_BUTTON, OnExitGoButton );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_MESSAGE, OnExitGoButton );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_EXIT_HELP, OnExitHelp );
		Messenger.RemoveListener( TutorialConstants.TUTORIAL_EVENT_ON_ENTER_HELP, OnHelpEnter );
		
	}

	/**
	 * Getter for current tutorial turn. Always returns null
	 * 
	 * @return TutorialTurn
	 */
	public TutorialTurn CurrentTurn {
		get {
			return null;
		}
	}
	
	/**
	 * Getter for current tutorial action. If could not find return null
	 * 
	 * @return TutorialAction
	 */
	public TutorialAction CurrentAction {
		get {
			if( GameController.Instance == null || GameController.Instance.CurrentTurn == null ) {
				return null;
			}
			// Tutorial turns are stored per team, and the turn index counts only player actions in
			// that team's list, not raw array slots.
			int turnIndex = GameController.Instance.CurrentTurn.ActionsCount;
			// While an action animates, the controller has already advanced the turn counter, so
			// one is taken off to keep pointing at the action still playing.
			if( GameController.Instance.IsAnimating() ) {
				turnIndex--;
			}
			int teamIndex = ( int )GameController.Instance.CurrentTeam;
			// check if we have more actions in list
			if( Utils.IsBetween( teamIndex, 0, ( tutorialData.tutorialTurns.Length - 1 ) ) &&
			    Utils.IsBetween( turnIndex, 0, tutorialData.tutorialTurns[ teamIndex ].Actions.Length - 1 ) ) {
				TutorialAction action = null;
				int invertIndex = 0;
				TutorialTurn turn = this.tutorialData.tutorialTurns[ teamIndex ];
				// Walks the team's list and returns the Nth action flagged isPlayer, skipping
				// non-player entries. Example: flags [true,false,true] with turnIndex 1 returns
				// element 2.
				for( int i = 0; i < turn.Actions.Length; i++ ) {
					action = turn.Actions[ i ];
					if (action.isPlayer) {
						if ( invertIndex == turnIndex ) {
							return action;
						}
						invertIndex++;
					}
				}
			}
			// Also reached when fewer player actions exist than turnIndex + 1, even though
			// turnIndex passed the range check against the whole list length.
			return null;
		}
	}

	/**
	 * Check if we can select card. The current tutorial action ought to be the use card action and card ought to be
	 * defined
	 */
	public bool CanUseAnyCard {
		get {
			// check if we can select card
			return ( this.CurrentAction != null &&
			        this.CurrentAction.actionUID == 3 && 
			        this.CurrentAction.cardUID > 0 );
		}
	}
	
	/**
	 * Check if can select concrete card
	 */
	public bool CanSelectCard( int cardUID ) {
		// check if we can use card at all
		if( !this.CanUseAnyCard ) {
			return false;
		}
		// check if custom card is allowed for using
		return ( this.CurrentAction.cardUID == cardUID );
	}
	
	/**
	 * Check if we can select any unit. The current tutorial action ought to be the click unit action and unit ought
	 * to be defined.
	 */
	public bool CanUseAnyUnit {
		get {
			return ( this.CurrentAction != null &&
			        this.CurrentAction.actionUID == 1 &&
			        !Point.ReferenceEquals( CurrentAction.sourcePoint, null ) );
		}
	}

	/**
	 * Check if tutorial action is in progress
	 */
	public bool IsActing {
		get {
			return this.isShown;
		}
	}
	
	/**
	 * Check if we can use concrete unit in tutorial level.
	 * 
	 * @param unitTile Tile with unit
	 * @return True only if current tutorial action is defined AND its unit tile is defined AND equals the given
	 * tile one.
	 */
	public bool CanUseUnit( Tile unitTile ) {
		// check if we can use that unit at all
		return ( this.CurrentAction != null &&
		        !Point.ReferenceEquals( this.CurrentAction.sourcePoint, null ) &&
		        this.CurrentAction.sourcePoint.Equals( unitTile.Location ) );
	}

	/**
	 * Check if we can click tile
	 * 
	 * @param tile Tile we used to check
	 * @return True if can click
	 */
	public bool CanSelectTile( Tile tile ) {
		// check if we can use that unit at all
		return ( this.CurrentAction != null &&
		        !Point.ReferenceEquals( this.CurrentAction.destinationPoint, null ) &&
		        this.CurrentAction.destinationPoint.Equals( tile.Location ) );
	}

	/**
	 * Check if we can switch cards
	 */
	public bool CanSwitchCards {
		get {
			return this.canSwitchCards;
		}
	}

	/**
	 * On can switch
	 * 
	 * @param canSwitch Flag to allow switching
	 */
	private void OnCanSwitch( bool canSwitch ) {
		this.canSwitchCards = canSwitch;
	}

	// --------------------------------------------------------------------------------------
	// OBSERVER'S STUFF
	/**
	 * On tutorial action start
	 * 
	 * @param action Game action used to call this method
	 */
	private void OnTutorialActionStart( GameAction action ) {
		// Opponent moves and per-turn actions are played without tutorial hints.
		if( GameController.Instance.IsAITurn || action is PerTurnAction ) {
			return;
		}
		// Kept for the completion: by then the game action is counted and CurrentAction is the next one.
		playingAction = CurrentAction;
		ShowTutorialAction();
	}

	/**
	 * On tutorial action complete
	 * 
	 * @param action Game action used to call this method
	 */
	private void OnTutorialActionComplete( GameAction action ) {
		// check if we have more actions in list
		if( GameController.Instance.IsAITurn || action is PerTurnAction || playingAction == null ) {
			return;
		}
		TutorialAction tutorialAction = playingAction;
		playingAction = null;
		// remove pointer from clicked tile
		if( action is UseCardAction || action is ApplyUnitAbilitiesAction ) {
			// Read before FinishAction and turnToWin change, because changing them may move
			// CurrentAction on to the next step.
			NotPointer( tutorialAction.destinationPoint );
		}
		// update turn action at the end && move to next action
		tutorialAction.EndTurn( action );
		// The game action takes over the tutorial action's finish and skip callbacks so that later
		// completion reaches the tutorial step.
		action.ActionFinished = new Callback< GameAction >( tutorialAction.PlayAiMessages );
		action.SubmitFinished = new Callback< GameAction >( tutorialAction.EndTurn );
		// Must stay last: advancing turnToWin is what marks this step done.
		tutorialAction.CurrentTurn++;
		
	}

	/**
	 * Clean indicators of the next tutorial action
	 */
	private void CleanNextTutorialAction() {
		if( GameController.Instance.IsAITurn ) {
			return;
		}
		// Looks one step ahead of the current turn so the upcoming step's indicators can be
		// cleared in advance.
		int turnIndex = GameController.Instance.CurrentTurn.ActionsCount + 1;
		int teamIndex = ( int )GameController.Instance.CurrentTeam;
		// check if we have more actions in list
		if( Utils.IsBetween( teamIndex, 0, ( tutorialData.tutorialTurns.Length - 1 ) ) &&
		    Utils.IsBetween( turnIndex, 0, tutorialData.tutorialTurns[ teamIndex ].Actions.Length - 1 ) ) {
			// Each action with subType 1 up to the target pushes the index one further. The clamp
			// keeps it inside the list, so the last action is reused rather than overrunning.
			for( int i = 0; i <= turnIndex; i++ ) {
				if( tutorialData.tutorialTurns[ teamIndex ].Actions[ i ].subType == 1 ) {
					turnIndex = Mathf.Clamp( turnIndex + 1, 0, tutorialData.tutorialTurns[ teamIndex ].Actions.Length - 1 );
				}
			}
			TutorialAction action = tutorialData.tutorialTurns[ teamIndex ].Actions[ turnIndex ];
			
			CanUseHelp( action.cardUID );
			NotPointer( action.sourcePoint );
			NotPointer( action.destinationPoint );
		}
	}

	/**
	 * On enter go button tutorial action
	 */
	private void OnEnterGoButton() {
	}

	/**
	 * On select card tutorial action
	 * 
	 * @param card Card used to call this method
	 */
	private void OnSelectCard( Card card ) {
		// A card event only reacts when it is the exact card the current step asks for.
		if( GameController.Instance.IsAITurn || !CanSelectCard( card.uid ) ) {
			return;
		}
		ShowMessages( CurrentAction.OutroMessages );
		CanUseHelp( CurrentAction.cardUID );
		IsPointer( CurrentAction.destinationPoint );
	}
	
	/**
	 * On deselect card tutorial action
	 * 
	 * @param card Card used to call this method
	 */
	private void OnDeselectCard( Card card ) {
		if( GameController.Instance.IsAITurn || !CanSelectCard( card.uid ) ) {
			return;
		}
		if( !GameController.Instance.IsAnimating() ) {
			ShowTutorialAction();
		}
	}

	/**
	 * On unit selected tutorial action
	 * 
	 * @param unit Unit used to call this method
	 */
	private void UnitSelected( BaseUnit unit ) {
		if( GameController.Instance.IsAITurn || !CanUseUnit( unit.GetTile() ) ) {
			return;
		}
		// Selecting moves the pointer from the unit to its target tile; deselecting reruns the
		// step unless an animation is running.
		if( unit.IsSelected ) {
			ShowMessages( CurrentAction.OutroMessages );
			NotPointer( CurrentAction.sourcePoint );
			IsPointer( CurrentAction.destinationPoint );
		}
		else {
			if( !GameController.Instance.IsAnimating() ) {
				ShowTutorialAction();
			}
		}
	}

	/**
	 * On two click direction action
	 */
	private void OnTwoClickDir() {
		if( GameController.Instance.IsAITurn ) {
			return;
		}
		
		// help logic in help enter method
		if( onTwoDirClickCallback != null ) {
			onTwoDirClickCallback();
			onTwoDirClickCallback = null;
		}
		
		// hide tutorial message && free help button
		CloseAllIndicators();
		ShowTutorialAction();
	}

	/**
	 * On exit info panel tutorial action
	 */
	private void OnExitHelp() {
		// Only info-panel steps react; help exits at other times are ignored.
		if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID ) {
			if( GameController.Instance.IsAITurn ) {
				return;
			}
			
			canDeactivateHelp = true;
			
			// help logic in help enter method
			if( onExitHelpCallback != null ) {
				onExitHelpCallback();
				onExitHelpCallback = null;
			}
			
			// hide tutorial message && free help button
			CloseAllIndicators();
			ShowTutorialAction();
		}
	}

	/**
	 * On enter info panel tutorial action
	 */
	private void OnHelpEnter() {
		if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID ) {
			HideHelpIndicators();
			
			// Locks the help panel open until OnExitHelp runs the stored callback and unlocks it.
			canDeactivateHelp = false;
			
			ShowMessages( CurrentAction.OutroMessages );
			IsPointer( CurrentAction.destinationPoint );
			onExitHelpCallback = new Callback( OnHidePanelsClick );

			// Entering help counts as progress on this step.
			CurrentAction.CurrentTurn++;
		}
	}

	/**
	 * On exit info panel tutorial action
	 */
	private void OnExitInfoPanel() {
		CloseAllIndicators();
		
		if( HUD.Instance != null ) {
			HUD.Instance.SM_HideSpeechBoard();
		}
	}

	/**
	 * On exit go button tutorial action
	 */
	private void OnExitGoButton() {
		CloseAllIndicators();
		if( onInfoHideCallback != null ) {
			onInfoHideCallback();
			onInfoHideCallback = null;
		}
	}

	/**
	 * On welcome message closed
	 */
	private void OnWelcomeMessageClosed() {
		welcomeMessageClosed = true;
		if( GameController.Instance.IsAITurn ) {
			HUD.IM_StartOpponentTurnAnimation();
		}
	}

	/**
	 * Show tutorial action when we are waiting for it
	 */
	private void ShowTutorialAction() {
		// isShown guards against running two routines at once; the routine re-checks it after
		// waiting, because several calls can start before the flag is set.
		if( !isShown && GameController.Instance.CurrentGameState == GameState.Playing ) {
			StartCoroutine( ShowTutorialActionRoutine() );
		}
	}

	/**
	 * Show tutorial action after animation and messages end
	 */
	private IEnumerator ShowTutorialActionRoutine() {
		// wait until animation end
		while( GameController.Instance.IsAnimating() ) {
			yield return null;
		}
		// check if we still can continue showing tutorial actions
		if( isShown == true ) {
			yield break;
		}
		// Set only after the animation wait, so every return path must clear it again, or the
		// tutorial stalls.
		isShown = true;
		// check if tutorial is finished
		if( CurrentAction == null ) {
			isShown = false;
			yield break;
		}
		// show help button indicator if it's needed
		if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID ) {
			ShowHelpIndicators();
		}
		else if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNDO_ACTION_UID ) {
			CanUseEndTurnIndicator();
		}
		// wait for user's clicks on tutorial stuff to finish
		while( IsMessageShowing ) {
			yield return null;
		}
		
		// clean indicators of current action
		CanUseHelp( CurrentAction.cardUID );
		NotPointer( CurrentAction.sourcePoint );
		NotPointer( CurrentAction.destinationPoint );
		DisableEnemyHealthBar();
		// wait until animation end
		yield return new WaitForSeconds( GameController.Instance.IsAITurn ? 1.0f : 0.2f );
		// show messages from list
		ShowMessages( CurrentAction.IntroMessages );
		// wait for user's clicks on tutorial stuff to finish
		while( IsMessageShowing ) {
			yield return null;
		}
		// play AI's action
		if( GameController.Instance.IsAITurn ) {
			GameAction action = null;
			// Opponent moves are built from the same step data as player hints: a card on
			// clickUnitTile, or unit abilities driven by the tutorial action.
			if( CanUseAnyCard ) {
				Card card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.cards, CurrentAction.cardUID );
				Tile tile = GridManager.Instance.Grid.GetTileByGridPosition( CurrentAction.destinationPoint );
				action = new UseCardAction( card, tile );
			}
			else if( CanUseAnyUnit ) {
				action = new ApplyUnitAbilitiesAction( null, null );
				action.FromData( CurrentAction );
			}
			if( action != null ) {
				GameController.Instance.AddAction( action );
				action.Execute();
			}
		}
		// show player's hints
		else if( CanUseAnyCard ) {
			CanUseHelpButton( CurrentAction.cardUID );
		}
		else if( CanUseAnyUnit ) {
			// Avoids a second pointer when the target tile already shows one.
			if( !IsPointerOnTile( CurrentAction.destinationPoint ) ) {
				IsPointer( CurrentAction.sourcePoint );
			}
		}
		else if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNDO_ACTION_UID ) {
			// Undo and submit steps finish at once and move forward on the two-direction click
			// rather than on a game action.
			CurrentAction.EndTurn();
			onTwoDirClickCallback = new Callback( CurrentAction.PlayAndEndTurn );
			CurrentAction.CurrentTurn++;
		}
		else if( CurrentAction != null && CurrentAction.actionUID == GameActionData.SUBMIT_MESSAGE_UID ) {
			ShowArrowIndicators();
			CurrentAction.EndTurn();
			onTwoDirClickCallback = new Callback( CurrentAction.PlayAndEndTurn );
			CurrentAction.CurrentTurn++;
		}
		else if( CurrentAction != null && CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID ) {
			CurrentAction.EndTurn();
		}
		// Releases the guard so the next step can be shown.
		isShown = false;
	}
	
	/**
	 * Show AI (enemy) action
	 */
	private void ShowMachineAction() {
		// check if we are on AI's turn now
		if( !GameController.Instance.IsAITurn ) {
			return;
		}
		// check if we are ready to do smth
		if( !isShown ) {
			StartCoroutine( ShowTurotiralActionWhenEnemyTurn() );
		}
	}

	/**
	 * End AI's turn when it has nothing more to do
	 */
	private IEnumerator ShowTurotiralActionWhenEnemyTurn() {
		// check if his states still playing
		if( !GameController.Instance.IsAITurn ) {
			yield break;
		}
		// check if we still can continue showing tutorial actions
		if( isShown == true ) {
			yield break;
		}
		isShown = true;
		// Gives queued animations a second to start before deciding whether to end the turn.
		yield return new WaitForSeconds( 1.0f );
		if( GameController.Instance.IsAITurn && !GameController.Instance.IsAnimating() ) {
			// check if tutorial is finished or there is nothing to play
			if( CurrentAction == null || GameController.Instance.PlayingCardsLength() == 0 ) {
				GameController.Instance.EndTurn();
			}
		}
		isShown = false;
	}

	/**
	 * Show messages one after another
	 * 
	 * @param messageArray Info about messages to show
	 */
	public void ShowMessages( TutorialMessage[] messageArray ) {
		// do nothing if no data
		if( messageArray != null && messageArray.Length > 0 ) {
			// first assign 
			for( int i = 0; i < messageArray.Length; i++ ) {
				// Links the messages into a chain; the last gets a null next, which ends the chain
				// in OnInExitMessage.
				messageArray[ i ].NextMessage = ( i + 1 >= messageArray.Length ) ? null : messageArray[ i + 1 ];
			}
			// show first message in array
			OnShowFirstMessage( messageArray[ 0 ] );
		}
	}

	/**
	 * Show first message
	 * 
	 * @param message Current message
	 */
	private void OnShowFirstMessage( TutorialMessage message ) {
		// check if NULL
		if( message == null ) {
			IsMessageShowing = false;
			return;
		}
		// Stays true until the chain ends; routines poll this flag to wait for the player.
		IsMessageShowing = true;
		// check if need show hand 
		if( message.Type == TutorialMessage.TutorialMessageType.SPEECH ) {
			if( !string.IsNullOrEmpty( message.MessageText ) && HUD.Instance != null ) {
				// check if can show again, then show
				if( !string.IsNullOrEmpty( message.MessageText ) ) {
					HUD.Instance.SM_ShowSpeechBoard( message.MessageText );
				}
				else {
					HUD.Instance.SM_HideSpeechBoard();
				}
				OnInExitMessage( message );
			}
			else {
				// Nothing to say: the chain goes on.
				OnInExitMessage( message );
			}
		}
		// check if speech should be shown
		else if( message.Type == TutorialMessage.TutorialMessageType.SWITCHER ) {
			// SWITCHER speaks only while the extra panel is active and otherwise just skips to the
			// next message; SWITCHEREXTRA below works the other way round.
			if( !string.IsNullOrEmpty( message.MessageText ) && HUD.Instance != null && HUD.Instance.IsExtraPanelActivated ) {
				// check if can show again, then show
				if( !string.IsNullOrEmpty( message.MessageText ) ) {
					HUD.Instance.SM_ShowSpeechBoard( message.MessageText );
				}
				else {
					HUD.Instance.SM_HideSpeechBoard();
				}
				OnGoodSwitch();
				onInfoHideCallback = OnShowSwitcherNext;
				onTwoDirClickCallback = OnInfoMessageClicked;
			}
			else if( !string.IsNullOrEmpty( message.MessageText ) && HUD.Instance != null && !HUD.Instance.IsExtraPanelActivated ) {
				OnInExitMessage( message );
			}
			else {
				OnInExitMessage( message );
			}
		}
		// check if we need to show less messages
		else if( message.Type == TutorialMessage.TutorialMessageType.SWITCHEREXTRA ) {
			if( !string.IsNullOrEmpty( message.MessageText ) && HUD.Instance != null && !HUD.Instance.IsExtraPanelActivated ) {
				// check if can show again, then show
				if( !string.IsNullOrEmpty( message.MessageText ) ) {
					HUD.Instance.SM_ShowSpeechBoard( message.MessageText );
				}
				else {
					HUD.Instance.SM_HideSpeechBoard();
				}
				OnGoodSwitch();
				onInfoHideCallback = OnInfoMessageClicked3;
				onTwoDirClickCallback = OnInfoMessageClicked2;
			}
			else if( !string.IsNullOrEmpty( message.MessageText ) && HUD.Instance != null && HUD.Instance.IsExtraPanelActivated ) {
				OnInExitMessage( message );
			}
			else {
				OnInExitMessage( message );
			}
		}
		// show hand messages - last
		else if( message.Type == TutorialMessage.TutorialMessageType.SHOW_HANDS ) {
			// Hand and arrow messages move on when their own exit callback fires, not right away.
			message.OnComplete = OnInExitMessage;
			if( HUD.Instance != null ) {
				HUD.Instance.SM_HideSpeechBoard();
			}
			GameController.Instance.ShowHands( message );
		}
		// show arrow - last
		else if( message.Type == TutorialMessage.TutorialMessageType.HEALTHBARPOINTER ) {
			message.OnComplete = OnInExitMessage;
			if( HUD.Instance != null ) {
				HUD.Instance.SM_HideSpeechBoard();
			}
			EnableEnemyHealthBar();
			GameController.Instance.ShowHands( message );
		}
	}

	/**
	 * On exit message tutorial action
	 * 
	 * @param message Current message
	 */
	private void OnInExitMessage( TutorialMessage message ) {
		// check if there are message again to show
		if( message != null && message.NextMessage != null ) {
			OnShowFirstMessage( message.NextMessage );
		}
		else {
			IsMessageShowing = false;
		}
	}
	
	/**
	 * Enable necessary help
	 * 
	 * @param index Help index
	 */
	private void CanUseHelpButton( int index ) {
		// first element is always empty
		if( index <= 0 ) {
			return;
		}
		HUD.Instance.ShowPreviewPanel( index );
	}
	
	/**
	 * Enable necessary help
	 * 
	 * @param index Help index
	 */
	private void CanUseHelp( int index ) {
		// first element is always empty
		if( index <= 0 ) {
			return;
		}
		HUD.Instance.ShowHelpPanel( index );
	}
	
	/**
	 * Create unit pointer on tile
	 * 
	 * @param tilePoint Unit coords
	 */
	private void IsPointer( Point tilePoint ) {
		if( Point.ReferenceEquals( tilePoint, null ) ) {
			return;
		}
		// create unit command
		CreateUnitCommand command = new CreateUnitCommand();
		command.unitName = UnitPointer.UNIT_POINTER;
		command.tile = GridManager.Instance.Grid.GetTileByGridPosition( tilePoint );
		// The pointer is added as a unit; the creation callback is turned off so it does not count
		// as a real spawn.
		command.runCreationCallback = false;
		// execute command		
		GameController.Instance.ExecuteCommand( command );
	}
	
	/**
	 * Remove unit pointers from tile
	 * 
	 * @param tilePoint Tile
	 */
	private void NotPointer( Point tilePoint ) {
		if( Point.ReferenceEquals( tilePoint, null ) ) {
			return;
		}
		// Removes every pointer on the tile, however many there are.
		List< BaseUnit > selectedUnits = GridManager.Instance.Grid.GetTileByGridPosition( tilePoint ).GetUnits( UnitPointer.IsUnitPointer );
		// select
		foreach( BaseUnit unit in selectedUnits ) {
			if( unit is UnitPointer ) {
				Destroy( unit.gameObject );
			}
		}
	}

	/**
	 * Check if there is unit pointer on tile
	 * 
	 * @param tilePoint Tile position
	 * @return True if there is unit pointer
	 */
	private bool IsPointerOnTile( Point tilePoint ) {
		bool isPointer = false;
		if( Point.ReferenceEquals( tilePoint, null ) ) {
			return isPointer;
		}
		List< BaseUnit > selectedUnits = GridManager.Instance.Grid.GetTileByGridPosition( tilePoint ).GetUnits( UnitPointer.IsUnitPointer );
		// select
		foreach( BaseUnit unit in selectedUnits ) {
			if( unit is UnitPointer ) {
				isPointer = true;
			}
		}
		return isPointer;
	}

	/**
	 * Show end turn indicator
	 */
	private void CanUseEndTurnIndicator() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_ShowSubmitPointer();
		}
	}
	
	/**
	 * Hide end turn indicator
	 */
	private void CloseEndTurnIndicator() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_HideSubmitPointer();
		}
	}

	/**
	 * Show help button indicator
	 */
	private void ShowHelpIndicators() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_ShowHelpPointer();
		}
	}
	
	/**
	 * Hide help button indicator
	 */
	private void HideHelpIndicators() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_HideHelpPointer();
		}
	}

	/**
	 * Show arrow indicator for go button
	 */
	private void ShowArrowIndicators() {
		if( HUD.Instance != null ) {
			HUD.Instance.TurnOnHideBlocking();
			HUD.Instance.SM_ShowSubmitPointer();
		}
	}
	
	/**
	 * Hide arrow indicator for go button
	 */
	private void HideArrowIndicators() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_HideSubmitPointer();
		}
	}
	
	/**
	 * On good switch
	 */
	private void OnGoodSwitch() {
		OnCanSwitch( true );
		if( HUD.Instance != null ) {
			HUD.Instance.SM_ShowSwitchPointer();
			HUD.Instance.SetGoodPolygonColor();
		}
	}
	
	/**
	 * On bad switch
	 */
	private void OnBadSwitch() {
		// no longer need to keep announce
		OnCanSwitch( false );
		if( HUD.Instance != null ) {
			HUD.Instance.SM_HideSwitcherPointer();
			HUD.Instance.SetNormalPolygonColor();
		}
	}
	
	/**
	 * Hide tutorial indicators
	 */
	private void CloseAllIndicators() {
		HideArrowIndicators();
		CloseEndTurnIndicator();
		OnBadSwitch();
		DisableEnemyHealthBar();
	}
	
	/**
	 * Enable visual for enemy healthbar
	 */
	private void EnableEnemyHealthBar() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_SetActiveHelthPointer( Team.TEAM_2 );
		}
	}
	
	/**
	 * Disable visual for enemy healthbar
	 */
	private void DisableEnemyHealthBar() {
		if( HUD.Instance != null ) {
			HUD.Instance.SM_UnActiveHelthPointer( Team.TEAM_2 );
		}
	}

	// --------------------------------------------------------------------------------------
	// UPDATE
	/**
	 * Update is called once per frame.
	 */
	private void Update() {
		// Nothing is driven until the welcome message is closed, the game is in PLAY, no animation
		// runs and a turn has loaded.
		if( !welcomeMessageClosed ) {
			return;
		}
		if( !Application.isPlaying || GameController.Instance.CurrentGameState != GameState.Playing ) {
			return;
		}
		if( GameController.Instance.IsAnimating() ) {
			return;
		}
		
		// wait until turn is loaded
		if( GameController.Instance.CurrentTurn == null ) {
			return;
		}
		
		// check if it's human's turn
		if( !GameController.Instance.IsAITurn ) {
			// A change of team starts the step for the newly active human player once.
			if( this.currentUserTeamIndex != GameController.Instance.CurrentTeam ) {
				this.currentUserTeamIndex = GameController.Instance.CurrentTeam;
				ShowTutorialAction();
			}
			else if( GameController.Instance.IsAITurn && !GameController.Instance.IsAnimating() && !GameController.Instance.IsAITurn) {
				ShowTutorialAction();
			}
		}
		// show AI's actions
		else if( GameController.Instance.IsAITurn && GameController.Instance.PlayingCardsLength() == 0 ) {
			ShowMachineAction();
		}
	}

	/**
	 * Load initial tutorial parameters into model
	 */
	private void LoadInitialTutorialParameters() {
		// reset counters of all tutorial actions to play tutorial again
		for( int i = 0; i < tutorialData.tutorialTurns.Length; i++ ) {
			for( int j = 0; j < tutorialData.tutorialTurns[ i ].Actions.Length; j++ ) {
				// turnToWin counts progress on each step; clearing all of them restarts the whole
				// script.
				tutorialData.tutorialTurns[ i ].Actions[ j ].CurrentTurn = 0;
			}
		}
	}

	/**
	 * Notify about panel hidding
	 */
	private void OnHidePanelsClick() {
		Messenger.Broadcast( TutorialConstants.TUTORIAL_EVENT_ON_WAIT_FOR_GAME_INFO_CLOSE );
		CurrentAction.PlayAndEndTurn();
	}
	
	/**
	 * Clean external tutorial components
	 */
	private void OnInfoMessageClicked() {
		Messenger.Broadcast( TutorialConstants.TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT );
		CurrentAction.PlayAndEndTurn();
	}

	/**
	 * Show next skip message
	 */
	private void OnShowSwitcherNext() {
		// A second message is shown first if present; otherwise the panels are closed and the step
		// moves forward.
		if( CurrentAction.message2 != null ) {
			OnShowFirstMessage( CurrentAction.message2 );
		}
		else {
			OnHidePanelsClick();
		}
	}

	/**
	 * Clean external tutorial components
	 */
	private void OnInfoMessageClicked2() {
		Messenger.Broadcast( TutorialConstants.TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT2 );
		CurrentAction.PlayAiMessages();
	}
	
	/**
	 * Clean external tutorial components
	 */
	private void OnInfoMessageClicked3() {
		Messenger.Broadcast( TutorialConstants.TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT3 );
		CurrentAction.EndTurn();
	}
}
