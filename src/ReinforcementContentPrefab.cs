/*
 * Fills a reinforcement panel for one team. UpdateView picks that team's card list and tints
 * copies of the card icon atlases with the team colour. It then builds scrollable grids of card
 * cells for normal and extra cards, and sets the title, team name, card back and avatar. Two tab
 * buttons switch between the grids through selectedObj. A row of slot sprites shows filled and
 * empty reinforcement slots from the current network game's counters, and is shifted left by its
 * own width after each grid reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReinforcementContentPrefab : MonoBehaviour {
	public UIGrid tableCards;
	public UIGrid tableExtraCards;
	
	public UILabel title;
	
	public UIScrollView panelCards;
	public UIScrollView panelExtraCards;
	
	public UITexture avatar;
	public UILabel teamName;
	
	public GameObject cardsButton;
	public GameObject extraCardsButton;
	
	public GameObject tabCards;
	public GameObject cardsList;
	public GameObject cardsListEmpty;
	
	public GameObject tabExtraCards;
	public GameObject extraCardsList;
	public GameObject extraCardsListEmpty;
	
	private GameObject objDeselected;
	private GameObject objSelected;
	
	public Indicator cardsIndicator;
	
	public GameObject card;
	public UIGrid grid;

	public GameObject cardsUsageObject;
	
	/// <summary>
	/// Localized format key; its text receives the nickname as argument {0} in UpdateMainTitle.
	/// </summary>
	private string key = "card.%res%.reinf_title.0";
	
	private List<Card> deck;
	
	/// <summary>
	/// Team-tinted atlas copies made by CreateAtlases; getCardObject picks the one whose name
	/// equals the card's deck id, and each CreateAtlases call appends more.
	/// </summary>
	private List<UIAtlas> atlantes = new List<UIAtlas>();
	private Team avatarTeam;
	/// <summary>
	/// Cells already built for each tab; a non-empty list makes InitDeckList or InitExtraDeckList
	/// return without rebuilding.
	/// </summary>
	private BetterList<GameObject> objCards = new BetterList<GameObject>();
	private BetterList<GameObject> objExtraCards = new BetterList<GameObject>();
	
	/// <summary>
	/// Chooses whether normal card counts come from getMyCardsNumbers (true) or
	/// getOpponentCardsNumbers (false); set in UpdateView.
	/// </summary>
	private bool is_friend = true;
	
	/// <summary>
	/// Slot sprites for the usage row; when filled, index 0 is the scene's template card and the
	/// rest are its clones.
	/// </summary>
	private BetterList<UISprite> cardSprites = new BetterList<UISprite>();
	
	/// <summary>
	/// Grid position captured on the first RepositionCardCell call; later shifts are measured from
	/// it so offsets do not add up.
	/// </summary>
	private Vector3 gridStartPos;
	private bool gridStartSaved = false;
	
	/// <summary>
	/// Rebuilds the slot row with one cell per reinforceAmount: destroys earlier clones from index
	/// 1 up, keeping the template, then adds reinforceAmount-1 clones under the grid. For 3 the row
	/// holds the template plus two clones; for 0 the template is hidden and no reposition runs.
	/// </summary>
	public void initDeckCardsUsage() {
		if (!GameController.IsTutorialFirstBatleIsPlayed()) {
			cardsUsageObject.SetActive(false);
			return;
		}
		for (int i = 1; i < cardSprites.size; i++) NGUITools.Destroy(cardSprites[i].gameObject);
		cardSprites = new BetterList<UISprite>();
		var needCellsNum = NetworkController.Instance.currentGame.reinforceAmount;
		if (needCellsNum == 0){
			card.SetActive(false);
			return;
		}
		cardSprites.Add(card.GetComponent<UISprite>());
		for (int i = 0; i < needCellsNum-1; i++)
		{
			GameObject obj = (GameObject)Instantiate(card);
			cardSprites.Add(obj.GetComponent<UISprite>());
			obj.transform.parent = grid.transform;
		}
		
		// Repositioning triggers RepositionCardCell, which shifts the grid by its new width.
		grid.GetComponent<UIGrid>().onReposition = RepositionCardCell;
		grid.GetComponent<UIGrid>().Reposition();
	}
	
	public void updateCardsUsage() {
		if (!GameController.IsTutorialFirstBatleIsPlayed()) {
			cardsUsageObject.SetActive(false);
			return;
		}
		int usedCardsNum = 0;
		
		// Without a current game the count stays 0, so every slot shows empty.
		if (NetworkController.Instance.currentGame != null)
		{
			if (avatarTeam == GameController.Instance.OwnTeam)
			{
				// For the own team the count adds the used extra cards, e.g. reinforceAmount 5,
				// opponentReinforceCards 3, countUsedExtraCard 1 gives 3.
				usedCardsNum = NetworkController.Instance.currentGame.reinforceAmount - NetworkController.Instance.currentGame.opponentReinforceCards + GameController.Instance.countUsedExtraCard;
			} else {
				usedCardsNum = NetworkController.Instance.currentGame.reinforceAmount - NetworkController.Instance.currentGame.usedReinforceCards;
			}	
		}
		
		// Fills the first usedCardsNum slots and empties the rest; a count of 3 over 5 slots gives
		// slots 0–2 img_fill and slots 3–4 img_empty.
		for (int i = 0; i < cardSprites.size; i++)  cardSprites[i].spriteName = (i >= usedCardsNum) ? "img_empty" :"img_fill";
	}
	
	
	
	/// <summary>
	/// Measures the grid's widget bounds relative to its parent and moves it left by that width
	/// from the saved start, e.g. start x 0 and width 120 puts it at x -120.
	/// </summary>
	public void RepositionCardCell() {
		Transform t = grid.transform.parent;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(t, grid.transform);
		if (!gridStartSaved) {
			gridStartPos = grid.transform.localPosition;
			gridStartSaved = true;
		}
		grid.transform.localPosition = gridStartPos - new Vector3(bounds.size.x,0,0);
	
	}
	
	
	
	/// <summary>
	/// The setter hides the previous tab object and shows the new one; assigning the same object
	/// does nothing.
	/// </summary>
	private GameObject selectedObj {
		get { return objSelected; }
		set {
			if(objSelected != value) {
				if(objSelected != null) { objSelected.SetActive(false); }
				objSelected = value;
				if(objSelected != null) { objSelected.SetActive(true); }
			}
		}
	}
	
	/// <summary>
	/// Returns early when the deck tab is already selected, so the list is not rebuilt and the
	/// buttons are not tweened again; otherwise shows the grid or the empty placeholder, depending
	/// on the known card count.
	/// </summary>
	public void SM_OnDeckSelected() {
		if(selectedObj == tabCards) { return; }
		
		selectedObj = tabCards;
		
		if(GetCardsCount() > 0) {
			cardsList.SetActive(true);
			cardsListEmpty.SetActive(false);
			InitDeckList();
		} else {
			cardsList.SetActive(false);
			cardsListEmpty.SetActive(true);
		}
		
		PawnDeselect(extraCardsButton, cardsButton);
	}
	
	/// <summary>
	/// Same flow as the deck tab, but based on the summed Counter of extra cards.
	/// </summary>
	public void SM_OnExtraSelected() {
		if(selectedObj == tabExtraCards) { return; }
		
		selectedObj = tabExtraCards;
		
		if(GetExtraCardsCount() > 0) {
			extraCardsList.SetActive(true);
			extraCardsListEmpty.SetActive(false);
			InitExtraDeckList();
		} else {
			extraCardsList.SetActive(false);
			extraCardsListEmpty.SetActive(true);
		}
		
		PawnDeselect(cardsButton, extraCardsButton);
	}
	
	/// <summary>
	/// Goes from the extra tab to the deck tab; in any other state, including no tab, goes to the
	/// extra tab.
	/// </summary>
	public void SM_SwitchDeck() {
		if (selectedObj == tabExtraCards) SM_OnDeckSelected();
		else SM_OnExtraSelected();
	}

	/// <summary>
	/// Moves the first button to (16,-51) and the second to (43,-79) over 0.1 s, lets only the
	/// second take clicks, and shifts the panel depths by 2 each way; the tab handlers' early
	/// returns make these calls alternate.
	/// </summary>
	public void PawnDeselect(GameObject deselected, GameObject selected) {
		TweenPosition.Begin(deselected, 0.1f, new Vector3(16, -51, 0));
		TweenPosition.Begin(selected, 0.1f, new Vector3(43, -79, 0));
		
		deselected.collider.enabled = false;
		selected.collider.enabled = true;
		deselected.GetComponent<UIPanel>().depth -= 2;
		selected.GetComponent<UIPanel>().depth += 2;
	}
	
	public void InitDeckList() {
		if(objCards.size > 0) { return; }		
		
		// Extra cards, and cards whose known count is 0, get no cell.
		foreach(Card c in deck) {
			// минимальные карты не отображаем - их нет
			if(c.IsExtra) { continue; }			
			//только тех, которых знаем
			var summonsNumber = is_friend ? c.deck.getMyCardsNumbers(c) : c.deck.getOpponentCardsNumbers(c);
			if (summonsNumber == 0) continue;
			GameObject obj = getCardObject(c, summonsNumber);
			obj.transform.parent = tableCards.transform;
			// Position is reset so that tableCards.Reposition below lays the cells out.
			obj.transform.localPosition = Vector3.zero;

			// Dragging a cell scrolls this tab's panel.
			obj.GetComponent<UIDragScrollView>().scrollView = panelCards;			
			objCards.Add(obj);
		}
		
		tableCards.Reposition();
		panelCards.ResetPosition();
	}
	
	public void InitExtraDeckList() {
		if(objExtraCards.size > 0) { return; }		
			
		foreach(Card c in deck) {
			int counter = 0;
			
			// подсчитываем число мин. карт
			if(c.IsExtra) {
				// An extra card's count comes from its own Counter, not from the deck's per-side
				// numbers.
				counter = c.Counter;
			} else {
				continue; // нам нужны только мин. карты - пропускаем остальные
			}

			if(counter == 0) {
				// можно не создавать пустые мин. карты
				continue;
			}
			
			GameObject obj = getCardObject(c, counter);
			obj.transform.parent = tableExtraCards.transform;
			obj.transform.localPosition = Vector3.zero;
			
			obj.GetComponent<UIDragScrollView>().scrollView = panelExtraCards;
			objExtraCards.Add(obj);
		}
		
		tableExtraCards.Reposition();
		panelExtraCards.ResetPosition();
	}
	/// <summary>
	/// Instantiates a card cell prefab, sets its icon from the tinted atlas matching the card's
	/// deck id, and shows the count; counts above 99 show ∞ (100 → ∞, 99 → 99). Only the first cell
	/// made for a card becomes its viewObj.
	/// </summary>
	GameObject getCardObject(Card c, int cardCounter) {
		
		GameObject obj = (GameObject) Instantiate( (ResourcesHelper.Load("Prefabs/GUI/Reinforcement/CardCellGUI", typeof(GameObject)) as GameObject) );
		UISprite sp = obj.transform.Find("blur/sprite").gameObject.GetComponent<UISprite>();
		
		if(c.viewObj == null) {
			c.viewObj = obj;
		}
		sp.atlas = atlantes.Find(x => x.name == c.deck.deckId);
		sp.spriteName = c.spriteName;
		
		obj.GetComponentInChildren<UILabel>().text = cardCounter.ToString();
		if (cardCounter > 99)
			obj.GetComponentInChildren<UILabel>().text = "∞";
		
		obj.GetComponent<ReinforcementCardPrefab>().SetCard(c);
		obj.GetComponent<ReinforcementCardPrefab>().SetTeam(avatarTeam);
		
		return obj;
	}
	
	/// <summary>
	/// For the own team this picks its full list (CurrentDeck when the own team is current, else
	/// OpponentsDeck); otherwise it picks the other deck's opponentCards. Order matters: atlases
	/// must exist before SM_OnDeckSelected builds cells, and initDeckCardsUsage must create slot
	/// sprites before updateCardsUsage paints them.
	/// </summary>
	public void UpdateView(Team team) {
		avatarTeam = team;
		
		if(team == GameController.Instance.OwnTeam) {
			if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				deck = GameController.Instance.CurrentDeck.cards;
				is_friend = true;	
			}else {
				deck = GameController.Instance.OpponentsDeck.cards;
				is_friend = true;	
			}
		} else {
			if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				deck = GameController.Instance.OpponentsDeck.opponentCards;
				is_friend = false;				
			} else {
			    deck = GameController.Instance.CurrentDeck.opponentCards;
				is_friend = false;
			}
		}
		
		CreateAtlases();
		tabExtraCards.SetActive(false);
		SM_OnDeckSelected();
		UpdateCardsCounter();
		UpdateMainTitle();
		UpdateDeckInfo();
		UpdateAvatar();
		initDeckCardsUsage();
		updateCardsUsage();
	}
	
	public void UpdateCardsCounter() {
		// Before the first tutorial battle the indicator keeps its old value.
		if (!GameController.IsTutorialFirstBatleIsPlayed()) {
			return;
		}
		cardsIndicator.LablelValue = GetCardsCount();
	}
	
	private int GetExtraCardsCount() {
		int count = 0;
		
		foreach(Card card in deck) {
			if(card.IsExtra) count += card.Counter;
		}
		
		return count;
	}
	
	private int GetCardsCount() {
		int count = 0;
		int tempCardCounter;
		// Sums the known count of every normal card, taking the per-side number that is_friend
		// selects.
		foreach(Card card in deck) {
			if(!card.IsExtra)
			{
			  //if deck is enemy's use value not from MyDeckInfo
			  tempCardCounter = is_friend ? card.deck.getMyCardsNumbers(card) : card.deck.getOpponentCardsNumbers(card);
			  count += tempCardCounter;
            }
		}
		
		return count;
	}
		
	/// <summary>
	/// Clones the icon atlas of the first normal card and of the first extra card as children of
	/// this object, each with its own material copy tinted in the team colour so the shared
	/// material keeps its colour; an empty list adds nothing.
	/// </summary>
	public void CreateAtlases() {
		GameObject temp = null;
		UIAtlas atlas = null;
		
		var myDeckCard = deck.Find(x=> !x.IsExtra);
		var extraDeckCard = deck.Find(x=> x.IsExtra);
		
		if(myDeckCard != null) {
			temp = NGUITools.AddChild(this.gameObject, myDeckCard.iconAtlas.gameObject);
			atlas = temp.GetComponent<UIAtlas>();
			atlas.spriteMaterial = Instantiate(myDeckCard.iconAtlas.spriteMaterial) as Material;		
			atlas.spriteMaterial.SetColor("_TintColor", TeamHelper.GetTeamColor(avatarTeam));
			atlantes.Add (atlas);
		}
		if(extraDeckCard != null) {
			temp = NGUITools.AddChild(this.gameObject, extraDeckCard.iconAtlas.gameObject);
			atlas = temp.GetComponent<UIAtlas>();
			atlas.spriteMaterial = Instantiate(extraDeckCard.iconAtlas.spriteMaterial) as Material;		
			atlas.spriteMaterial.SetColor("_TintColor", TeamHelper.GetTeamColor(avatarTeam));
			atlantes.Add (atlas);
		}
		
		
	}
	
	private void UpdateMainTitle() {
		string name = string.Empty;
		if(avatarTeam == GameController.Instance.OwnTeam) {			
			name = NicknamesController.GetPlayerNickname();
		} else {
			name = NicknamesController.GetOpponentNickname();				
		}
		
		title.text = string.Format(Localization.Localize(key), name);
	}
	
	private void UpdateDeckInfo() {
		// Looks up the team's config by id for its localized name and the card back shown on the
		// cards button.
		TeamConfig team = TeamsConfig.Instance.getTeamById( TeamHelper.GetTeamIdFromTeam(avatarTeam) );		
		
		teamName.text = Localization.Localize( team.name  );
		cardsButton.GetComponentInChildren<UITexture>().mainTexture 
			= (Texture2D) ResourcesHelper.Load(team.RandomCardBackPath, typeof(Texture2D));		
	}
	
	private void UpdateAvatar() {
		
		Texture mainAvatar = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		Color mainColor;
		mainColor = new Color();
		
		// In these local modes the current avatar is shown for both teams, tinted with the team's
		// default colour.
		if(GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			mainAvatar = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
			
			if(avatarTeam == Team.TEAM_1) {
				mainColor = TeamHelper.GetTeamColor(Team.TEAM_1);
			} else if(avatarTeam == Team.TEAM_2) {
				mainColor = TeamHelper.GetTeamColor(Team.TEAM_2);
			}
		} else {			
			// In network play without a current game the avatar is left unchanged.
			if(NetworkController.Instance.currentGame == null) { return; }
			
			Texture competitorsAvatar = AvatarsConfig.Instance.GetAvatarByUID(NetworkController.Instance.Current.OpponentAvatarUID).IconTexture;
			Texture ownAvatar = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
			
			Color competitorsColor = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.OpponentTeamColor);
			Color ownColor = TeamHelper.GetTeamColor( GameController.Instance.OwnTeam );
			
			// TEAM_1 shows the own avatar and colour when isMainGamer, and TEAM_2 shows them
			// otherwise; an OpponentTeamColor of 0 falls back to the team's default colour.
			if(avatarTeam == Team.TEAM_1) {
				if(NetworkController.Instance.Current.OpponentTeamColor == 0) {
					competitorsColor = TeamHelper.GetTeamColor( Team.TEAM_1 );
				}
				
				mainAvatar = NetworkController.Instance.currentGame.isMainGamer ? ownAvatar : competitorsAvatar;
				Color tempColor = NetworkController.Instance.currentGame.isMainGamer ? ownColor : competitorsColor;
				mainColor = tempColor;
			} else if(avatarTeam == Team.TEAM_2) {
				if(NetworkController.Instance.Current.OpponentTeamColor == 0) {
					competitorsColor = TeamHelper.GetTeamColor(Team.TEAM_2);
				}
				
				mainAvatar = NetworkController.Instance.currentGame.isMainGamer ? competitorsAvatar : ownAvatar;
				Color tempColor = NetworkController.Instance.currentGame.isMainGamer ? competitorsColor : ownColor;
				mainColor = tempColor;
			}
		}
		
		avatar.mainTexture = mainAvatar;
		
		// A material is created once from the avatar's shader; later calls only change its tint.
		if(avatar.material == null) {
			var modificatedMaterial = new Material(avatar.shader);
			modificatedMaterial.mainTexture = avatar.mainTexture;
			avatar.material = modificatedMaterial;
		}
		
		avatar.material.SetColor("_TintColor", mainColor);
	}
}
