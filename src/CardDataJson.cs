/*
 * The saved state of one card: its UID, its CardState and its uses left. ToJsonObject always
 * writes all three keys. FromJson reads back whichever keys are present.
 */
using System.Collections;
using UnityEngine;

public class CardDataJson : JsonInterface
{
    public Card.CardState CardState;
    public int CardUID;
    /// <summary>Uses left on the card (Card.Counter).</summary>
    public int Counter;

    public CardDataJson() { }

    public CardDataJson(int cardUid, Card.CardState state)
    {
        CardUID = cardUid;
        CardState = state;
    }

	public override void FromJson(System.Collections.Hashtable h)
	{
        if (h.Contains("card_state"))
        {
            // The stored int is the enum index: 0 IN_DECK, 1 IN_HAND, 2 USED, 3 IN_SWAP.
            CardState = (Card.CardState)((int)h["card_state"]);
        }
		if (h.Contains("card_uid"))
		{
			CardUID = (int) h["card_uid"];
		}
		if (h.Contains("card_counter"))
		{
			Counter = (int) h["card_counter"];
		}
    }
	
	public override void ToJsonObject(System.Collections.Hashtable h)
	{
        h["card_state"] = (int)CardState;
		h["card_uid"] = CardUID;
		h["card_counter"] = Counter;
	}
}
