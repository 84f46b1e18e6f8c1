/*
 * Drives one booster pack tile in the store. Setup writes the name and description text and calls
 * UpdatePanel, which fetches the product by sku. The tile is hidden when there is no product or
 * its quantity is exactly 1. Otherwise UpdatePanel starts an asynchronous texture load from an
 * asset bundle and shows the price and buy button at once. LoadAssetCallback later assigns the
 * texture and fades from the loading spinner to the icon.
 */
using UnityEngine;

public class StoreBoosterPrefab : MonoBehaviour
{
    public BoosterPackConfig booster;
    public UILabel labelName;
    public UILabel labelDescription;
    public PricingLabel labelPrice;
    public GameObject buttonBuy;
    public UITexture icon;
    public GameObject spin;
    private Product product;

    public void UpdatePanel()
    {
        if (booster != null)
        {
            product = ShopController.Instance.GetProduct(booster.sku);
            if (product != null && product.quantity != 1)
            {
                BundleManager.Instance.LoadAsset(booster.bundleUID, booster.bundleURL, typeof(Texture2D), new Callback<Object, bool>(LoadAssetCallback));
                Normal();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void Setup(BoosterPackConfig aConfig)
    {
        booster = aConfig;
        SetupIcon();
        UpdatePanel();
    }

    private void SetupIcon()
    {
        labelName.text = booster.name;
        labelDescription.text = booster.description;
    }

    public void SM_ButtonBuyClicked()
    {
        KontagentEventTracker.Instance.Track("Clk", new object[] { "pid", booster.sku });
        MAFE.Dispatch<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, booster);
    }

    public void Normal()
    {
        labelPrice.SetLabel(product);
        buttonBuy.SetActive(this.transform.parent.gameObject.activeInHierarchy);
    }

    private void LoadAssetCallback(Object aAsset, bool aUsedCache)
    {
        // The load finishes later, so the tile may have been torn down by then; return early if
        // the icon's object is gone.
        if (icon == null || icon.gameObject == null || spin.gameObject == null)
            return;

        var lTexture = aAsset as Texture2D;

        if (lTexture != null)
            icon.mainTexture = lTexture;

        // A texture from the cache is shown at full alpha at once and the spinner is hidden. A
        // fresh download instead enables the fade tweens on the icon and on the spinner.
        if (aUsedCache)
        {
            var lTweenAlpha = icon.gameObject.GetComponent<TweenAlpha>();
            if (lTweenAlpha != null)
            {
                lTweenAlpha.alpha = 1;
                lTweenAlpha.enabled = false;
                icon.gameObject.SetActive(true);
                spin.SetActive(false);
            }
        }
        else
        {
            var lTweenAlpha = icon.gameObject.GetComponent<TweenAlpha>();
            if (lTweenAlpha != null)
            {
                lTweenAlpha.enabled = true;
            }
            icon.gameObject.SetActive(true);
            var lTweenAlpha2 = spin.GetComponent<TweenAlpha>();
            if (lTweenAlpha2 != null)
            {
                lTweenAlpha2.enabled = true;
                EventDelegate.Add(lTweenAlpha2.onFinished, delegate() {
                }, true);
            }
        }
    }
}
