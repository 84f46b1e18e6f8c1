/*
 * Holds one team's cards as Card components and answers every query by filtering the cards list on
 * each card's state flags: in deck, in swap, in hand, used, extra or unit. Awake swaps each listed
 * card for a clone bound to this deck. GetDeckCopy and LoadData also build new card instances and
 * destroy the ones they replace. FillHandForBuild draws unit cards from the deck and swap pools
 * into the hand. It discards any swap cards when a draw fails and after the fill, then broadcasts
 * a position update. GetData and LoadData convert the list to a DeckDataJson holding UID, counter
 * and state per card, and back.
 */
#region Using
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#endregion

public class Deck : MonoBehaviour {
	
	/// <summary>
	/// Set only by the two team factories; decks built through InstantiateDeckFromPrefab or
	/// GetDeckCopy keep the default 0.
	/// </summary>
	private int _tid;
	public int TeamId { get { return _tid; }}
	
	/// <summary>
	/// Order matters here: a refill may shuffle it, GetData writes entries in this order, and
	/// LoadData rebuilds it in the saved order.
	/// </summary>
	public List<Card> cards = new List<Card>();
	
	private void SetTeamId(int a){
		_tid = a;
	}

    public static Deck InstantiateDeckForTeam(Deck prefab, int a){
        // Instantiating runs Awake on the new object, so its cards are already cloned when the
        // team id is set.
        GameObject d = (GameObject) Instantiate(prefab.gameObject);
        Deck r = d.GetComponent<Deck>();
        // If the clone has no Deck component, null is returned and no team id is set.
        if (r != null){
            r.SetTeamId(a);
        }
        return r;
    }

    /// <summary>
    /// Instantiates the deck from Prefab;
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    public static Deck InstantiateDeckFromPrefab(GameObject prefab){
        GameObject inst = (GameObject)GameObject.Instantiate(prefab);
        Deck d = inst.GetComponent<Deck>();
        return d;
    }
	
	/// <summary>
	/// Each entry is replaced by a clone whose deck points back here, so the deck works on its own
	/// card instances.
	/// </summary>
	void Awake () {
		for (int i = 0; i < cards.Count; i++){
            cards[i] = Card.Clone(cards[i]);
            cards[i].deck = this;
		}
	}
	
	/// <summary>
	/// Candidates are unit cards in the deck or swap pool. Outside the tutorial the candidate list
	/// is shuffled, so the pick is random; in the tutorial the first card in list order is taken,
	/// which fixes the draw order. Returns null when no candidate remains.
	/// </summary>
	private Card GetUnusedCardFromDeckForBuild(bool fillForRespect){

		List<Card> possible = cards.FindAll(x => (x.IsInDeck || x.IsInSwap) && x.IsUnit );
		
		if (possible.Count == 0){
			return null;
		}
		
        if (GameController.gameMode != GameMode.Tutorial) {
            possible.Shuffle();
        }
        return possible.First();
	}
	
	public int GetDeckCardsCount(){
		// Uses the same filter as the draw, so this is the number of draws left.
		return cards.FindAll(x=>(x.IsInDeck || x.IsInSwap) && x.IsUnit).Count;
	}

    /// <summary>
    /// Keeps the first unused card of each UID, in list order; for example, unused cards with UIDs
    /// 4, 4, 7 give the first 4 and the 7.
    /// </summary>
    public List<Card> GetComboFillCards() {
        List<Card> fillCards = new List<Card>();

        foreach (Card card in GetCardInGame()) {
            int combologyCount = fillCards.FindAll(x => x.GetUID() == card.GetUID()).Count;
            if (combologyCount == 0) {
                fillCards.Add(card);
            }
        }

        return fillCards;
    }

    public List<Card> GetCombologyFillCardsFromDeck() {
        List<Card> fillCards = new List<Card>();

        // Applies the same first-of-each-UID rule to the deck, swap and used-extra cards.
        foreach (Card card in GetAllUsedCombologyCard()) {
            int combologyCount = fillCards.FindAll(x => x.GetUID() == card.GetUID()).Count;
            if (combologyCount == 0) {
                fillCards.Add(card);
            }
        }

        return fillCards;
    }
	
