/*
 * Unit event action that reveals the card with this cardUID on the HUD when a HUD exists. The
 * cardUID is written to the hashtable under "cardUID" and read back from it, keeping its old value
 * when the key is absent.
 */
using UnityEngine;
using System.Collections;

public class ShowCardPointer : UnitEventAction 
{
    public int cardUID;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.SM_RevealCard(cardUID);
        }
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("cardUID") )
            cardUID = (int)hash["cardUID"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["cardUID"] = cardUID;
    }
}
