/*
 * Links a reinforcement card view to its card. It resolves the card lazily by UID from a deck and
 * caches it for the info display.
 */
using UnityEngine;
public class ReinforcementCardPrefab : MonoBehaviour
{
    public Card Card;
    private int _cardUID;
    private Team _team;

    public void SetCard(Card card)
    {
        Card = card;
        _cardUID = card.GetUID();
    }

    public void SetTeam(Team team)
    {
        _team = team;
    }

    public void SM_ShowInfo()
    {
        HUD.ActivateCardInfo(ResolveCard(), transform.position);
    }

    public Card ResolveCard()
    {
        if (Card != null) return Card;

        Card card;
        // The deck depends on whether the card's team and the own team match the current team. An
        // own card while the other team is current comes from OpponentsDeck, and an enemy card at
        // that time comes from CurrentDeck.
        if (_team == GameController.Instance.OwnTeam)
        {
            if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam)
            {
                card = GameController.Instance.CurrentDeck.GetCardByUID(_cardUID);
            }
            else
            {
                card = GameController.Instance.OpponentsDeck.GetCardByUID(_cardUID);
            }
        }
        else
        {
            if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam)
            {
                card = GameController.Instance.OpponentsDeck.GetCardByUID(_cardUID);
            }
            else
            {
                card = GameController.Instance.CurrentDeck.GetCardByUID(_cardUID);
            }
        }
        // The card's view is set to this object only when none is set.
        if (card.viewObj == null)
            card.viewObj = gameObject;
        Card = card;

        return card;
    }
}