	public int GetHandSameCardsCount(Card card){
		
		// Matches by IsEqual, not by instance, so the card passed in need not belong to this deck.
		return cards.FindAll(x=>x.IsInHand && card.IsEqual(x)).Count;
	}
	
	public int GetDeckSameCardsCount(Card card){
		
		return cards.FindAll(x=>(x.IsInDeck || x.IsInSwap) && card.IsEqual(x)).Count;
	}
	
	private int GetHandCardsCount(){
		return cards.FindAll(x=>x.IsInHand && x.IsUnit).Count;
	}
	
	/// <summary>
	/// The list of drawn cards is dropped; the position broadcast still fires if anything was
	/// drawn.
	/// </summary>
	public void FillHand(bool reFillDeck){ FillHandForBuild(false, reFillDeck); }

    public List<Card> FillHandForBuild(bool fillForRespect, bool reFillDeck) {

        // Shuffling the whole list also changes the order GetData writes.
        if (reFillDeck && GameController.gameMode != GameMode.Tutorial) {
            this.cards.Shuffle();
        }

        bool _fillForRespectFlag;
        Card card;

        int deckCount;
        List<Card> _addedCards = new List<Card>();
		bool reFill = false;

        deckCount = GetDeckCardsCount();
        // Set only when refilling with fewer than respectCardCount draws left.
        _fillForRespectFlag = reFillDeck && deckCount < GameSettings.Cards.respectCardCount;

        // The limit counts every hand card, not only units; each pass draws one card, breaks, or
        // continues.
        while (GetAllAliveInHandCards().Count < GameSettings.Cards.MAX_HAND_CARDS_COUNT){
			
            card = GetUnusedCardFromDeckForBuild(_fillForRespectFlag);
            if (_fillForRespectFlag) {
                // For example, with respectCardCount 3 and deckCount 1, the first pass makes
                // deckCount 2 and the flag stays set; the second makes it 3 and clears the flag.
                _fillForRespectFlag = (++deckCount) < GameSettings.Cards.respectCardCount;
                // If no card is found while the flag is set, and swap cards exist, they are
                // discarded and the null handling below runs. Otherwise the flag is dropped and
                // the pass is retried without it.
                if (card == null) {
                    if (GameEnd()) {
                        GameEndCardLoss();
                    }
                    else {
                        _fillForRespectFlag = false;
                        continue;
                    }
                }

            }

            // With no card and no swap cards the fill stops, leaving the hand below the maximum.
            if (card == null){
                if (GameEnd()) {
                    GameEndCardLoss();
                }
                else {
                    break;
                }
			}
			else{
				reFill = true;
				card.PutInHand();
                _addedCards.Add(card);
            }
		}
		
		// The position broadcast is skipped for respect fills and when nothing was drawn.
		if (!fillForRespect){
			if (reFill){
				UpdateDeckCardsPosition();
			}
		}
		
		if (GameEnd()){
            GameEndCardLoss();
        }

        return _addedCards;
	}
	
	/// <summary>
	/// Discard the specified card.
	/// </summary>
	/// <param name="card">Card.</param>
	public void Discard(Card card){
        
		// Cards still in the deck pile are ignored. The hand state is read before Discard because
		// the UI refresh depends on where the card was.
		if (!card.IsInDeck){
			bool cardIsInHand = card.IsInHand;
			card.Discard();
			if (cardIsInHand){
				UpdateDeckCardsPosition();
				UpdateCardsButtonText();
			}
		}
	}

