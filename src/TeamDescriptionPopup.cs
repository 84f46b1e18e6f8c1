/*
 * Builds a shop popup that describes one team: its name, picture, description and team bonus,
 * followed by one instantiated row per unit, stacked downward. Initialize_Unity stores the config
 * and lays out the widgets. The one-argument Initialize, and the two-argument one with fromShop
 * true, also refresh the buy area. While the popup is enabled, each product-state change message
 * refreshes the buy button and the owned label again. UpdateBuyState reads the stored config, so
 * an Initialize call must come first.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

public class TeamDescriptionPopup : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelDescription;
    public UILabel labelTeamBonus;
    public UITexture icon;
    public GameObject list;
    public GameObject unitInfoPrefab;
    private GameObject unitDescription;

    public BuyButton buttonBuy;
    public UILabel labelOwned;

    public Team team;
    private TeamConfig teamconfig;

    /// <summary>
    /// Vertical gap, in local units, left below each measured block before the next one is placed.
    /// </summary>
    public float offset = 20;
    
    public void OnEnable()
    {
        Messenger.Subscribe(AppEvent.CHANGE_PRODUCT_STATE, OnNotifyCallback);
    }
    
    public void OnDisable()
    {
        Messenger.Unsubscribe(AppEvent.CHANGE_PRODUCT_STATE, OnNotifyCallback);
    }
    
    public void OnNotifyCallback()
    {
        UpdateBuyState();
    }
    public void UpdateBuyState()
    {
        // A config with consumable 0 is swapped for the team getTeamByBundleId finds for its id.
        // That is the first team whose bundle_id equals the id, or the same config when none
        // matches. The price and ownership shown then come from that team's sku.
        TeamConfig config = teamconfig;
        if (config.consumable == 0)
        {
            config = TeamsConfig.Instance.getTeamByBundleId(config.id);
        }
        Product product = ShopController.Instance.GetProduct(config.sku);
        // The team counts as owned when its sku is in the inventory or its product is consumable.
        // In that case the buy button and its price are hidden and the owned label is shown
        // instead.
        if (ShopController.Instance.IsProductInInventory(config.sku) || product.consumable == 1)
        {
            if (buttonBuy != null)
            {
                buttonBuy.gameObject.SetActive(false);
                buttonBuy.labelPrice.gameObject.SetActive(false);
            }
            if (labelOwned != null)
                labelOwned.gameObject.SetActive(true);
        }
        else
        {
            
            if (buttonBuy != null)
            {
                buttonBuy.gameObject.SetActive(true);
                buttonBuy.labelPrice.gameObject.SetActive(true);
                buttonBuy.UpdateData(product, config);
            }
            if (labelOwned != null)
                labelOwned.gameObject.SetActive(false);
        }
    }

    public TeamConfig GetCurrentTeam()
    {
        return teamconfig;
    }

    /// <summary>
    /// With fromShop false, UpdateBuyState is skipped, so the buy button and the owned label keep
    /// whatever state the prefab gave them.
    /// </summary>
    public void Initialize(TeamConfig teamconfig, bool fromShop)
    {
        if (fromShop)
        {
            Initialize(teamconfig);
        }
        else
        {
            Initialize_Unity(teamconfig);
        }
    }
    
    public void Initialize(TeamConfig teamconfig)
    {
        Initialize_Unity(teamconfig);
        UpdateBuyState();
    }
    
    public void Initialize_Unity(TeamConfig teamconfig)
    {
        this.teamconfig = teamconfig;

        this.labelName.text = Localization.Localize(teamconfig.name);
        this.icon.mainTexture = ResourcesHelper.Load(teamconfig.storePicture, typeof(Texture2D)) as Texture2D;
        this.labelDescription.text = Localization.Localize(teamconfig.description);
        
        // The layout starts at the description's y and moves down by each block's measured height
        // plus offset. For example, a description at y 100 that is 60 tall, with offset 20, puts
        // the bonus block at y 20.
        float nextposy = this.labelDescription.transform.localPosition.y;
        nextposy -= NGUIMath.CalculateAbsoluteWidgetBounds(labelDescription.transform).size.y + offset;
        
        this.labelTeamBonus.text = Localization.Localize(teamconfig.teamBonus);
        // The bonus is positioned through its parent at a fixed x, and that parent's bounds are
        // what get measured.
        this.labelTeamBonus.transform.parent.transform.localPosition = new Vector3(-315f, nextposy, 0);
        nextposy -= NGUIMath.CalculateAbsoluteWidgetBounds(labelTeamBonus.transform.parent.transform).size.y + offset;

        foreach (var unitInfo in teamconfig.units)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(unitInfoPrefab);
            obj.transform.parent = list.transform;
            obj.transform.localPosition = new Vector3(-260, nextposy, 0);

            UnitStoreDescription unitInfoLabels = obj.GetComponent<UnitStoreDescription>();
            unitInfoLabels.labelName.text = Localization.Localize(unitInfo.name);
            unitInfoLabels.labelType.text = Localization.Localize(unitInfo.type);
            unitInfoLabels.labelDescription.text = Localization.Localize(unitInfo.description);

            // The card string is split on ':'. The part before the colon names the atlas, and the
            // part after it names the sprite.
            unitInfoLabels.icon.atlas = AtlasKeeper.Instance.GetAtlas(unitInfo.card.Split(':')[0]);
            unitInfoLabels.icon.spriteName = unitInfo.card.Split(':')[1];
            // These are integer arguments, so the exclusive-max overload applies and the tilt is a
            // whole number of degrees from -5 to 4.
            unitInfoLabels.icon.transform.Rotate(new Vector3(0,0,Random.Range(-5,5)));

            // The tint comes from the public team field, not from the team config that was passed
            // in.
            unitInfoLabels.icon.material.SetColor("_NewTeamColor", TeamHelper.GetTeamColor(team));

            nextposy -= NGUIMath.CalculateAbsoluteWidgetBounds(obj.transform).size.y + offset;
        }
    }

    public TeamConfig GetTeamConfig()
    {
        return teamconfig;
    }
}
