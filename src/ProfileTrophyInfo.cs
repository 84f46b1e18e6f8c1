/*
 * Popup that shows one trophy's details: icon, title and description, a progress bar while the
 * trophy is in progress, and a row for each reward it grants. SetData must run first, since every
 * Update method reads details. OnEnable then redraws the progress whenever the popup is shown
 * again.
 */
using UnityEngine;
using System;

public class ProfileTrophyInfo : Popup {
    public UILabel title;
    public UILabel description;
    public UITablePositioned grid;
    public UISprite progress;
    public UILabel progressLabel;
    public GameObject rewardCurrency;
    public GameObject rewardCard;
    public GameObject rewardAvatar;
    public UITexture iconTexture;
    
    public Shader normalShader;
    
    public Shader grayScaleShader;
    private TrophyDetails details;

    string secretTitle = "QuestSecret_Title";
    string secretDescription = "QuestSecret_Info";
    
    void OnEnable(){
        if (details != null) {
            UpdateProgress();
        }
    }

    void OnDisable(){

    }

    public void SetData(TrophyDetails details)
    {
        this.details = details;
        UpdateTrophyIcon();
        UpdateProgress();
        UpdateConotent();
        UpdateReward();
    }

    public void UpdateProgress()
    {
        // The bar shows only for state 0 with some progress.
        if (details.state == 0 && details.percent > 0)
        {
            progress.parent.gameObject.SetActive(true);
            // Decimal avoids float rounding in the percentage; the server sends the progress as a
            // whole percent.
            decimal step = (decimal)details.percent / 100m;
            // The value is capped at 0.99, so an unfinished trophy never shows a full bar.
            if (step >= 1)
            {
                step = 0.99m;
            }
            progress.fillAmount = (float)step;
            // A step of 0.99 or more is floored, and anything lower is rounded up. Percent 100
            // becomes 0.99 and "99%"; percent 45 stays 0.45 and "45%".
            if (step >= 0.99m) {
                progressLabel.text = Math.Floor(step * 100).ToString() + "%";
            } else {
                progressLabel.text = Math.Ceiling(step * 100).ToString() + "%";
            }
        } else
        {
            progress.parent.gameObject.SetActive(false);
        }
    }

    public void UpdateTrophyIcon()
    {
        // The old texture is released before the new one loads. The states map to icons and
        // shaders as in ProfileTrophy.UpdateState.
        ResourcesHelper.TryUnloadTexture(iconTexture);
        switch (details.state)
        {
        case 0:
            ResourcesHelper.UpdateTexture(iconTexture, details.icon);
            iconTexture.shader =  grayScaleShader;
            break;
        case 1:
            ResourcesHelper.UpdateTexture(iconTexture, details.icon);
            iconTexture.shader =  normalShader;
            break;
        case 2:
            ResourcesHelper.UpdateTexture(iconTexture, UserController.trophy_secret_locked);
            iconTexture.shader =  grayScaleShader;
            break;
        }

    }

    public void UpdateReward()
    {
        // If no rewards are parsed, no rows are added.
        if (details.rewardsFromString() == null)
        {
            return;
        }
        GameObject go = null;
        Reward[] rewardsAray = details.rewardsFromString();
        // i counts every reward, skipped ones too, so row names follow list position. If the first
        // reward's product is null, the next row is named reward2.
        int i = 0;
        foreach (Reward reward in rewardsAray)
        {
            i++;
            if (reward.product == null)
            {
                continue;
            }
            // Coins and crystals share the currency prefab with different sprites. Any other
            // product is looked up by sku, first as an extra card and then as an avatar; a sku
            // matching neither adds no row.
            if (reward.product.productID == ShopController.ProductIDs.BalanceOneCoin)
            {
                go = (GameObject)Instantiate(rewardCurrency);
                go.transform.Find("texture").GetComponent<UISprite>().spriteName = "itemIconCoin";
                go.GetComponentInChildren<UILabel>().text = reward.count.ToString();
                go.transform.parent = grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.name = "reward" + i.ToString();
            }else
            if (reward.product.productID == ShopController.ProductIDs.BalanceOneCrystal)
            {
                go = (GameObject)Instantiate(rewardCurrency);
                go.transform.Find("texture").GetComponent<UISprite>().spriteName = "itemIconGem";
                go.GetComponentInChildren<UILabel>().text =  reward.count.ToString();
                go.transform.parent = grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.name = "reward" + i.ToString();
            } else {
                string id = reward.product.sku;
                ExtraCardConfig card = ExtraCardsConfig.Instance.GetConfigBySKU(id);
                if (card != null)
                {
                    go = (GameObject)Instantiate(rewardCard);
                    // The icon name is split on ':' and its second part becomes the sprite name,
                    // so "x:y" gives "y".
                    go.transform.Find("texture").GetComponent<UISprite>().spriteName = card.iconName.Split(':')[1];
                    string text = string.Empty;
                    // A count above 1 adds a suffix, so 3 gives " x 3"; a count of 1 shows the
                    // name alone.
                    if (reward.count > 1)
                    {
                        text = " x " + reward.count.ToString();
                    }
                    go.GetComponentInChildren<UILabel>().text = Localization.Localize(card.Name) + text;
                    go.transform.parent = grid.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "reward" + i.ToString();
                } else {
                    AvatarPack avatar = AvatarsConfig.Instance.GetById(id);
                    if (avatar != null)
                    {
                        go = (GameObject)Instantiate(rewardAvatar);
                        go.transform.Find("texture").GetComponent<UISprite>().spriteName =  avatar.icon.Split(':')[1];
                        string text = string.Empty;
                        if (reward.count > 1)
                        {
                            text = " x " + reward.count.ToString();
                        }
                        go.GetComponentInChildren<UILabel>().text = Localization.Localize(avatar.name) + text;
                        go.transform.parent = grid.transform;
                        go.transform.localPosition = Vector3.zero;
                        go.name = "reward" + i.ToString();
                    }
                }
            }
        }
        // The table lays out all the new rows once, after the loop.
        grid.Reposition();
    }

    public void UpdateConotent()
    {
        // A secret trophy (state 2) shows the generic title and description keys instead of its
        // own.
        if (details.state == 2)
        {
            title.text = Localization.Localize(secretTitle);
            description.text = Localization.Localize(secretDescription);
        } else {
            title.text = Localization.Localize(details.title);
            description.text = Localization.Localize(details.description);
        }
    }
}
