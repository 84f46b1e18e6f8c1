/// <summary>
/// Game action that discards a card from hand to the deck and serializes as action UID 2 with the
/// card's UID. Execute discards outside replay, or in a replay of the player's own actions. submit
/// moves the card to the garbage pile only outside replay. FromData finds the card among alive hand
/// cards in live play, and among used cards when replaying the player's own actions.
/// </summary>
public class MoveCardToDeckAction : GameAction
{
    public const int UID = 2;
    public const string ACTION_ID = "MoveCardToDeckAction";
    public Card card;

    public MoveCardToDeckAction(Card c)
    {
        card = c;
    }

    public override void Execute()
    {
        IsExecuting = true;
        if (!ReplayMode() || GameController.Instance.IsMyActionsReplay)
            card.deck.Discard(card);

        // While the replay dialog shows, IsExecuting stays true until its callback. Otherwise it is
        // cleared at once.
        if (ReplayMode() && !GameController.Instance.SkipReplay)
        {
            EventBus.SendEvent(EventBus.CARD_TO_DECK);
            HUD.Instance.ShowSwappedPopup(ResultCardToDeckAnimations);
        }
        else
        {
            IsExecuting = false;
        }
    }

    void ResultCardToDeckAnimations()
    {
        IsExecuting = false;
    }

    public override void submit()
    {
        base.submit();
        if (!ReplayMode())
        {
            // The card is first added to the garbage pile, then moved to the garbage deck.
            card.deck.AddCardToGarbageDeckPile(card);
            card.deck.MoveCardToGarbageDeck(card);
        }
    }

    public override GameActionData ToData()
    {
        GameActionData data = new GameActionData();
        data.actionUID = UID;
        // Only the action UID and card UID are stored; FromData rebuilds the card from that UID.
        data.cardUID = card.GetUID();
        return data;
    }

    public override void FromData(GameActionData d)
    {
        if (!ReplayMode())
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetAllAliveInHandCards(), d.cardUID);
        if (GameController.Instance.IsMyActionsReplay)
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetCardsUsed(), d.cardUID);
    }

    bool ReplayMode()
    {
        return GameController.Instance.IsReplaying();
    }
}
