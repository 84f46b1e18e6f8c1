using System.Collections;

public class Hand : JsonInterface
{
    public DeckDataJson Deck;

    public Hand()
    {
    }

    public Hand(Hashtable json) : base(json)
    {
    }

    public override void FromJson(Hashtable json)
    {
        // Without a "deck" key, Deck keeps its current value.
        if (json.Contains("deck"))
        {
            Deck = MiniJsonExtensions.toObject<DeckDataJson>((Hashtable)json["deck"]);
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        // Stores the Deck object itself, null included.
        json["deck"] = Deck;
    }
}
