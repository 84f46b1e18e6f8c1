/*
 * Describes one tutorial in the list: its id, the localization key for its name, and the game
 * setup read from the gameData object.
 */
using System.Collections;

public class TutorialConfig : JsonInterface
{
    public int Uid;
    public string LocalizationKey;
    public GameData2 gameData2;

    public TutorialConfig()
    {

    }

    public override void FromJson(System.Collections.Hashtable hashtable)
    {
        // Missing keys keep the field's current value, and id must be a boxed int.
        if (hashtable.Contains("id"))
        {
            Uid = (int)hashtable["id"];
        }
        if (hashtable.Contains("nameKey"))
        {
            LocalizationKey = (string)hashtable["nameKey"];
        }
        if (hashtable.Contains("gameData"))
        {
            gameData2 = MiniJsonExtensions.toObject<GameData2>((Hashtable)hashtable["gameData"]);
        }
    }

    public override void ToJsonObject(System.Collections.Hashtable hashtable)
    {
        hashtable["id"] = Uid;
        hashtable["nameKey"] = LocalizationKey;
        hashtable["gameData"] = gameData2;
    }
}