    /// <summary>
    /// Swap cards are left alone. Otherwise every other hand card is processed first, then the
    /// given card. Comparing instance ids means other copies with the same UID are still processed.
    /// </summary>
    public void DiscardCardByTeamCounter(Card card) {
        if (card.IsInSwap) {
            return;
        }

        bool cardIsInHand = card.IsInHand;

        List<Card> @backHandcards = cards.FindAll(x => x.IsInHand && x.GetInstanceID() != card.GetInstanceID());

        foreach (Card card1 in @backHandcards) {
            card1.DiscardCardByTeamCounter();
        }

        card.DiscardCardByTeamCounter();

        if (cardIsInHand) {
            UpdateDeckCardsPosition();
            UpdateCardsButtonText();
        }

    }
    
    /// <summary>
    /// Discards every card currently in the swap pool.
    /// </summary>
    private void GameEndCardLoss() {
        List<Card> hand = cards;
        foreach (Card card in hand.FindAll(x => x.IsInSwap)) {
            card.Discard();
        }
    }

    /// <summary>
    /// True as soon as any card sits in the swap pool.
    /// </summary>
    private bool GameEnd() {
        List<Card> hand = cards;
        return hand.FindAll(x => x.IsInSwap).Count > 0;
    }

	public Card GetCardByUID(int uid){
		
		// Returns the first match, or null when no card has the UID.
		return cards.Find(x=>x.GetUID() == uid);
	}
	
	public void UseCombologyCard(Card card){
		if (!card.IsInHand){
			card.PutInHand();
			UpdateDeckCardsPosition();
			UpdateCardsButtonText();
		}
	}
	
	/// <summary>
	/// Discards swap cards sharing the card's UID, including the card itself if it is in swap; the
	/// local list shadows the field.
	/// </summary>
	public void DiscardAllCombologyCard(Card card){
		List<Card> cards = this.cards.FindAll(x=>x.GetUID() == card.GetUID() && x.IsInSwap);
		
		foreach (var c in cards){
			c.Discard();
		}
	}
	
	public List<Card> GetAllAliveInHandCards(){
		List<Card> cards = this.cards;
		return cards.FindAll(x=>x.IsInHand).ToList();
	}

    public List<Card> GetAllUsedCombologyCard() {
        List<Card> cards = this.cards;
        // Adds extra cards that are used and still have a positive counter to the deck and swap
        // cards.
        return cards.FindAll(x => x.IsInDeck || x.IsInSwap || (x.IsExtra && x.IsUsed && x.Counter > 0)).ToList();
    }
	
	//not alive included
	public int GetExtraCardsUsageCount(){
		// Sums Counter over extra cards whatever their state; for example, counters 2, 0 and 1
		// give 3.
		int usageCount = 0;
		List<Card> extraCards = cards.FindAll(x => x.IsExtra);
		foreach (Card card in extraCards){
			usageCount += card.Counter;
		}
		return usageCount;
	}
	
	public List<Card> GetCombologyCardsInDeck(){
		List<Card> cards = this.cards;
		return cards.FindAll(x=>(x.IsInDeck || x.IsInSwap) && !x.IsExtra).ToList();
	}
	
	public List<Card> GetExtraCardsInDeck(){
		List<Card> cards = this.cards;
		return cards.FindAll(x=>(x.IsInDeck || x.IsInSwap) && x.IsExtra).ToList();
	}
	
	/// <summary>
	/// Gets the cards in game.
	/// </summary>
	/// <returns>skip used cards.</returns>
	public List<Card> GetCardInGame() {
		List<Card> cards = this.cards;
        return cards.FindAll(x => !x.IsUsed).ToList();
	}

    public List<Card> GetCardsUsed() {
        List<Card> cards = this.cards;
        return cards.FindAll(x => x.IsUsed).ToList();
    }

    /// <summary>
    /// True while some card of the deck is still unused.
    /// </summary>
    public bool HasCards() {
        return cards.Exists(x => !x.IsUsed);
    }

    /// <summary>
    /// True while some unit card of the deck is still unused.
    /// </summary>
    public bool HasUnitCards() {
        return cards.Exists(x => !x.IsUsed && x.IsUnit);
    }

