/*
 * Drives one currency pack tile in the store. UpdatePanel looks up the product by sku and appends
 * the shop's sku suffix, except for the two starter packs while their free offers are allowed. It
 * hides the tile unless a product with quantity 0 exists. Normal then builds the display name from
 * the product's cost and switches between a free offer layout and a priced layout. It stores the
 * final name in the shared BaseProductConfig.nameIDs map under the suffixed sku.
 */
using UnityEngine;
using System;

public class StoreCurrencyPrefab : MonoBehaviour
{
    public CurrencyPack config;
    public UILabel labelPrice;
    public UILabel labelName;
    public GameObject buttonBuy;
    public GameObject buttonBuyObj;
    public UISprite icon;
    public UILabel freeLabel;
    private Product product;

    public void UpdatePanel()
    {
        if (config != null)
        {
            if (("crystal_pack_0" == config.sku && ShopController.AllowFreeCrystals) || ("coin_pack_0" == config.sku && ShopController.AllowFreeCoins))
            {
                product = ShopController.Instance.GetProduct(config.sku);
            }
            else
            {
                product = ShopController.Instance.GetProduct(config.sku + ShopController.skuSuffix);
            }

            if (product != null && product.quantity == 0)
            {
                Normal();
                if (buttonBuy.GetComponent<BuyButton>() != null)
                {
                    BuyButton lBuyButton = buttonBuy.GetComponent<BuyButton>();
                    lBuyButton.UpdateData(product, config);
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void Setup(CurrencyPack aConfig)
    {
        config = aConfig;
        SetupIcon();
        UpdatePanel();
    }

    private void SetupIcon()
    {
        icon.spriteName = config.icon;
        icon.transform.localPosition += config.iconOffset;
        icon.MakePixelPerfect();
    }

    public void Normal()
    {
        if (!config.isCoinPack)
        {
            // Math.Abs drops any sign on the cost before formatting. The result overwrites
            // config.name, so the config itself changes each time Normal runs.
            config.name = string.Format(Localization.Localize("store.currency.cash.bonus"), Math.Abs(product.premiumCost));
        }
        else
        {
            config.name = string.Format(Localization.Localize("store.currency.name"), Math.Abs(product.coinCost));
        }
        // A nonzero granted unit count means a free offer, so the price label is hidden and the
        // free label shown. For coin packs the BuyButton on this object is removed and the buy
        // object hidden. A FreeCoinsController is added once, as a simple offer unless
        // isVideoOffer is exactly 1.
        if (product.numUnitsGranted != 0)
        {
            freeLabel.gameObject.SetActive(true);
            labelPrice.gameObject.SetActive(false);
            config.name = Localization.Localize(!config.isCoinPack ? "store.currency.cash.bonus.0" : config.freeTitle);
            if (!!config.isCoinPack)
            {
                if (this.GetComponent<BuyButton>() != null)
                {
                    Destroy(this.GetComponent<BuyButton>());
                }
                buttonBuyObj.SetActive(false);
                freeLabel.text = Localization.Localize(config.freeDescription);
                if (this.GetComponent<FreeCoinsController>() == null)
                {
                    FreeCoinsController lFreeCoinsController = this.gameObject.AddComponent<FreeCoinsController>();
                    lFreeCoinsController.isSimpleOffer = config.isVideoOffer != 1;
                }
            }
        }
        else
        {
            labelPrice.gameObject.SetActive(true);
            // On Amazon the product's price label is replaced by a USD string built from
            // priceCash.
            if (Platform.IsAmazon())
            {
                product.priceLabel = StringFormatter.GetCurrencyLocalizedString("USD", product.priceCash, 0);
            }
            // A zero cash price or an empty price label leaves the price text blank. Otherwise
            // right-to-left rendering is turned off before the label is shown.
            if (product.priceCash == 0)
            {
                labelPrice.text = string.Empty;
            }
            else
            {
                if (!string.IsNullOrEmpty(product.priceLabel))
                {
                    labelPrice.rtlMode = NGUIText.RTLMode.OFF;
                    labelPrice.text = product.priceLabel;
                }
                else
                {
                    labelPrice.text = string.Empty;
                }
            }

            if (freeLabel != null)
                freeLabel.gameObject.SetActive(false);
        }
        BaseProductConfig.nameIDs[config.sku + ShopController.skuSuffix] = config.name;
        labelName.text = config.name;
    }
}
