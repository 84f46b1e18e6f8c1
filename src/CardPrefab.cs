/*
 * The shop tile for an extra card group. The profile overload of SetCardGroup shows the configured
 * icon tinted in team 1's color plus the available and in-use counts; the SKU overload shows only
 * the icon. IsInUse, the category checks and SM_ShowCardInfo read _cardProfile, so they need the
 * profile overload to have run first. SM_ShowCardInfoBySku sends the stored SKU instead.
 */
using UnityEngine;

public class CardPrefab : MonoBehaviour
{
    public UISprite sprite;
    
    public Indicator indicatorAvailable;
    public Indicator indicatorInUse;

    private Product _product = null;
    private CardProfile _cardProfile = null;
    private string _cardSku = null;
    
    public CardPrefab()
    {

    }

    public void SetCardGroup(CardProfile profile)
    {
        if (profile == null)
        {
            return;
        }

        _cardProfile = profile;

        ExtraCardConfig config = ExtraCardsConfig.Instance.GetConfigBySKU(_cardProfile.sku);
        if (sprite != null)
        {
            // The sprite name is the text after the first ':' in iconName; for example, "a:b"
            // gives "b".
            sprite.spriteName = config.iconName.Split(':')[1];   
            sprite.material.SetColor("_Color", TeamHelper.GetTeamColor(Team.TEAM_1));
        }

        
        if (indicatorAvailable != null)
        {
            indicatorAvailable.LablelValue = _cardProfile.Available;
        }

        if (indicatorInUse != null)
        {
            indicatorInUse.LablelValue = _cardProfile.Counter;
        }
    }

    public void SetCardGroup(string sku)
    {
        if (string.IsNullOrEmpty(sku))
        {
            return;
        }

        _cardSku = sku;

        ExtraCardConfig config = ExtraCardsConfig.Instance.GetConfigBySKU(sku);
        if (sprite != null) 
        {
            sprite.spriteName = config.iconName.Split(':')[1];
            sprite.material.SetColor("_Color", TeamHelper.GetTeamColor(Team.TEAM_1));
        }
    }

    /// <summary>
    /// Returns true when the Available count is positive.
    /// </summary>
    public bool IsInUse()
    {
        return _cardProfile.Available > 0;
    }

    public bool IsCommon()
    {
        return (_cardProfile.ProductCategory == ProductCategory.COMMON);
    }

    /// <summary>
    /// Uncommon is mapped onto the RARE category, and IsRare below onto EPIC.
    /// </summary>
    public bool IsUncommon()
    {
        return (_cardProfile.ProductCategory == ProductCategory.RARE);
    }

    public bool IsRare()
    {
        return (_cardProfile.ProductCategory == ProductCategory.EPIC);
    }

    public void SM_ShowCardInfo()
    {
        MessageRouter.Broadcast(MessageName.ON_SHOP_PREVIEW_CARD, _cardProfile.sku);
		// Besides opening the preview, this logs a preview event carrying the SKU to the event
		// tracker.
		KontagentEventTracker.Instance.Track( "EXTRA_CARD_PREVIEWED", new object[]{_cardProfile.sku} );
    }

    public void SM_ShowCardInfoBySku()
    {
        MessageRouter.Broadcast(MessageName.ON_SHOP_PREVIEW_CARD, _cardSku);
    }
}
