using System.Collections;
using UnityEngine;

public class CardDataJson : JsonInterface
{
    public Card.CardState CardState;
    public int CardUID;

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
            // The state is stored as an integer in the CardState enum order, so reordering the
            // enum changes what saved data means.
            CardState = (Card.CardState)((int)h["card_state"]);
        }
		if (h.Contains("card_uid"))
		{
			CardUID = (int) h["card_uid"];
		}
    }
	
	public override void ToJsonObject(System.Collections.Hashtable h)
	{
        h["card_state"] = CardState;
		h["card_uid"] = CardUID;
	}
}
