/*
 * Groups the TutorialAction steps of one tutorial turn, read from and written to the actions key.
 */
using System.Collections;

public class TutorialTurn : JsonInterface
{
    public TutorialAction[] Actions;

    public TutorialTurn()
    {

    }

    public override void FromJson(System.Collections.Hashtable hashtable)
    {
        // An absent key leaves Actions unchanged.
        if (hashtable.Contains("actions"))
        {
            Actions = MiniJsonExtensions.toArray<TutorialAction>((ArrayList)hashtable["actions"]);
        }
    }
    
    public override void ToJsonObject(System.Collections.Hashtable hashtable)
    {
        hashtable["actions"] = Actions;
    }
}
