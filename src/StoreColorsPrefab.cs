/*
 * Drives one team color pack tile in the store. Setup stores the config and saves a default host
 * and guest color choice if none is saved yet. It then assigns colors to the main and per-team
 * buttons and calls UpdatePanel, which looks up the product by sku. A product with quantity 0 is
 * shown for sale and its buy button gets the product and config. An owned product shows the owned
 * label, unless it has no own limit, in which case the tile is hidden. The tile is also hidden
 * when no product exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreColorsPrefab : MonoBehaviour
{
    public TeamColorsConfig config;
    public PricingLabel labelPrice;
    public GameObject buttonBuy;
    public TeamColorButton mainHostColorSprite;
    public TeamColorButton mainGuestColorSprite;
    public List<TeamColorButton> hostColorSprites = new List<TeamColorButton>();
    public List<TeamColorButton> guestColorSprites = new List<TeamColorButton>();
    private Product product;

    public void UpdatePanel()
    {
        if (config != null)
        {
            product = ShopController.Instance.GetProduct(config.sku);
            if (product != null)
            {
                if (product.quantity == 0)
                {
                    Normal();
                    BuyButton lBuyButton = buttonBuy.GetComponent<BuyButton>();
                    lBuyButton.UpdateData(product, config);
                    return;
                }
                else if (product.quantity_own_limit == 0)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    labelPrice.Owned();
                    buttonBuy.SetActive(false);
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void Setup(TeamColorsConfig aConfig)
    {
        config = aConfig;

        // A stored 0 counts as unset, so each team's main color uid is written only when nothing
        // else has been saved.
        if (PlayerPrefsExt.GetInt("UNSELECTED_COLOR_HOST") == 0)
            PlayerPrefsExt.SetInt("UNSELECTED_COLOR_HOST", config.GetMainTeamColorData(Team.TEAM_1).uid);

        if (PlayerPrefsExt.GetInt("UNSELECTED_COLOR_GUEST") == 0)
            PlayerPrefsExt.SetInt("UNSELECTED_COLOR_GUEST", config.GetMainTeamColorData(Team.TEAM_2).uid);

        SetupIcons();
        UpdatePanel();
    }

    private void SetupIcons()
    {
        mainHostColorSprite.TeamColor = config.GetMainTeamColorData(Team.TEAM_1);
        mainGuestColorSprite.TeamColor = config.GetMainTeamColorData(Team.TEAM_2);

        var lHostColors = config.GetTeamColorsList(Team.TEAM_1);
        var lGuestColors = config.GetTeamColorsList(Team.TEAM_2);

        int lIndex = 0;

        // Buttons are filled in order from the team's color list, so the list needs at least as
        // many entries as there are buttons or the indexing throws.
        foreach (TeamColorButton lTeamColorButton in hostColorSprites)
        {
            lTeamColorButton.TeamColor = lHostColors[lIndex];
            lIndex++;
        }

        lIndex = 0;
        foreach (TeamColorButton lTeamColorButton in guestColorSprites)
        {
            lTeamColorButton.TeamColor = lGuestColors[lIndex];
            lIndex++;
        }
    }

    public void Normal()
    {
        labelPrice.SetLabel(product);

        // Consumable packs unlock every color button and hide the buy button. Other packs show the
        // buy button's parent only when this tile's parent is active, mark the price as owned in
        // that case, and lock every color button.
        if (ShopController.Instance.IsConsumable(config.sku))
        {
            int i = 0;
            foreach (TeamColorButton lTeamColorButton in hostColorSprites)
            {
                lTeamColorButton.Unlock();
                i++;
            }

            i = 0;
            foreach (TeamColorButton lTeamColorButton in guestColorSprites)
            {
                lTeamColorButton.Unlock();
                i++;
            }

            buttonBuy.transform.gameObject.SetActive(false);
        }
        else
        {
            // This toggles the buy button's parent object, not the button itself.
            buttonBuy.transform.parent.gameObject.SetActive(this.transform.parent.gameObject.activeInHierarchy);

            if (this.transform.parent.gameObject.activeInHierarchy == true)
            {
                labelPrice.Owned();
            }

            int i = 0;
            foreach (TeamColorButton lTeamColorButton in hostColorSprites)
            {
                lTeamColorButton.Lock();
                i++;
            }

            i = 0;
            foreach (TeamColorButton lTeamColorButton in guestColorSprites)
            {
                lTeamColorButton.Lock();
                i++;
            }
        }
    }
}
