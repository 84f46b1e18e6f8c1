using UnityEngine;

public class UseCardAction : GameAction
{
    public Card card = null;

    public const int UID = 3;
    public const string ACTION_ID = "UseCardAction";

    public UseCardAction(Card card, Tile tile)
    {
        this.card = card;
        this.DestinationTile = tile;
    }

    /// <summary>
    /// Cards that are hidden from the opponent or are extra cards are shown through an info popup
    /// during a watched replay of the other team's turn, and the ability runs after the popup
    /// closes. IsExecuting stays true until the ability callback finishes.
    /// </summary>
    public override void Execute()
    {
        if (card != null && card.ability != null)
        {
            IsExecuting = true;
            if(!card.IsVisibleForOpponent || card.IsExtra)
            {
                if (GameController.Instance.IsReplaying() && !GameController.Instance.SkipReplay && GameController.Instance.OwnTeam != GameController.Instance.CurrentTeam)
                    HUD.Instance.ShowExtraUsingPopup(() => { DoAbility(); }, card.info.imagePath, card.InvisibleCardUsingMessage);
                else
                    card.ability.Resolve(null, DestinationTile, () => 
                        {
                            IsExecuting = false;
                            StatsController.Instance.TrackExtraCard(card);
                        }
                    );
            }
            else
            {
                card.ability.Resolve(null, DestinationTile, () => 
                    {
                        IsExecuting = false;
                        StatsController.Instance.TrackExtraCard(card);
                    }
                );
            }
            
            

            if (GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsRealTimeReplaying)
            {

                if (!card.IsExtra)
                {
                    Debug.Log("Blitz move: card used");
                }
                else
                {
                    Debug.Log("Blitz move: extra card used");
                }
            }

            // The extra-card count and the card counter change on every use except in Challenge
            // mode; submit reverses exactly this.
            if (card.IsExtra && GameController.gameMode != GameMode.Challenge)
            {
                GameController.Instance.countUsedExtraCard += 1;
                card.Counter -= 1;
                if (card.viewObj != null)
                    card.viewObj.GetComponent<CardViewExtraController>().Counter = card.Counter;
            }

            if(GameController.Instance.IsMyActionsReplay)
            {
                card.SetCardState(Card.CardState.USED);
                card.ConfigureView();
            }
        }
        else
        {
            if (card != null)
                DebugUtils.LogError("Trying to use card that is null or has no ability! Name: " + card.gameObject.name);
            else
                DebugUtils.LogWarning("Trying to use card that is null or has no ability!");
        }
    }

    void DoAbility()
    {
        card.ability.Resolve(null, DestinationTile, () => 
            {
                IsExecuting = false;
                StatsController.Instance.TrackExtraCard(card);
            }
        );
    }

    /// <summary>
    /// During a replay the card is not returned to the hand and the counters are left unchanged.
    /// </summary>
    public override void submit()
    {
        base.submit();

        if(!IsSelectorAction())
        {
            card.deck.UseCombologyCard(card);
      
            if(card.IsExtra && GameController.gameMode != GameMode.Challenge)
            {
                GameController.Instance.countUsedExtraCard -= 1;
                card.Counter += 1;
                if(card.viewObj != null)
                    card.viewObj.GetComponent<CardViewExtraController>().Counter = card.Counter;
            }
        }
    }

    public override GameActionData ToData()
    {
        GameActionData gameAction = new GameActionData();

        gameAction.actionUID = UID;

        gameAction.cardUID = card.GetUID();
        gameAction.destinationPoint = DestinationTile.Location;

        return gameAction;
    }

    /// <summary>
    /// Replays look in used cards first, then the hand, then used extras, because the card may
    /// already have left the hand. Live play looks only in the hand. card can stay null here, and
    /// Execute then only logs.
    /// </summary>
    public override void FromData(GameActionData gameAction)
    {
        if(GameController.Instance.IsRealTimeReplaying || GameController.Instance.IsMyActionsReplay)
        {
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetCardsUsed(), gameAction.cardUID);
            if(card == null)
                card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetAllAliveInHandCards(), gameAction.cardUID);
            if(card == null)
                card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetCardsUsed(), gameAction.cardUID);
        }
        else
        {
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetAllAliveInHandCards(), gameAction.cardUID);
        }
        
        DestinationTile = GridManager.Instance.Grid.GetTileByGridPosition(gameAction.destinationPoint);
    }

    private bool IsSelectorAction()
    {
        return GameController.Instance.IsReplaying();
    }
}
