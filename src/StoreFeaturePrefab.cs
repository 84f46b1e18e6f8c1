/*
 * Fills one store row for a product config that is either a team colors or a spyglass config.
 * SetConfig stores the config, sets the localized name and the icon, then calls SetStatus.
 * SetStatus reads the shop's product for the config's sku and picks between a priced row, an owned
 * row and a hidden row. The buy and info buttons both broadcast the config on the store buy
 * message, which the store form relays.
 */
using UnityEngine;

public class StoreFeaturePrefab : MonoBehaviour {

    public BaseProductConfig config;
    public UILabel labelName;
	
	public PricingLabel labelPrice;
    
    public GameObject buttonBuy;
    public GameObject buttonInfo;
    public GameObject labelOwned;
    public UISprite icon;
	
	/// <summary>
	/// Shop product fetched by SetStatus and read by setPrice, so setPrice needs SetStatus to have
	/// run first.
	/// </summary>
	private Product det;
	
    public void SetStatus()
    {
		if (config != null)
		{
			det = ShopController.Instance.GetProduct(config.sku);
			if (det != null)
			{
				// Not held and not in inventory: only a nonzero premium or coin cost, or the
				// colors category, gets a price; a free non-colors product keeps its buttons as
				// they were.
				if (det.quantity == 0 && !ShopController.Instance.IsProductInInventory(config.sku))
				{
					if (det.premiumCost != 0 || det.coinCost != 0 || det.category == ShopController.ProductType.colors.ToString())
					{
						setPrice();
					}
				}
				else if (det.quantity_own_limit == 0 && det.category != ShopController.ProductType.colors.ToString())
				{
					gameObject.SetActive(false);
				}
				else
				{
					labelPrice.DrawTags();
                    buttonBuy.SetActive(false);
                    buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
                    labelOwned.SetActive(true);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
    }


    public void SetConfig(BaseProductConfig a)
    {
        config = a;
        SetProperties();
		SetStatus();
    }

    void SetProperties()
    {
        labelName.gameObject.GetComponent<UILocalize>().key = config.name;
        labelName.gameObject.GetComponent<UILocalize>().Localize();
		
		if(config is TeamColorsConfig)
		{
			TeamColorsConfig teamConfig = config as TeamColorsConfig;
			// The icon string has the form 'atlas:sprite'. The part before the first colon picks
			// the atlas and the part after it picks the sprite, so the string needs a colon.
			icon.atlas = AtlasKeeper.Instance.GetAtlas(teamConfig.icon.Split(':')[0]);
			icon.spriteName = teamConfig.icon.Split(':')[1];
		}
		else if(config is SpyglassConfig)
		{
			SpyglassConfig spyglassConfig = config as SpyglassConfig;
			icon.atlas = AtlasKeeper.Instance.GetAtlas(spyglassConfig.icon.Split(':')[0]);
			icon.spriteName = spyglassConfig.icon.Split(':')[1];
			// Only the spyglass icon is resized to its sprite; the team colors icon keeps the size
			// set on the prefab.
			icon.MakePixelPerfect();
		}
		else {
			DebugUtils.LogError("Wrong product type in Store");	
		}
	}

	
    public void SM_ButtonBuyClicked()
    {
		KontagentEventTracker.Instance.Track("Store_purchase_click", new object[]{"object_type", config.sku});
		Messenger.Broadcast<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, config);
    }

    public void SM_ButtonInfoClicked()
    {
		KontagentEventTracker.Instance.Track("Store_purchase_click", new object[]{"object_type", config.sku});
		Messenger.Broadcast<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, config);
    }

    public void setPrice()
    {
        labelPrice.SetLabel(det);
        // Buy and info are only switched on if the row's parent is active in the hierarchy, so
        // rows on a hidden tab keep both off.
        if (ShopController.Instance.IsProductInInventory(config.sku))
        {
            labelPrice.DrawTags();
            buttonBuy.SetActive(false);
            buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
        }
        else
        {
            buttonBuy.SetActive(transform.parent.gameObject.activeInHierarchy);
            labelPrice.DrawTags();
            buttonInfo.SetActive(false);
        }
    }
}
