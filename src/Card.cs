using System;

using UnityEngine;

public class Card : MonoBehaviour
{
    public enum CardState
    {
        IN_DECK,
        IN_HAND,
        USED,
        IN_SWAP
    }

    public enum LossPrevention
    {
        /// <summary>
        /// The order of values matters: prevent_loss in the JSON data is stored as the integer
        /// index.
        /// </summary>
        NEVER,      //can lose
        IN_HAND,    //can lose if in hand
        ALWAYS      //can never lose
    }
    
    public int uid;

    //view properties
    public GameObject cardView;        
    public UIAtlas iconAtlas;
    public string spriteName;
    public AudioClip selectSound;
    public GameObject viewObj;    
    public GameObject slot;    
    
    [System.NonSerialized]
    public Ability ability = new Ability();
    public UnitInfo info = new UnitInfo();
    
    private string _invisibleCardUsingMessage;
    public Boolean IsVisible { get; protected set; }
    
    public bool IsUnit { get; private set; }
    public bool IsExtra { get; private set; }
    public bool IsVisibleForOpponent { get; private set; }
    public string InvisibleCardUsingMessage { get { return _invisibleCardUsingMessage; }}
    
    public LossPrevention PreventLoss { get; private set; }
    
    public int Counter { get; set; }
    
    private Deck _deck;
    [HideInInspector]
    public Deck deck
    {
        get { return _deck; }
        set
        {
            _deck = value;
            // Setting the deck also reparents this card under the deck's transform, so deck must
            // not be null.
            transform.parent = _deck.transform;
        }
    }
    
    private CardState _cardState;
    public bool IsInDeck { get { return _cardState == CardState.IN_DECK; } }
    public bool IsInHand { get { return _cardState == CardState.IN_HAND; } }
    public bool IsUsed { get { return _cardState == CardState.USED; } }
    public bool IsInSwap { get { return _cardState == CardState.IN_SWAP; } }

    //////////////////////////////////////////////////////////////////////
    
    public static Card Clone(Card reference)
    {
        // The clone runs Awake, so its card data is reloaded from the cache by uid.
        GameObject go = Instantiate(reference.gameObject) as GameObject;
        return go.GetComponent<Card>();
    }
    
    void Awake()
    {
        IsUnit = false;
        IsExtra = false;       
        IsVisibleForOpponent = true;
        PreventLoss = LossPrevention.NEVER;
        _invisibleCardUsingMessage = string.Empty;
        IsVisible = true;
        
        _cardState = CardState.IN_DECK;
        // Card data is loaded before ability.Initialize, because LoadCardData replaces ability with
        // a clone.
        LoadCardData();
              
        if (ability != null)
        {
            ability.Initialize();
        }
    }
    
    public void PutInHand()
    {
        // Outside Challenge and Tutorial modes an extra card never enters the hand here; it
        // returns to the deck only if it has not been played this turn.
        if (IsExtra &&
            GameController.gameMode != GameMode.Challenge &&
            GameController.gameMode != GameMode.Tutorial)
        {
            if (!GameController.Instance.CurrentTurn.HaveExtraInCast(uid))
                _cardState = CardState.IN_DECK;
        }
        else
        {
            _cardState = CardState.IN_HAND;            
        }
    }
    
    public void PutBackInDeck()
    {
        _cardState = CardState.IN_DECK;
        ClearCardView();
    }
    
    public void ResolveSwap()
    {
        MessageRouter.Broadcast(MessageName.ON_CARD_SWAPPED, this);
        _cardState = CardState.IN_SWAP;
        ClearCardView();
    }
    
    public void SM_OnCardClick(GameObject go)
    {
        // A left click (any click on an extra card) is the card's click that GameController
        // hears to select it; the right button opens the card's info.
        if (Input.GetMouseButtonUp(0) || IsExtra)
        {
            MessageRouter.Broadcast(EventNames.OnCardSelect, this);
        }
        else if (Input.GetMouseButtonUp(1))
        {
            HUD.ActivateCardInfo(this);
        }
    }
    
    public void SM_OnCardDoubleClick(GameObject go)
    {
        MessageRouter.Broadcast(MessageName.ON_SELECT_CARD, this);
        HUD.ActivateCardInfo(this);
    }
    
    public void SM_OnCardPressAndHold(GameObject go)
    {
        if (GameController.gameMode == GameMode.Tutorial &&
            TutorialAI.Instance.CurrentAction != null &&
            TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID)
            return;
        
        MessageRouter.Broadcast(MessageName.ON_SELECT_CARD, this);
        HUD.ActivateCardInfo(this);
    }
    
