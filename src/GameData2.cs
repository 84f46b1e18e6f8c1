/*
 * Holds one level's configuration, read from and written to a Hashtable, and maintains the
 * expression that decides when the game is over. The constructor subscribes five handlers to
 * Events. Once Init has built gameOverEquation, these handlers keep its flag and card symbols
 * current as actions begin and end, cards are reported and the AI acts; before Init they do
 * nothing. IsPlayerGoalReached and IsAIGoalReached fill the board symbols for one side from
 * BaseUnit.GetAllUnits and GameController's decks, then evaluate the expression. OnBeforeAIPhase
 * and OnAfterPlayerAction scan the units with their own rules. CreateDeck turns the configured
 * card lists into a Deck, and the nested CardData, HintData and HintsData types are the serialized
 * parts of the configuration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExpressionEvaluation;

/// <summary>
/// Level setup: teams, decks, tutorial and hint data, and the game-over expression. Init
/// must run before OnBeforeAIPhase or OnAfterPlayerAction, because both dereference
/// gameOverEquation without a null check.
/// </summary>
public class GameData2 : JsonInterface
{
	/// <summary>
	/// One configured deck entry. CreateDeck uses UID both to build the entry and to find the
	/// created card again, and tests the two highlight strings only for being non-empty.
	/// </summary>
	public class CardData : JsonInterface
	{
		public int UID;
		public string initialHighlight;
		public string initialTutorialHighlight;

		public CardData()
		{}

		public override void FromJson(Hashtable json)
		{
			// Absent keys leave UID at 0 and both highlight strings null.
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675401)))
			{
				UID = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168675401)];
			}
			
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690688)))
			{
				initialHighlight = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168690688)];
			}
			
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690699)))
			{
				initialTutorialHighlight = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168690699)];
			}
		}

		public override void ToJsonObject(Hashtable json)
		{
			json[HeartbeatEvent.FunctionToken.NewMethod(1168675401)] = UID;
			json[HeartbeatEvent.FunctionToken.NewMethod(1168690688)] = initialHighlight;
			json[HeartbeatEvent.FunctionToken.NewMethod(1168690699)] = initialTutorialHighlight;
		}
	}
	
	/// <summary>
	/// One hint. Each string stays empty, not null, when the loaded table lacks its key.
	/// </summary>
	public class HintData : JsonInterface
	{
		public string message = string.Empty;
		public string card = string.Empty;
		public string unit = string.Empty;
		// The mentor popup's title key and picture path (HintsMentor); empty for none.
		public string hintTitle = string.Empty;
		public string hintPicture = string.Empty;
		
		public HintData()
		{}
		
		public override void FromJson(Hashtable json)
		{
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675393)))
			{
				message = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168675393)];
			}
			
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675306)))
			{
				card = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168675306)];
			}
			
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675425)))
			{
				unit = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168675425)];
			}
			
			if (json.Contains("hintTitle"))
			{
				hintTitle = (string)json["hintTitle"];
			}
			
			if (json.Contains("hintPicture"))
			{
				hintPicture = (string)json["hintPicture"];
			}
		}
		
		public override void ToJsonObject(Hashtable json)
		{
			json[HeartbeatEvent.FunctionToken.NewMethod(1168675393)] = message;
			json[HeartbeatEvent.FunctionToken.NewMethod(1168675306)] = card;
			json[HeartbeatEvent.FunctionToken.NewMethod(1168675425)] = unit;
			json["hintTitle"] = hintTitle;
			json["hintPicture"] = hintPicture;
		}
	}

	public class HintsData : JsonInterface
	{
		// The number of the player's actions in the mission, over all its attempts, after which
		// this step's hints are shown.
		public int uses;
		
		/// <summary>
		/// Starts as an empty array, so a step read without a hint list still has a non-null array
		/// to iterate.
		/// </summary>
		public HintData[] hints = new HintData[0];
		
		public HintsData()
		{}
		
		public override void FromJson(Hashtable json)
		{
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675298)))
			{
				uses = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168675298)];
			}
			
			if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690706)))
			{
				// The value must be a JSON array, given the ArrayList cast; when present, it
				// replaces the default array.
				hints = MiniJsonExtensions.toArray<HintData>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168690706)]);
			}
		}
		
		public override void ToJsonObject(Hashtable json)
		{
			json[HeartbeatEvent.FunctionToken.NewMethod(1168675298)] = uses;
			json[HeartbeatEvent.FunctionToken.NewMethod(1168690706)] = hints;
		}
	}

	public string player1Team = HeartbeatEvent.FunctionToken.NewMethod(1168690717);
	public string player1Hand
		   = HeartbeatEvent.FunctionToken.NewMethod(1168690937);

	/// <summary>
	/// Unlike player 1's fields, these start null and stay null when the table has no value for
	/// them.
	/// </summary>
	public string player2Team;
	public string player2Hand;

	public string player1Name;
	public string player2Name;

	public string tutorialGameToken
		   = HeartbeatEvent.FunctionToken.NewMethod(1168690903);

	public string gameToken = HeartbeatEvent.FunctionToken.NewMethod(1168690867);

	public string gameString = HeartbeatEvent.FunctionToken.NewMethod(1168690833);

	/// <summary>
	/// The game-over expression's source text. Init substitutes a default token when this is null,
	/// empty or whitespace-only.
	/// </summary>
	public string gameOverCondition;
	public string sceneName;

	public string mapString = string.Empty;
	public string mapToken = string.Empty;

	/// <summary>
	/// Stays -1 when the loaded table has no value for it.
	/// </summary>
	public int player2MonsterCount = -1;

	public GridConfig gridConfig;

	/// <summary>
	/// Init raises a deckCount of 0 to 1, and then copies deckCount into a turnTimer of 0. With
	/// both absent, that gives 1 and 1; with deckCount 3 and no turnTimer, it gives 3 and 3.
	/// </summary>
	public int deckCount;
	public int turnTimer;
	public CardData[] player1Deck;
	public CardData[] player2Deck;
	/// <summary>
	/// The level's own variables. Init seeds gameOverEquation with each name and starting value,
	/// and AppendAdditionalData reads their current values back out.
	/// </summary>
	public ExpressionVariable[] equationParams;
	/// <summary>
	/// Null until Init runs. All five event handlers skip their work while it is null, and
	/// IsSideBeaten calls Init if it is still null.
	/// </summary>
	public ExpressionEval gameOverEquation;
	public TutorialTurn[] tutorialTurns;
	public HintsData[] arrayHints;

	/// <summary>
	/// Defaults to TEAM_2 when the table holds no faction.
	/// </summary>
	public Team player1Faction = Team.TEAM_2;

	// Player 2 is the AI: its team.
	public Team aiTeam = Team.TEAM_2;

	// The team that takes the first turn.
	public Team teamTurn = Team.TEAM_1;

	// The TeamsConfig ids of player 1's and player 2's teams.
	public int teamId1 = 1;
	public int teamId2 = 2;

	// The avatar shown for the AI opponent; -1 for none (the player's own is shown).
	public int EnemyAvatarUID = -1;

	/// <summary>
	/// Each instance registers its own handlers as soon as it is constructed, before any data is
	/// loaded. The explicit Callback types select which overload of OnGameActionEnd and
	/// OnGameActionBegin each event receives.
	/// </summary>
	public GameData2()
	{
		Events.AddListener(HeartbeatEvent.FunctionToken.NewMethod(1168689783), new Callback(OnBeforeAIAction));

		Events.AddListener<GameAction>(HeartbeatEvent.FunctionToken.NewMethod(1168675634), new Callback<GameAction>(OnGameActionEnd));
		Events.AddListener<GameAction>(HeartbeatEvent.FunctionToken.NewMethod(1168675029), new Callback<GameAction>(OnGameActionBegin));
		Events.AddListener(HeartbeatEvent.FunctionToken.NewMethod(1168689994), new Callback(OnGameActionBegin));
		Events.AddListener<Card>(HeartbeatEvent.FunctionToken.NewMethod(1168673619), new Callback<Card>(OnGameActionEnd));
	}

	/// <summary>
	/// Runs only when the garbage collector finalizes the object. The new delegate instances match
	/// the registered ones because delegate equality compares target and method.
	/// </summary>
	~GameData2()
	{
		Events.RemoveListener(HeartbeatEvent.FunctionToken.NewMethod(1168689783), new Callback(OnBeforeAIAction));

		Events.RemoveListener<GameAction>(HeartbeatEvent.FunctionToken.NewMethod(1168675634), new Callback<GameAction>(OnGameActionEnd));
		Events.RemoveListener<GameAction>(HeartbeatEvent.FunctionToken.NewMethod(1168675029), new Callback<GameAction>(OnGameActionBegin));
		Events.RemoveListener(HeartbeatEvent.FunctionToken.NewMethod(1168689994), new Callback(OnGameActionBegin));
		Events.RemoveListener<Card>(HeartbeatEvent.FunctionToken.NewMethod(1168673619), new Callback<Card>(OnGameActionEnd));
	}

	/// <summary>
	/// The order matters. deckCount must be fixed before turnTimer copies it, and the condition
	/// text must be final before it is parsed. Calling Init again builds a new expression, which
	/// discards every symbol value the handlers have set since the last call.
	/// </summary>
	public void Init()
	{
		if (deckCount == 0)
		{
			deckCount = 1;
		}

		if (turnTimer == 0)
		{
			turnTimer = deckCount;
		}

		// IsNullOrEmpty runs first, so Trim is never called on null; text made only of whitespace
		// is replaced as well.
		if (string.IsNullOrEmpty(gameOverCondition) || string.IsNullOrEmpty(gameOverCondition.Trim()))
		{
			gameOverCondition = HeartbeatEvent.FunctionToken.NewMethod(1168691055);
		}

		// The seven built-in symbols start as false, false, the tutorial setting, false, false,
		// false and 0. The event handlers and the side checks later overwrite them.
		gameOverEquation = new ExpressionEval(gameOverCondition);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168690991), false);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691002), false);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168690963), GameSettings.Instance.hasTutorial);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691172), false);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691197), false);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691109), false);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691135), 0);

		// A null or empty parameter list skips seeding and leaves only the built-in symbols.
		if (equationParams != null && equationParams.Length > 0)
		{
			for (int index = 0; index < equationParams.Length; index++)
			{
				ExpressionVariable variable = equationParams[index];
				
				// Level variables are set after the built-ins, so a variable that shares a
				// built-in symbol's name replaces that symbol's starting value.
				gameOverEquation.SetSymbol(variable.name, variable.GetValue());
			}
		}

		// Runs only after every symbol has been set.
		gameOverEquation.GenerateBlocks();
	}

	/// <summary>
	/// Gives another expression the level's variables with the values they have now in the
	/// game-over expression (custom-variable actions may have changed them since the start).
	/// </summary>
	public void AppendAdditionalData(ExpressionEval evaluation)
	{
		// Before Init, or with no level variables, the target expression is left untouched and no
		// error is raised.
		if (equationParams == null || gameOverEquation == null)
		{
			return;
		}
		for (int index = 0; index < equationParams.Length; index++)
		{
			string name = equationParams[index].name;
			evaluation.SetSymbol(name, gameOverEquation.EvaluateClientVariable(name));
		}
	}

	/// <summary>
	/// The player's goal: the game-over expression holds over the AI's side of the board.
	/// </summary>
	public bool IsPlayerGoalReached()
	{
		// Checks the board from the AI's side: the player wins when the expression holds with
		// aiTeam's units and deck.
		return IsSideBeaten(aiTeam);
	}

	/// <summary>
	/// The AI's goal: the same expression holds over the player's side. The symbols are set back
	/// to the AI's side afterwards, so the expression's state stays the player's goal's.
	/// </summary>
	public bool IsAIGoalReached()
	{
		// Picks the side opposite the AI: TEAM_1 maps to TEAM_2, and any other value maps to
		// TEAM_1. With the default aiTeam of TEAM_2, the player's side is TEAM_1.
		bool reached = IsSideBeaten(aiTeam == Team.TEAM_1 ? Team.TEAM_2 : Team.TEAM_1);
		SetSideSymbols(aiTeam);
		return reached;
	}

	/// <summary>
	/// Calls Init lazily if it has not run yet. The flag symbols set by the handlers carry into the
	/// evaluation along with the board symbols written here.
	/// </summary>
	private bool IsSideBeaten(Team side)
	{
		if (gameOverEquation == null)
		{
			Init();
		}
		SetSideSymbols(side);
		return gameOverEquation.EvaluateBool();
	}

	/// <summary>
	/// Sets the board symbols of the game-over expression for one side: 1168691172 true when the
	/// side has no living character in play, 1168691197 true when it has no living victory unit in
	/// play, 1168691109 true when it has no living unit in play and no unit card left in its deck.
	/// </summary>
	private void SetSideSymbols(Team side)
	{
		// A unit counts only when it is non-null, belongs to this side, is in play and is alive. A
		// VictoryUnit sets hasVictoryUnit, and any other unit type sets hasCharacter.
		bool hasCharacter = false, hasVictoryUnit = false;
		List<BaseUnit> allUnits = BaseUnit.GetAllUnits();
		for (int index = 0; index < allUnits.Count; index++)
		{
			BaseUnit unit = allUnits[index];
			if (unit != null && unit.team == side && unit.IsInPlay(null) && unit.IsAlive)
			{
				if (unit is VictoryUnit)
				{
					hasVictoryUnit = true;
				}
				else
				{
					hasCharacter = true;
				}
			}
		}
		// Uses the current deck when the side is the team whose turn it is, and the opponent's
		// deck otherwise. For example, TEAM_1 checked during TEAM_2's turn uses OpponentsDeck.
		Deck deck = (side == GameController.Instance.CurrentTeam) ? GameController.Instance.CurrentDeck : GameController.Instance.OpponentsDeck;
		// A missing deck counts as having no unit cards.
		bool hasCards = deck != null && deck.HasUnitCards();

		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691172), !hasCharacter);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691197), !hasVictoryUnit);
		// The third symbol is true only when all three are absent. A side with an empty board but
		// a unit card left in its deck gets true, true, false.
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691109), !hasCharacter && !hasVictoryUnit && !hasCards);
	}

	/// <summary>
	/// Sets the action flag when an action ends, and OnGameActionBegin clears it when the next one
	/// starts. The flag is therefore true between two actions and false while an action runs.
	/// </summary>
	private void OnGameActionEnd(GameAction action)
	{
		if (gameOverEquation != null)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691002), true);
		}
	}

	/// <summary>
	/// Stores the reported card's UID in the numeric symbol that Init started at 0.
	/// </summary>
	private void OnGameActionEnd(Card card)
	{
		if (gameOverEquation != null)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691135), card.GetUID());
		}
	}

	/// <summary>
	/// Besides clearing the action flag, this refreshes the tutorial symbol from TutorialLoaded,
	/// replacing the hasTutorial value Init used.
	/// </summary>
	private void OnGameActionBegin(GameAction action)
	{
		if (gameOverEquation != null)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691002), false);
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168690963),
			                             GameSettings.Instance.TutorialLoaded());
		}
	}

	/// <summary>
	/// The parameterless begin event only refreshes the tutorial symbol and leaves the action flag
	/// as it is.
	/// </summary>
	private void OnGameActionBegin()
	{
		if (gameOverEquation != null)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168690963),
			                             GameSettings.Instance.TutorialLoaded());
		}
	}

	/// <summary>
	/// Turns on the flag that Init started at false.
	/// </summary>
	private void OnBeforeAIAction()
	{
		if (gameOverEquation != null)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168690991), true);
		}
	}

	/// <summary>
	/// Builds player 1's deck, on player 1's team deck, from both configured lists, player 1's
	/// cards first, then player 2's.
	/// The first startingHandSize cards start in hand and the rest start in the deck. With no
	/// player 1 cards, the deck comes back empty, even if player 2 cards are configured.
	/// </summary>
	public Deck CreateDeck()
	{
		Deck deck = Deck.GetDeckPrefabForTeam(GameController.TeamId1);

		if (player1Deck == null || player1Deck.Length == 0)
		{
			// Empties the cards list of the object GetDeckPrefabForTeam returned, and that same
			// object is returned.
			deck.cards.Clear();
		}
		else
		{
			List<CardData> extraCards = new List<CardData>();
			DeckDataJson deckDataJson = new DeckDataJson();

			// Player 1's entries come first; a null player2Deck adds nothing.
			extraCards.AddRange(player1Deck);

			if (player2Deck != null)
			{
				extraCards.AddRange(player2Deck);
			}

			deckDataJson.cards = new CardDataJson[extraCards.Count];

			for (int index = 0; index < extraCards.Count; index++)
			{
				// Position decides each card's starting state. With startingHandSize 4, two player
				// 1 cards and three player 2 cards, indexes 0 to 3 start in hand, so two player 2
				// cards are dealt into the hand, and index 4 starts in the deck.
				deckDataJson.cards[index] =  new CardDataJson(extraCards[index].UID,
				                                       (index < GameSettings.Instance.startingHandSize ? 
					                                       Card.CardState.IN_HAND : 
					                                       Card.CardState.IN_DECK));
			}

			// Highlights are applied only while a game is loading: a card whose configured entry
			// names a highlight (tutorial or plain) starts highlighted.
			Callback<Card, int> onCreateDeckCard
				= delegate(Card card, int position)
				{
					// Outside a game load, the callback changes nothing.
					if (!GameController.Instance.isLoadingGame)
					{
						return;
					}

					// Every entry whose UID matches is checked, so a UID listed several times
					// applies each of those entries' highlight strings.
					foreach (CardData extra in extraCards)
					{
						if (extra.UID == card.GetUID())
						{
							if (!string.IsNullOrEmpty(extra.initialTutorialHighlight))
							{
								card.HighLight();
							}

							if (!string.IsNullOrEmpty(extra.initialHighlight))
							{
								card.HighLight();
							}
						}
					}
				};

			// The callback ignores its position argument and matches cards only by UID.
			deck.LoadData(deckDataJson, onCreateDeckCard);
		}

		return deck;
	}

	/// <summary>
	/// Every flag starts true and is cleared by deployed units of any team, since there is no team
	/// filter. A living VictoryUnit clears hasMinions, a living Character clears hasHeroes and
	/// hasMonsters, and a dead unit clears hasMonsters. A living unit of any other type changes
	/// nothing.
	/// </summary>
	public bool OnBeforeAIPhase()
	{
		BaseUnit unit;
		bool hasHeroes = true, hasMinions = true, hasMonsters = true;

		int index;
		
		List<BaseUnit> allUnits = BaseUnit.GetAllUnits();
		
		for (index = 0; index < allUnits.Count; index++)
		{
			unit = allUnits[index];

			if (unit != null && unit.IsDeployed(null))
			{
				if (unit.IsAlive)
				{
					if (unit is VictoryUnit)
					{
						hasMinions = false;
					}
					else if (unit is Character)
					{
						hasHeroes = false;
						hasMonsters = false;
					}
				}
				else if (unit.IsDead)
				{
					hasMonsters = false;
				}
			}
		}

		// During the AI turn, an opponent deck that is done (no unused card left), with no living
		// VictoryUnit seen, forces hasHeroes and hasMonsters off as well.
		if (!GameController.Instance.OpponentsDeck.HasCards() && (!hasMinions) && GameController.Instance.IsAITurn)
		{
			hasHeroes = false;
			hasMonsters = false;
		}

		// Written without negation, so true here means that no unit of that kind was seen.
		// OnAfterPlayerAction writes the negated values instead.
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691172), hasHeroes);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691197), hasMinions);
		gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691109), hasMonsters);
		
		// On the player's turn, the game-over expression decides. On the AI turn, the ternary
		// reduces to hasHeroes || hasMinions: a living Character with no living VictoryUnit gives
		// false || true, which is true.
		return (!GameController.Instance.IsAITurn ? 
		        gameOverEquation.EvaluateBool() : 
		        (hasHeroes ? true : hasMinions));
	}

	/// <summary>
	/// Counts units with IsInPlay rather than IsDeployed, again for every team. The symbols are
	/// written only on the AI turn; on the player's turn, the expression is left unchanged.
	/// </summary>
	public bool OnAfterPlayerAction()
	{
		BaseUnit unit;
		// True only on the player's turn once the current deck is done (no unused card left), and
		// it then forces the result to false.
		bool hasVictoryObjects
				= (!GameController.Instance.IsAITurn) && !GameController.Instance.CurrentDeck.HasCards();
		bool hasHeroes = true, hasMinions = true, hasMonsters = true;

		int index;
		
		List<BaseUnit> allUnits = BaseUnit.GetAllUnits();
		
		for (index = 0; index < allUnits.Count; index++)
		{
			unit = allUnits[index];
			
			if (unit != null && unit.IsInPlay(null))
			{
				if (unit.IsAlive)
				{
					if (unit is VictoryUnit)
					{
						hasMinions = false;
					}
					else if (unit is Character)
					{
						hasHeroes = false;
						hasMonsters = false;
					}
				}
				else if (unit.IsDead)
				{
					hasMonsters = false;
				}
			}
		}
		
		if (GameController.Instance.IsAITurn)
		{
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691172), !hasHeroes);
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691197), !hasMinions);
			gameOverEquation.SetSymbol(HeartbeatEvent.FunctionToken.NewMethod(1168691109), !hasMonsters);
		}

		// For example, on the player's turn with cards left and only a living VictoryUnit in play,
		// hasHeroes stays true and the result is true. Once the deck has no cards left, the same
		// board gives false.
		return (hasHeroes || hasMinions) && (!hasVictoryObjects);
	}

	/// <summary>
	/// Like GameData, each value is cast directly and applied only when its key is present, so
	/// absent keys keep the defaults set at construction.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168691084)))
		{
			player1Team = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168691084)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168691095)))
		{
			player1Hand = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168691095)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168691102)))
		{
			player2Team = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168691102)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699496)))
		{
			player2Hand = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699496)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699506)))
		{
			player1Name = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699506)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699516)))
		{
			player2Name = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699516)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699462)))
		{
			tutorialGameToken = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699462)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168686067)))
		{
			gameToken = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168686067)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699473)))
		{
			gameString = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699473)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699480)))
		{
			gameOverCondition = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699480)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675314)))
		{
			sceneName = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168675314)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699427)))
		{
			gridConfig = MiniJsonExtensions.toObject<GridConfig>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168699427)]);
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690780)))
		{
			deckCount = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690780)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690727)))
		{
			turnTimer = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690727)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675298)))
		{
			player1Deck = MiniJsonExtensions.toArray<CardData>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168675298)]);
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699434)))
		{
			player2Deck = MiniJsonExtensions.toArray<CardData>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168699434)]);
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675409)))
		{
			equationParams = MiniJsonExtensions.toArray<ExpressionVariable>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168675409)]);
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168674673)))
		{
			tutorialTurns = MiniJsonExtensions.toArray<TutorialTurn>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168674673)]);
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699445)))
		{
			mapString = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699445)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699452)))
		{
			mapToken = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168699452)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699399)))
		{
			player2MonsterCount = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168699399)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699406)))
		{
			// The stored value is unboxed as int and then converted to Team, so it must be a boxed
			// int.
			player1Faction = (Team)(int)json[HeartbeatEvent.FunctionToken.NewMethod(1168699406)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699416)))
		{
			aiTeam = (Team)(int)json[HeartbeatEvent.FunctionToken.NewMethod(1168699416)];
		}

		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675284)))
		{
			arrayHints = MiniJsonExtensions.toArray<HintsData>((ArrayList)json[HeartbeatEvent.FunctionToken.NewMethod(1168675284)]);
		}

		// The fields from teamTurn onward use literal key names rather than tokens.
		if (json.Contains("teamTurn"))
		{
			teamTurn = (Team)(int)json["teamTurn"];
		}

		if (json.Contains("teamId1"))
		{
			teamId1 = (int)json["teamId1"];
		}

		if (json.Contains("teamId2"))
		{
			teamId2 = (int)json["teamId2"];
		}

		if (json.Contains("EnemyAvatarUID"))
		{
			EnemyAvatarUID = (int)json["EnemyAvatarUID"];
		}

		if (json.Contains("ChallengeIntroduction1_Title"))
		{
			ChallengeIntroduction1_Title = (string)json["ChallengeIntroduction1_Title"];
		}

		if (json.Contains("ChallengeIntroduction1_Text"))
		{
			ChallengeIntroduction1_Text = (string)json["ChallengeIntroduction1_Text"];
		}

		if (json.Contains("ChallengeIntroduction2_Title"))
		{
			ChallengeIntroduction2_Title = (string)json["ChallengeIntroduction2_Title"];
		}

		if (json.Contains("ChallengeIntroduction2_Text"))
		{
			ChallengeIntroduction2_Text = (string)json["ChallengeIntroduction2_Text"];
		}

		if (json.Contains("interactionName"))
		{
			interactionName = (string)json["interactionName"];
		}
	}

	/// <summary>
	/// Every field is written unconditionally, nulls included. teamTurn is stored as an int, while
	/// player1Faction and aiTeam are stored as Team values.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		json[HeartbeatEvent.FunctionToken.NewMethod(1168691084)] = player1Team;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168691095)] = player1Hand;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168691102)] = player2Team;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699496)] = player2Hand;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699506)] = player1Name;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699516)] = player2Name;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699462)] = tutorialGameToken;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168686067)] = gameToken;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699473)] = gameString;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699480)] = gameOverCondition;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675314)] = sceneName;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699427)] = gridConfig;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690780)] = deckCount;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690727)] = turnTimer;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675298)] = player1Deck;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699434)] = player2Deck;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675409)] = equationParams;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168674673)] = tutorialTurns;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699445)] = mapString;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699452)] = mapToken;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699399)] = player2MonsterCount;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699406)] = player1Faction;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699416)] = aiTeam;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675284)] = arrayHints;
		json["teamTurn"] = (int)teamTurn;
		json["teamId1"] = teamId1;
		json["teamId2"] = teamId2;
		json["EnemyAvatarUID"] = EnemyAvatarUID;
		json["ChallengeIntroduction1_Title"] = ChallengeIntroduction1_Title;
		json["ChallengeIntroduction1_Text"] = ChallengeIntroduction1_Text;
		json["ChallengeIntroduction2_Title"] = ChallengeIntroduction2_Title;
		json["ChallengeIntroduction2_Text"] = ChallengeIntroduction2_Text;
		json["interactionName"] = interactionName;
	}

	/// <summary>
	/// The welcome message's localization keys: title and text of its first page and of its
	/// second page, which is shown only when the level names an interaction.
	/// </summary>
	public string ChallengeIntroduction1_Title;
	public string ChallengeIntroduction1_Text;
	public string ChallengeIntroduction2_Title;
	public string ChallengeIntroduction2_Text;
	public string interactionName;
}
