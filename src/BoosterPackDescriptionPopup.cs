/*
 * Shows one booster pack's name, type, description and bundle icon, and keeps its buy button in
 * step with the store product for that pack's SKU. ShowPack stores the pack, starts the icon load,
 * fills the labels and refreshes the button. While the popup is enabled, the restore-purchases
 * event refreshes the button again for the stored pack.
 */
using UnityEngine;

public class BoosterPackDescriptionPopup : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelType;
	public UILabel labelDescription;
	public UITexture icon;
	public GameObject spin;
	/// <summary>
	/// Set by ShowPack and read by RefreshBuyButton, so ShowPack must run before any price refresh.
	/// </summary>
	private BoosterPackConfig currentBooster;
	public BuyButton buttonBuy;
	
	
	public void OnEnable()
	{
		EventBus.RegisterEvent(NotificationEvents.RESTORE_NOT_CONSUMABLE_PURCHASED, RefreshPrice);
	}
	
	public void OnDisable()
	{
		EventBus.UnregisterEvent(NotificationEvents.RESTORE_NOT_CONSUMABLE_PURCHASED, RefreshPrice);
	}
	
	public void RefreshPrice()
	{
		RefreshBuyButton();
	}
	
	public void ShowPack(BoosterPackConfig boosterPackConfig)
	{
		currentBooster = boosterPackConfig;
		
		// When the callback's flag is true, the icon appears without fading and the spinner hides
		// at once; otherwise the icon fades in and the spinner hides when its own one-shot fade
		// finishes.
		BundleManager.Instance.LoadAssetFromBundle(boosterPackConfig.bundleUID, boosterPackConfig.bundleURL, typeof(Texture2D), (t, f) =>
		                                                                  {
			if(t is Texture2D)
			{
				icon.mainTexture = (Texture2D) t;
			}
			
			if(f)
			{
				icon.gameObject.GetComponent<TweenAlpha>().enabled = false;
				icon.gameObject.SetActive(true);
				spin.SetActive(false);
				
			}
			else
			{
				icon.gameObject.GetComponent<TweenAlpha>().enabled = true;
				icon.gameObject.SetActive(true);
				var tween = spin.GetComponent<TweenAlpha>();
				if(tween != null)
				{
					tween.enabled = true;
					EventDelegate.Add(tween.onFinished, () =>
					{
						spin.SetActive(false);
					}, true);
				}
				
			}
		});
		
		labelDescription.text = boosterPackConfig.description;
		labelType.text = boosterPackConfig.booserTypeName;
		labelName.text = boosterPackConfig.name;
		
		RefreshBuyButton();
	}
	public void RefreshBuyButton()
	{
		Product storeProduct = ShopController.Instance.GetProduct(currentBooster.sku);
		
		buttonBuy.UpdateData(storeProduct, currentBooster);
	}
}
