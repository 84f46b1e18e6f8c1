/*
 * Popup that fills a table with buttons for an avatar pack's avatars and switches the buy area
 * between buy, owned and bonus states from the shop's product data. Init must run first, since the
 * state logic reads the pack's sku. The state is refreshed whenever the shop sends its update
 * notification while the popup is enabled.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AvatarPackDescriptionPopup : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelDescription;

    public GameObject list;

    public GameObject avatarButtonSmallPrefab;
    public GameObject avatarButtonMiddlePrefab;
    public GameObject avatarButtonLargePrefab;

    public BuyButton buttonBuy;
    public UILabel labelOwned;
    public UILabel labelBonus;

    public float offset = 20f;

    AvatarPack avatarPack;

    public void OnEnable()
    {
        EventManager.AddDelegateToEvent((uint)NotificationsEnum.ShopUpdated, ShopUpdate);
    }

    /// <summary>
    /// Unsubscribing here matches the subscription in OnEnable, so a hidden popup gets no shop
    /// updates.
    /// </summary>
    public void OnDisable()
    {
        EventManager.RemoveDelegateFromEvent((uint)NotificationsEnum.ShopUpdated, ShopUpdate);
    }

    public void ShopUpdate()
    {
        UpdateBuyButton();
    }

    public void UpdateBuyButton()
    {
        labelBonus.gameObject.SetActive(false);
        Product info = ShopController.Instance.GetProduct(avatarPack.sku);
        // Owned state: the pack is in the inventory or the product is consumable. This check wins
        // over any price.
        if (ShopController.Instance.IsProductInInventory(avatarPack.sku) || info.consumable == 1)
        {
            buttonBuy.gameObject.SetActive(false);
            labelOwned.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(false);
            return;
        }
        // Priced state: any premium or coin cost, or exactly one granted unit, shows the buy
        // button with its price.
        if (info.premiumCost != 0 || info.coinCost != 0 || info.numUnitsGranted == 1)
        {
            buttonBuy.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(true);
            buttonBuy.UpdateData(info, avatarPack);
            labelOwned.gameObject.SetActive(false);
            return;
        }
        // Bonus state: free and granting nothing. A product matching none of the three cases, such
        // as zero cost with two units, leaves the button and owned label as they were.
        if (info.premiumCost == 0 && info.coinCost == 0 && info.numUnitsGranted == 0)
        {
            buttonBuy.gameObject.SetActive(false);
            labelOwned.gameObject.SetActive(false);
            labelBonus.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(false);
        }
    }

    public void Init(AvatarPack item)
    {
        avatarPack = item;

        labelName.text = Localization.Localize(item.name);
        labelDescription.text = Localization.Localize(item.description);

        GameObject go;
        int avatarsCount = item.avatars.Count;
        // Button size depends on the total count: five or more use the small prefab, two to four
        // the middle one, and one the large one.
        foreach (Avatar avatar in item.avatars)
        {
            list.GetComponent<UITablePositioned>().columns = 0;
            if (avatarsCount >= 5)
            {
                go = (GameObject)GameObject.Instantiate(avatarButtonSmallPrefab);
                go.transform.parent = list.transform;
                go.GetComponent<AvatarButton>().Init(avatar, true);
                go.transform.localPosition = Vector3.zero;
                // Seven avatars give ceil(3.5) = 4 columns, so 4 and 3 buttons. Counts below five
                // keep columns at 0.
                list.GetComponent<UITablePositioned>().columns = (int)Mathf.Ceil(avatarsCount / 2f);
            }
            else if (avatarsCount >= 2)
            {
                go = (GameObject)GameObject.Instantiate(avatarButtonMiddlePrefab);
                go.transform.parent = list.transform;
                go.GetComponent<AvatarButton>().Init(avatar, true);
                go.transform.localPosition = Vector3.zero;
            }
            else if (avatarsCount >= 1)
            {
                go = (GameObject)GameObject.Instantiate(avatarButtonLargePrefab);
                go.transform.parent = list.transform;
                go.GetComponent<AvatarButton>().Init(avatar, true);
                go.transform.localPosition = Vector3.zero;
            }
        }
        list.GetComponent<UITablePositioned>().repositionNow = true;
        UpdateBuyButton();
    }
}
