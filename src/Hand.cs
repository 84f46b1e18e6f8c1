using System.Collections;

public class Hand : JsonInterface
{
    public DeckDataJson deck;

    public Hand()
    {
    }

    public Hand(Hashtable json) : base(json)
    {
    }

    public override void FromJson(Hashtable json)
    {
        // Without a "deck" key, deck keeps its current value.
        if (json.Contains("deck"))
        {
            deck = MiniJsonExtensions.toObject<DeckDataJson>((Hashtable)json["deck"]);
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        // Stores the deck object itself, null included.
        json["deck"] = deck;
    }
}