	protected void UpdateCardsButtonText(){
		
		// Both broadcasts carry no payload; listeners read the deck state themselves.
		Messenger.Broadcast(MessageType.OnUpdateCardsButtonText);
	}
	
	protected void UpdateDeckCardsPosition(){
		Messenger.Broadcast(MessageType.OnUpdateDeckCardsPosition);
	}
	
	public DeckDataJson GetData(){
		DeckDataJson deckData = new DeckDataJson();
		// With an empty list the cards array stays null, which LoadData treats as nothing to load.
		if (cards.Count > 0){
			deckData.cards = new CardDataJson[cards.Count];
			for (int i = 0; i < cards.Count; i++){
				CardDataJson cardData = new CardDataJson();
				cardData.CardUID = cards[i].GetUID();
				cardData.Counter = cards[i].Counter;
				cardData.CardState = cards[i].GetCardState();
				deckData.cards[i] = cardData;
			}
		}
		return deckData;
	}
	
	public void LoadData(DeckDataJson data){
		LoadData(data, null);
	}

    public void LoadData(DeckDataJson data, Callback<Card, int> onInstantiateCard) {

        // With no saved cards the current list is kept untouched.
        if (data == null || data.cards == null || data.cards.Length <= 0) {
            return;
        }

        // In Challenge and Tutorial modes, with a controller present, each saved entry gets a
        // fresh instance of the matched card, and every previous card is destroyed at the end.
        bool instantiateCards = GameController.Instance != null && (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial);
		
        List<Card> current_cards = new List<Card>();
        current_cards.AddRange(cards);
		
		cards.Clear();
		
		for (int i = 0; i < data.cards.Length; i++){
			
			// The search runs over the old cards not yet claimed.
			Card card = (Card) CardUtils.GetWithUID(current_cards, data.cards[i].CardUID);
			if (card != null){
                if (instantiateCards) {
                    GameObject @cardGO = (GameObject) Instantiate(card.gameObject);
                    card = @cardGO.GetComponent<Card>();
                    card.deck = this;
                }

                card.Counter = data.cards[i].Counter;
                card.SetCardState(data.cards[i].CardState);
                cards.Add(card);

                if (onInstantiateCard != null) {
                    onInstantiateCard(card, i);
                }

                // Outside the instantiate modes the matched card is reused and removed from the
                // pool. Saved duplicates of a UID therefore each claim a separate existing card.
                if (!instantiateCards) {
                    current_cards.Remove(card);
                }
            }
            else {
                // A UID absent from the old cards is looked up in the extra card config, and that
                // card is always instantiated.
                card = (Card)ExtraCardsConfig.Instance.GetCardByUID(data.cards[i].CardUID);
                if (card != null) {
                    GameObject @cardGO = (GameObject)Instantiate(card.gameObject);
                    card = @cardGO.GetComponent<Card>();
                    card.deck = this;
                    card.Counter = data.cards[i].Counter;
                    card.SetCardState(data.cards[i].CardState);
                    cards.Add(card);

                    if (onInstantiateCard != null) {
                        onInstantiateCard(card, i);
                    }

                }
                else {
                    // An unknown UID is logged and skipped, so the loaded deck is shorter than the
                    // saved data.
                    DebugUtils.LogError("Card not found uid=" + data.cards[i].CardUID);
                }
            }
		}

        // Destroys whatever was not claimed. For example, old UIDs 1, 1, 2 and saved UIDs 1, 3
        // outside the instantiate modes keep the first 1, add 3 from the config, and destroy the
        // second 1 and the 2.
        while (current_cards.Count > 0) {
            current_cards[0].Destroy();
            current_cards.RemoveAt(0);
        }


    }

	public static Deck GetDeckPrefabForTeam(int team){

        // Creates a live instance from the team's prefab, not a prefab reference; the result is
        // null when it has no Deck component.
        Deck d = InstantiateDeckFromPrefab(ResourcesHelper.TeamDeckPrefab(team));
		if (d != null) {
			d.SetTeamId(team);
		}
		return d;
	}
	
