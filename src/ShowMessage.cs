/*
 * Unit event action that builds a tutorial message from its fields and hands it to the game
 * controller. The call is skipped when text is null or empty. textType is cast to the message type
 * enum, and bubbleAppearingDelay becomes the message Duration. In the hashtable the delay travels
 * under the key "delay", while the other fields use their own names; absent keys leave the fields
 * unchanged.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tutorial action that shows a message bubble through the game controller.
/// </summary>
public class ShowMessage : UnitEventAction
{
    public int textType;
    public float bubbleAppearingDelay;
    public string text;
    public string element;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        
        if(!string.IsNullOrEmpty(text))
        {
            TutorialMessage message = new TutorialMessage();
            message.Type = (TutorialMessage.TutorialMessageType)textType;
            message.MessageText = text;
            // The game controller waits the message's Duration before the bubble appears.
            message.Duration = bubbleAppearingDelay;
            message.element = element;
			GameController.Instance.ShowTutorialMessage(message);
        }
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("textType") )
            textType = (int)hash["textType"];
        if ( hash.Contains("delay") )
            bubbleAppearingDelay = hash.GetFloat("delay");
        if ( hash.Contains("text") )
            text = (string)hash["text"];
        if ( hash.Contains("element") )
            element = (string)hash["element"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["textType"] = textType;
        hash["delay"] = bubbleAppearingDelay;
        hash["text"] = text;
        hash["element"] = element;
    }
}
