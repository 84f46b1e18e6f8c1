/*
 * Drives one avatar pack tile in the store. Setup stores the pack config, fills in the localized
 * name and the atlas icon, then calls UpdatePanel. UpdatePanel looks up the shop product by sku
 * and shows the tile as for sale (Normal), as a free bonus (Bonus) or as owned, or hides it.
 * Normal reads the product field that UpdatePanel sets, so UpdatePanel must run first. Both
 * buttons log a click and dispatch the config as a store purchase notification.
 */
using UnityEngine;

public class StoreAvatarsPrefab : MonoBehaviour
{
    public AvatarPack config;
    public UILabel labelName;
    public PricingLabel labelPrice;
    public GameObject buttonBuy;
    public GameObject buttonInfo;
    public GameObject labelOwned;
    public GameObject labelBonus;
    public UISprite icon;
    private Product product;

    public void UpdatePanel()
    {
        if (config != null)
        {
            product = ShopController.Instance.GetProduct(config.sku);
            if (product != null)
            {
                // An unowned, non-consumable pack with a price or exactly one granted unit is sold
                // normally, and zero prices with zero units make it a bonus. Zero prices with any
                // other unit count leave the tile as it was.
                if (product.quantity == 0 && !ShopController.Instance.IsConsumable(config.sku))
                {
                    if (product.premiumCost != 0 || product.coinCost != 0 || product.numUnitsGranted == 1)
                    {
                        Normal();
                        return;
                    }
                    else if (product.premiumCost == 0 && product.coinCost == 0 && product.numUnitsGranted == 0)
                    {
                        Bonus();
                        return;
                    }
                }
                else
                {
                    // Reached when the pack is owned or consumable. With no own limit and a unit
                    // count other than one the tile is hidden; otherwise it shows as owned.
                    if (product.quantity_own_limit == 0 && product.numUnitsGranted != 1)
                    {
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        labelPrice.Owned();
                        buttonBuy.SetActive(false);
                        buttonInfo.SetActive(this.transform.parent.gameObject.activeInHierarchy);
                        labelOwned.SetActive(true);
                        labelBonus.SetActive(false);
                    }
                    return;
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void Setup(AvatarPack aConfig)
    {
        config = aConfig;
        SetupIcon();
        UpdatePanel();
    }

    private void SetupIcon()
    {
        labelName.gameObject.GetComponent<UILocalize>().key = config.name;
        labelName.gameObject.GetComponent<UILocalize>().Localize();
        if (!string.IsNullOrEmpty(config.icon))
        {
            // The icon string has the form "atlas:sprite". The text before the first colon picks
            // the atlas and the text after it names the sprite, so a value without a colon makes
            // the second index throw.
            icon.atlas = AtlasKeeper.Instance.GetAtlas(config.icon.Split(':')[0]);
            icon.spriteName = config.icon.Split(':')[1];
        }
    }

    public void SM_ButtonBuyClicked()
    {
        KontagentEventTracker.Instance.Track("Clk", new object[] { "pid", config.sku });
        MAFE.Dispatch<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, config);
    }

    public void SM_ButtonInfoClicked()
    {
        KontagentEventTracker.Instance.Track("Clk", new object[] { "pid", config.sku });
        MAFE.Dispatch<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, config);
    }

    public void Normal()
    {
        labelPrice.SetLabel(product);
        if (ShopController.Instance.IsConsumable(config.sku))
        {
            labelPrice.Owned();
            buttonBuy.SetActive(false);
            buttonInfo.SetActive(this.transform.parent.gameObject.activeInHierarchy);
            labelBonus.SetActive(false);
        }
        else
        {
            buttonBuy.SetActive(this.transform.parent.gameObject.activeInHierarchy);
            labelPrice.DrawTags();
            buttonInfo.SetActive(false);
        }
    }

    public void Bonus()
    {
        buttonBuy.SetActive(false);
        buttonInfo.SetActive(true);
        labelPrice.gameObject.SetActive(false);
        labelOwned.gameObject.SetActive(false);
        labelBonus.SetActive(true);
    }
}
