/*
 * Unit event action that shows its text on the HUD speech board. It does nothing when the text is
 * null or empty or when no HUD exists. The text is saved to the hashtable and loaded from it under
 * "text".
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowSpeech : UnitEventAction
{
    public string text;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        
        if(!string.IsNullOrEmpty(text) && HUD.Instance != null)
        {
            HUD.Instance.SM_ShowSpeechBoard(text);
        }
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("text") )
            text = (string)hash["text"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["text"] = text;
    }
}
