/*
 * Shows a team colors pack's localized name and either a buy button or an owned label.
 * SetTeamColors stores the config and fills the view. While the object is enabled, each
 * ShopUpdated event refreshes the buttons again, and the listener is removed on disable.
 */
using UnityEngine;

public class ColorsPackDescriptionPopup : MonoBehaviour 
{
    public UILabel labelName;
    public UILabel labelDescription;
    public BuyButton buttonBuy;
    public UILabel labelOwned;
    public UILabel labelBonus;

    private TeamColorsConfig colorsConfig;

    #region MonoBehavior implementation

    public void OnEnable()
    {
        EventBus.AddListener(EventId.ShopUpdated, HandleShopUpdate);
    }

    public void OnDisable()
    {
        EventBus.RemoveListener(EventId.ShopUpdated, HandleShopUpdate);
    }

    #endregion

    #region Event listeners

    public void HandleShopUpdate()
    {
        RefreshButtons();
    }

    #endregion

    #region Instance methods

    /// <summary>
    /// Reads colorsConfig, so SetTeamColors must have run first. A product already in inventory, or
    /// one whose consumable flag is 1, shows the owned label in place of the buy button.
    /// </summary>
    public void RefreshButtons()
    {
        labelBonus.gameObject.SetActive(false);
        
        Product productById = ShopController.Instance.GetProduct(colorsConfig.sku);

        if (ShopController.Instance.IsProductInInventory(colorsConfig.sku) || productById.consumable == 1)
        {
            buttonBuy.gameObject.SetActive(false);
            labelOwned.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(false);
        }
        else
        {
            buttonBuy.gameObject.SetActive(true);
            buttonBuy.UpdateData(productById, colorsConfig);
            labelOwned.gameObject.SetActive(false);
        }
    }

    public void SetTeamColors(TeamColorsConfig colorsConfig)
    {
        this.colorsConfig = colorsConfig;

        labelName.text = Localization.Localize(colorsConfig.name);

        RefreshButtons();
    }

    #endregion
}