    public void SM_OnCardMouseOver(GameObject go)
    {
        if (go != null && GameController.Instance.SelectedCard != this)
        {
            // Raising the depth by one on hover must be matched by the decrement on mouse out, or
            // the sprite depth drifts.
            go.GetComponentInChildren<UISprite>().depth += 1;
            TweenPosition.Begin(go, 0.05f, Vector3.up * 10);
        }
    }
    
    public void SM_OnCardMouseOut(GameObject go)
    {
        if (go != null && GameController.Instance.SelectedCard != this)
        {
            go.GetComponentInChildren<UISprite>().depth -= 1;
            TweenPosition.Begin(go, 0.05f, Vector3.zero);
        }
    }
    
    public void SM_OnExtraCardMouseOver(GameObject go)
    {
        if (go != null && GameController.Instance.SelectedCard != this)
        {
            TweenPosition.Begin(go, 0.05f, Vector3.up * 10);
        }
    }
    
    public void SM_OnExtraCardMouseOut(GameObject go)
    {
        if (go != null && GameController.Instance.SelectedCard != this)
        {
            TweenPosition.Begin(go, 0.05f, Vector3.zero);
        }
    }
    
    public void ShowView()
    {
        if (viewObj != null)
        {
            viewObj.GetComponentInChildren<UISprite>().depth += 1;
            
            if (IsExtra)
            {
                // Extra cards rise 30 units and other cards 50, both scaling to 1.2.
                TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 30);
            }
            else
            {
                TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 50);
            }
            TweenScale.Begin(viewObj, 0.05f, new Vector3(1.2f, 1.2f, 1.2f));
        }
    }
    
    public void HideView()
    {
        if (viewObj != null)
        {
            viewObj.GetComponentInChildren<UISprite>().depth -= 1;
            TweenPosition.Begin(viewObj, 0.05f, Vector3.zero);
            TweenScale.Begin(viewObj, 0.05f, new Vector3(1f, 1f, 1f));
        }
    }

    public void ShowCardToOpponent()
    {
        if (!IsVisible)
        {
            IsVisible = true;
            // The path is fixed by the card view prefab; renaming a node there breaks show and
            // hide.
            viewObj.transform.Find("CardViewContainer/CardContainer/Card").gameObject.GetComponent<UISprite>().enabled = true;    
        }
    }

    public void HideCardFromOpponent()
    {
        if (IsVisible)
        {
            IsVisible = false;
            viewObj.transform.Find("CardViewContainer/CardContainer/Card").gameObject.GetComponent<UISprite>().enabled = false;       
        }
    }    
    
    // Param:               t - Target tile
    // Returns:             true if target is allowed
    // Description:         Checks that the card belongs to the current team and checks ability target rule
    public bool IsAvailable(Tile t)
    {
        return IsAvailable(t, false);
    }
        
    public bool IsAvailable(Tile t, bool last)
    {
        if (deck.TeamId != TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam))
        {
            return false;
        }
        else if (last)
        {
            // When this is the last use, the ability must also have exactly one effect, and that
            // effect must accept the tile.
            return ability != null && ability.IsAbilityValidForDest(t) && ability.effects.Count == 1 && ability.effects[0].IsExecutableOnTile(t);
        }
        else
        {
            return ability != null && ability.IsAbilityValidForDest(t);
        }
    }

    // Param:               t - Target tile
    // Description:         Marks the card as used and performs a UseCardAction on the tile.
    public void UseOnTile(Tile t)
    {
        // The broadcast goes out before the team check, so listeners get it even when the use is
        // refused.
        MessageRouter.Broadcast(MessageName.ON_CARD_TO_USE, this, t);
        
        if (deck.TeamId != TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam))
        {
            DebugUtils.Log("Can't use opponent's card on my team!");
            return;
        }

        // A card that is already USED counts as buffered: the action still runs, but ON_CARD_USED
        // goes out again only for extra cards.
        bool buffered = _cardState == CardState.USED;
        _cardState = CardState.USED;		
        GameAction action = new UseCardAction(this, t);		
        GameController.Instance.AddAction(action);
        action.Execute();

		AchievementsController.Instance.RegisterArtifaceCard(this);
        
        if (!buffered || IsExtra)
        {
            MessageRouter.Broadcast(MessageName.ON_CARD_USED, this, t);
        }
    }

    //////////////////////////////////////////////////////////////////////
    
    public void LoadCardData()
    {
        CardData data = CardDataCacheManager.Instance.GetCardDataByUID(GetUID());
        if (data == null)
        {
            Debug.LogError("Card Difinition Doesn't Exist uid:" + GetUID());
            return;
        }
        
        ability = data.Ability.Clone();
        this.IsUnit = data.IsUnit;
        this.IsExtra = data.IsExtra;
        this.IsVisibleForOpponent = data.IsVisibleForOpponent;
        this._invisibleCardUsingMessage = data._InvisibleCardUsingMessage;
        this.PreventLoss = data.PreventLoss;
        this.info = data.InfoOverride;
    }
    
    public void ClearCardView()
    {
        if (viewObj != null)
        {
            // Extra card views are kept outside Challenge mode so they can be shown again.
            if (!IsExtra || GameController.gameMode == GameMode.Challenge)
            {
                Destroy(viewObj);
                viewObj = null;
            }
        }
        IsVisible = true;
    }
    
    public void DestroyView()
    {
        if (viewObj != null)
        {
            // The parent object is destroyed as well, unlike ClearCardView, which destroys only
            // viewObj.
            Destroy(viewObj.transform.parent.gameObject);
            viewObj = null;
        }
    }
    
    public CardState GetCardState()
    {
        return _cardState;
    }
    
    public void SetCardState(CardState state)
    {
        if (_cardState != state)
        {
            _cardState = state;
        }
    }
    
    public void Destroy()
    {
        Destroy(gameObject);
    }

    private CardState _keptState;

    /// <summary>
    /// Remembers the state HealCard puts the card back in.
    /// </summary>
    public void KeepState(CardState state)
    {
        _keptState = state;
    }

    /// <summary>
    /// Puts the card back in the state kept by Deck.CloneCardList.
    /// </summary>
    public void HealCard()
    {
        SetCardState(_keptState);
    }
    
    public int GetUID()
    {
        return uid;
    }

    /// <summary>
    /// Two cards are equal when they are copies of the same card definition.
    /// </summary>
    public bool IsEqual(Card other)
    {
        return other != null && other.GetUID() == GetUID();
    }

    /// <summary>
    /// The card goes to the yard: it is used and its view is taken off the table.
    /// </summary>
    public void Discard()
    {
        _cardState = CardState.USED;
        ClearCardView();
    }

    /// <summary>
    /// The hand is given up to the team's counter: a card with uses left spends one and goes back
    /// to the deck, the last use sends it to the yard.
    /// </summary>
    public void DiscardCardByTeamCounter()
    {
        if (Counter > 1)
        {
            Counter -= 1;
            PutBackInDeck();
        }
        else
        {
            Counter = 0;
            Discard();
        }
    }

    /// <summary>
    /// A card taken out of the swap goes back to the deck.
    /// </summary>
    public void RemoveFromSwap()
    {
        if (IsInSwap)
        {
            _cardState = CardState.IN_DECK;
        }
    }

    /// <summary>
    /// Brings the view in line with the card's state: only a card in the hand keeps a view, and an
    /// extra card's view shows its uses left.
    /// </summary>
    public void ConfigureView()
    {
        if (!IsInHand)
        {
            ClearCardView();
        }
        DrawCounter();
    }

    /// <summary>
    /// The view's icon sprite shows the card's sprite from its atlas.
    /// </summary>
    public void DrawIcon()
    {
        if (viewObj == null || iconAtlas == null || string.IsNullOrEmpty(spriteName))
        {
            return;
        }
        Transform icon = viewObj.transform.Find("icon");
        UISprite sprite = icon != null ? icon.GetComponent<UISprite>() : null;
        if (sprite != null)
        {
            sprite.atlas = iconAtlas;
            sprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// An extra card's view shows how many uses are left.
    /// </summary>
    public void DrawCounter()
    {
        if (viewObj == null)
        {
            return;
        }
        CardViewExtraController extra = viewObj.GetComponent<CardViewExtraController>();
        if (extra != null)
        {
            extra.Counter = Counter;
        }
    }

    /// <summary>
    /// After a change of state the view takes clicks only while the card is in the hand.
    /// </summary>
    public void Lock()
    {
        if (viewObj != null && viewObj.GetComponent<BoxCollider>() != null)
        {
            viewObj.GetComponent<BoxCollider>().enabled = IsInHand;
        }
    }

    /// <summary>
    /// Marks the card for the player: its view is tinted while highlighted.
    /// </summary>
    public void HighLight()
    {
        SetHighlighted(true);
    }

    public void RemoveHighLight()
    {
        SetHighlighted(false);
    }

    private void SetHighlighted(bool on)
    {
        if (viewObj != null && viewObj.GetComponentInChildren<UISprite>() != null)
        {
            viewObj.GetComponentInChildren<UISprite>().color = on ? Color.yellow : Color.white;
        }
    }
}
