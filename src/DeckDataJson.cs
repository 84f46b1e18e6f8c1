/*
 * Carries a deck's saved cards as a CardDataJson array, read from and written to a Hashtable under
 * DataKey.Deck.cards.
 */
using System.Collections;
using UnityEngine;

public class DeckDataJson : JsonInterface {
	
	public CardDataJson[] cards;
	
	public DeckDataJson(){}
	public DeckDataJson(Hashtable data):base(data){}
	
	public override void FromJson (Hashtable data)
	{
		// A missing key leaves cards unchanged.
		if (data.Contains(DataKey.Deck.cards)){
			cards = ((ArrayList)data[DataKey.Deck.cards]).toArray<CardDataJson>();
		}
	}

    public override void ToJsonObject(System.Collections.Hashtable data) {
        data[DataKey.Deck.cards] = cards;
    }
}