	public void DestroyDeck(){
		// Card objects are destroyed one by one before the deck's own GameObject.
		for (int i = 0; i < cards.Count; i++){
			cards[i].Destroy();
		}
		Destroy(gameObject);
	}
	
	#region Evaluation

	public bool HasPreventLossAlwaysCard(){
        foreach (Card card in cards) {
			// Counts only unused cards whose prevention applies at any time.
			if (!card.IsUsed && card.PreventLoss == Card.LossPrevention.ALWAYS) {
				return true;
			}

        }
        return false;
    }

    public bool HasPreventLossAlways() {
        foreach (Card card in cards) {
            if (!card.IsUsed && card.PreventLoss == Card.LossPrevention.ALWAYS) {
                return true;
            }//end if

        }//end foreach
        return false;
    }

    public bool HasPreventLossInHandCard() {
        foreach (Card card in cards) {
            // Counts only hand cards whose prevention applies while in hand.
            if (card.IsInHand && card.PreventLoss == Card.LossPrevention.IN_HAND) {
                return true;
            }

        }
        return false;
    }

	/// <summary>
	/// A new list of the deck's cards: with keepStates each remembers its state now, for HealCard
	/// to put back; with cloneCards the list holds copies of the cards, not the deck's own.
	/// </summary>
	public List<Card> CloneCardList(bool keepStates, bool cloneCards){
		List<Card> list = new List<Card>();
		foreach (Card card in cards){
			Card c = cloneCards ? Card.Clone(card) : card;
			if (keepStates){
				// The state is read from the deck's card, so a clone remembers its original's
				// state.
				c.KeepState(card.GetCardState());
			}
			list.Add(c);
		}
		return list;
	}

	public static Deck GetDeckCopy(Deck prefab){
		
		// Instantiating runs Awake on the new deck, which clones the prefab's cards.
		Deck deck = ((GameObject) Instantiate(prefab.gameObject)).GetComponent<Deck>();

        // The clone's Awake made its own card instances; they are replaced by the copies below.
        foreach (Card card in deck.cards) card.Destroy();
        deck.cards.Clear();

		foreach (Card card in prefab.cards){

            // Every non-extra card is copied, but extra cards only when used; unused extras are
            // left out. Counter is set again on each clone after cloning. No team id is set.
            if (!card.IsExtra || card.IsExtra && card.IsUsed) {

                Card c = Card.Clone(card);
                c.Counter = card.Counter;
                deck.cards.Add(c);
            }
		}
		
		return deck;
	}

    #endregion

	/// <summary>
	/// Undoing a move to the deck: the card leaves the yard for the deck pile...
	/// </summary>
	public void AddCardToGarbageDeckPile(Card card){
		card.PutBackInDeck();
	}

	/// <summary>
	/// ...and is dealt back into the hand it was taken from.
	/// </summary>
	public void MoveCardToGarbageDeck(Card card){
		UseCombologyCard(card);
	}

	/// <summary>
	/// The deck's name, that of the team deck it was made from.
	/// </summary>
	public string deckId { get { return gameObject.name; } }

	/// <summary>
	/// The cards of this deck the opponent gets to know of.
	/// </summary>
	public List<Card> opponentCards { get { return cards.FindAll(x => x.IsVisibleForOpponent); } }

	/// <summary>
	/// Copies of the card its owner can still play.
	/// </summary>
	public int getMyCardsNumbers(Card card){
		// Counts unused copies wherever they are: hand, deck or swap.
		return cards.FindAll(x => !x.IsUsed && card.IsEqual(x)).Count;
	}

	/// <summary>
	/// Copies of the card still to be played that the opponent knows of.
	/// </summary>
	public int getOpponentCardsNumbers(Card card){
		return cards.FindAll(x => !x.IsUsed && x.IsVisibleForOpponent && card.IsEqual(x)).Count;
	}

}
