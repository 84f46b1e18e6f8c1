/*
 * Shows, for a spyglass all-games offer and an optional single-game offer, either a buy button
 * with its price or an owned label. SetProducts stores the configs and calls Refresh, which asks
 * ShopController for each product. A product in the inventory, or with consumable equal to 1, gets
 * the owned label; otherwise its button is shown and filled through UpdateData. While the popup is
 * enabled, every ShopUpdated event runs Refresh again.
 */
using UnityEngine;

public class SpyglassDescriptionPopup : MonoBehaviour
{
	public UILabel labelName;

	public UILabel labelOwnedAllGames;

	public UILabel labelOwnedOneGameOnly;

	private BaseProductConfig productConfigAllOffer;

	private BaseProductConfig productConfigSpecificGame;

	public BuyButton buttonBuyAllGames;

	public BuyButton buttonBuyOneGameOnly;

	public void OnEnable()
	{
		EventBus.Register(EventId.ShopUpdated, OnProductsChanged);
	}

	public void OnDisable()
	{
		EventBus.Unregister(EventId.ShopUpdated, OnProductsChanged);
	}

	public void OnProductsChanged()
	{
		Refresh();
	}

	public void SetProducts(BaseProductConfig spyglassAllOffer, BaseProductConfig spyglassSpecificGame)
	{
		productConfigAllOffer = spyglassAllOffer;
		productConfigSpecificGame = spyglassSpecificGame;
		Refresh();
	}

	/// <summary>
	/// Leaves productConfigSpecificGame unchanged, so a single-game offer set by an earlier call is
	/// still refreshed.
	/// </summary>
	public void SetProducts(BaseProductConfig spyglassAllOffer)
	{
		productConfigAllOffer = spyglassAllOffer;
		Refresh();
	}

	public void Refresh()
	{
		// productConfigAllOffer must be set before the first Refresh, and that includes a Refresh
		// started by a ShopUpdated event.
		Product product = ShopController.Instance.GetProduct(productConfigAllOffer.sku);
		if (ShopController.Instance.IsProductInInventory(productConfigAllOffer.sku) || product.consumable == 1)
		{
			buttonBuyAllGames.gameObject.SetActive(false);
			labelOwnedAllGames.gameObject.SetActive(true);
			buttonBuyAllGames.labelPrice.gameObject.SetActive(false);
		}
		else
		{
			buttonBuyAllGames.gameObject.SetActive(true);
			buttonBuyAllGames.labelPrice.gameObject.SetActive(true);
			buttonBuyAllGames.UpdateData(product, productConfigAllOffer);
			labelOwnedAllGames.gameObject.SetActive(false);
		}
		// With no single-game config, the one-game button and label keep whatever state they
		// already had.
		if (productConfigSpecificGame != null)
		{
			product = ShopController.Instance.GetProduct(productConfigSpecificGame.sku);
			if (ShopController.Instance.IsProductInInventory(productConfigAllOffer.sku) || product.consumable == 1)
			{
				buttonBuyOneGameOnly.gameObject.SetActive(false);
				labelOwnedOneGameOnly.gameObject.SetActive(true);
				buttonBuyOneGameOnly.labelPrice.gameObject.SetActive(false);
			}
			else
			{
				buttonBuyOneGameOnly.gameObject.SetActive(true);
				buttonBuyOneGameOnly.labelPrice.gameObject.SetActive(true);
				buttonBuyOneGameOnly.UpdateData(product, productConfigSpecificGame);
				labelOwnedOneGameOnly.gameObject.SetActive(false);
			}
		}
	}
}
