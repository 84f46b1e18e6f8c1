using UnityEngine;

/// <summary>
/// Buy button of a shop item. It holds what the purchase request sends (sku, price, quantity, the
/// store to pay through) and, when clicked, asks ShopController to buy.
/// </summary>
public class BuyButton : MonoBehaviour
{
	public enum Methods
	{
		AppStore,
		Facebook,
		Google,
		Kongregate,
		Steam
	}

	public PricingLabel labelPrice;
	public string SKU;
	/// <summary>True when the product is paid for with real money through a store.</summary>
	public bool VIP;
	public int Price;
	public int Qty = 1;
	public Methods Mode = Methods.Steam;

	/// <summary>
	/// Takes the product's sku and price; a product with no game-currency price but a store price
	/// is bought through the store.
	/// </summary>
	public void UpdateData(Product product, BaseProductConfig config)
	{
		if (product == null)
		{
			return;
		}
		SKU = product.sku;
		Price = product.coinCost != 0 ? product.coinCost : (int)product.premiumCost;
		VIP = Price == 0 && product.priceCash != 0;
		if (labelPrice != null)
		{
			labelPrice.SetLabel(product, Qty);
		}
	}

	void OnClick()
	{
		if (!string.IsNullOrEmpty(SKU))
		{
			Messenger.Broadcast<BuyButton>(EventId.ShowPurchasePopup, this);
		}
	}
}
