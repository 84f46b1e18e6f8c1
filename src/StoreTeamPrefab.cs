/*
 * Fills one store row for a team config. SetConfig stores the team, sets the localized name and
 * description and an icon texture loaded from the team's icon path, then calls SetStatus, which
 * reads the shop product for the team's sku. A product with quantity 0 gets a price, one with own
 * limit 0 hides the row, any other shows as owned, and a missing product also hides the row.
 */
using UnityEngine;

public class StoreTeamPrefab : MonoBehaviour {
	
	public TeamConfig team;
    public UILabel labelName;
    public UILabel labelDescription;
    
	public GameObject buttonBuy;
	public GameObject buttonInfo;
	
    public PricingLabel labelPrice;
    
    public GameObject lableOwned;
    
    public UITexture icon;

	
	private Product det;
	
    public void SetStatus()
    {
		if (team!=null)
		{
			det = ShopController.Instance.GetProduct(team.sku);
			if (det!=null)
			{
                // Unlike feature rows, a quantity of 0 shows the price even at zero cost and
                // without an inventory check here; setPrice does the inventory check itself.
                if (det.quantity == 0)
				{
					setPrice();
				}
				else if (det.quantity_own_limit == 0)
				{
					gameObject.SetActive(false);
				}
				else
				{
					labelPrice.DrawTags();
                    buttonBuy.SetActive(false);
                    buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
                    // The owned label is only given its key and localized here; this code does not
                    // switch it on.
                    lableOwned.GetComponent<UILocalize>().key = "h4ad9f676";
                    lableOwned.GetComponent<UILocalize>().Localize();
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
    }
	
    void SetProperties()
    {

		
		labelName.gameObject.GetComponent<UILocalize>().key = team.name;
	    labelName.gameObject.GetComponent<UILocalize>().Localize();
		
		labelDescription.gameObject.GetComponent<UILocalize>().key = team.description;
	    labelDescription.gameObject.GetComponent<UILocalize>().Localize();
		
		// team.icon is a resource path that is loaded as a texture.
		icon.mainTexture = (Texture2D)ResourcesHelper.Load(team.icon, typeof(Texture2D));
    }

    public void SetConfig(TeamConfig a)
    {
        team = a;
        SetProperties();
        SetStatus();
    }
	
    public void SM_ButtonBuyClicked()
    {
		KontagentEventTracker.Instance.Track("Store_purchase_click", new object[]{"object_type", team.sku});
		Messenger.Broadcast<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, team);
    }


   


    public void SM_ButtonInfoClicked()
    {
		KontagentEventTracker.Instance.Track("Store_purchase_click", new object[]{"object_type", team.sku});
		Messenger.Broadcast<BaseProductConfig>(NotificationNames.STORE_BUY_COFFER, team);
    }

    public void setPrice()
    {
        labelPrice.SetLabel(det);
        // Buy or info is shown only while the row's parent is active in the hierarchy.
        if (ShopController.Instance.IsProductInInventory(team.sku))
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
