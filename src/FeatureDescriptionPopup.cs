/*
 * Describes one purchasable feature and shows a buy button, an owned label or a bonus label.
 * InitWithConfig stores the product config and sets the name. It then calls UpdateView, which
 * reads _config, so InitWithConfig has to run first. While the popup is enabled, UpdateView also
 * runs after each completed purchase.
 */
using UnityEngine;

public class FeatureDescriptionPopup : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDescription;
	public BuyButton buttonBuy;
	public UILabel labelOwned;
	public UILabel labelBonus;

	BaseProductConfig _config;

	public void OnEnable()
	{
		ClientCommandQueue.AddEvent(ClientProcessingEvents.PurchaseComplete, UpdateBuyButtons);
	}

	public void OnDisable()
	{
		ClientCommandQueue.RemoveEvent(ClientProcessingEvents.PurchaseComplete, UpdateBuyButtons);
	}

	// Used to subscribe default event processing
	public void UpdateBuyButtons()
	{
		UpdateView();
	}

	public void UpdateView()
	{
		labelBonus.gameObject.SetActive(false);
		Product prod = ShopController.Instance.GetProduct(_config.sku);
		// Owned items and consumables are both shown as owned, with no price.
		if (ShopController.Instance.IsProductInInventory(_config.sku) || prod.consumable == 1)
		{
			buttonBuy.gameObject.SetActive(false);
			labelOwned.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(false);
			return;
		}

		// Priced products get a buy button. So does any product granting exactly one unit:
		// coinCost 0, premiumCost 0 and numUnitsGranted 1 still shows it.
		if (0 != prod.coinCost || 0 != prod.premiumCost || 1 == prod.numUnitsGranted)
		{
			buttonBuy.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(true);
			buttonBuy.UpdateData(prod, _config);
			labelOwned.gameObject.SetActive(false);
		}
		else if (0 == prod.coinCost && 0 == prod.premiumCost && 0 == prod.numUnitsGranted)
		{
			buttonBuy.gameObject.SetActive(false);
			labelOwned.gameObject.SetActive(false);
			labelBonus.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(false);
		}
	}

	public void InitWithConfig(BaseProductConfig config)
	{
		_config = config;
		if (config is TeamColorsConfig)
		{
		}
		else if (config is SpyglassConfig)
		{
		}
		else
		{
			DebugUtils.LogWarning("Not know product");
		}

		labelName.text = Localization.Localize(config.name);
		GameObject obj = new GameObject();

		UpdateView();
	}
}
