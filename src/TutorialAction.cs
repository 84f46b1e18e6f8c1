/*
 * Holds one step of a tutorial script: how many turns it allows, the messages shown before, after
 * and on completion, and whether the player is currently in its turn. FromJson and ToJsonObject
 * map the fields to JSON keys whose names differ from the fields, so attackCount carries
 * RequiredTurns and actionComplete carries AiMessages. BeginTurn and EndTurn set and clear the
 * in-turn flag that CanAct reads, and PlayAndEndTurn shows the AI messages before clearing it.
 */
using System.Collections;

public class TutorialAction : GameActionData
{
    public int RequiredTurns;
    public int CurrentTurn;
    public TutorialMessage[] IntroMessages;
    public TutorialMessage[] OutroMessages;
    public TutorialMessage[] AiMessages;
    /// <summary>False for a step of the script that is not the player's own move.</summary>
    public bool isPlayer = true;
    /// <summary>1 marks a step that the look-ahead of the next step passes over.</summary>
    public int subType;
    /// <summary>Optional second message of a switcher step.</summary>
    public TutorialMessage message2;

    /// <summary>
    /// Set only at runtime; neither constructor nor JSON keeps it, so each new instance starts
    /// outside its turn.
    /// </summary>
    private bool isInTurn = false;

    public TutorialAction()
    {
        SetIsInTurn(false);
    }

    public TutorialAction(System.Collections.Hashtable hashtable) : base(hashtable)
    {
        SetIsInTurn(false);
    }

    public bool IsInTurn
    {
        get
        {
            return isInTurn;
        }
    }

    void SetIsInTurn(bool isInTurn)
    {
        this.isInTurn = isInTurn;
    }

    public bool CanAct
    {
        get
        {
            // A RequiredTurns of 0 means no limit. Otherwise, with RequiredTurns 2 and CurrentTurn
            // 2, the step can act only while inside a turn.
            return this.RequiredTurns == 0 || this.IsInTurn || this.CurrentTurn < this.RequiredTurns;
        }
    }

    public void BeginTurn()
    {
        BeginTurn(null);
    }

    public void BeginTurn(GameAction gameAction)
    {
        SetIsInTurn(true);
    }

    public void PlayAiMessages()
    {
        PlayAiMessages(null);
    }

    public void PlayAiMessages(GameAction gameAction)
    {
        TutorialAI.Instance.ShowMessages(this.AiMessages);
    }

    public void EndTurn()
    {
        EndTurn(null);
    }

    public void EndTurn(GameAction gameAction)
    {
        SetIsInTurn(false);
    }

    public void PlayAndEndTurn()
    {
        this.PlayAiMessages();
        this.EndTurn();
    }

    public override void FromJson(System.Collections.Hashtable hashtable)
    {
        base.FromJson(hashtable);

        // Only keys that are present overwrite a field, and absent keys leave the current value.
        // The casts need boxed int, bool, ArrayList or Hashtable values and throw on any other
        // type.
        if (hashtable.Contains("attackCount"))
        {
            RequiredTurns = (int)hashtable["attackCount"];
        }
        if (hashtable.Contains("messages"))
        {
            IntroMessages = MiniJsonExtensions.toArray<TutorialMessage>((ArrayList)hashtable["messages"]);
        }
        if (hashtable.Contains("idleMessages"))
        {
            OutroMessages = MiniJsonExtensions.toArray<TutorialMessage>((ArrayList)hashtable["idleMessages"]);
        }
        if (hashtable.Contains("actionComplete"))
        {
            AiMessages = MiniJsonExtensions.toArray<TutorialMessage>((ArrayList)hashtable["actionComplete"]);
        }
        if (hashtable.Contains("isPlayer"))
        {
            isPlayer = (bool)hashtable["isPlayer"];
        }
        if (hashtable.Contains("subType"))
        {
            subType = (int)hashtable["subType"];
        }
        if (hashtable.Contains("message2"))
        {
            message2 = MiniJsonExtensions.toObject<TutorialMessage>((Hashtable)hashtable["message2"]);
        }
    }
    
    /// <summary>
    /// CurrentTurn and the in-turn flag are not written. The message arrays and message2 are stored
    /// as they are rather than as hashtables.
    /// </summary>
    public override void ToJsonObject(System.Collections.Hashtable hashtable)
    {
        base.ToJsonObject(hashtable);
        hashtable["attackCount"] = RequiredTurns;
        hashtable["messages"] = IntroMessages;
        hashtable["idleMessages"] = OutroMessages;
        hashtable["actionComplete"] = AiMessages;
        hashtable["isPlayer"] = isPlayer;
        hashtable["subType"] = subType;
        hashtable["message2"] = message2;
    }
}
