/*
 * Shows the shop's sliding description panel for whatever item is selected in the shop. A
 * SELECT_ITEM_IN_SHOP message brings a BaseProductConfig, and the base overload dispatches on its
 * runtime type to a typed overload. Each typed overload sets the popup width, destroys the
 * previous description, instantiates the matching prefab from resources, fills it and places it
 * under this form at a per-type x offset. The popup is then opened. A buy-button click message
 * hides it again.
 */
using UnityEngine;

public class TeamInfoForm : MonoBehaviour
{
    /// <summary>
    /// Holds the single live description object. Each new selection destroys it before creating a
    /// replacement.
    /// </summary>
    private GameObject description;
    public SlidingPopup slidingPopup;

    void OnEnable()
    {
        Messenger<BaseProductConfig>.Subscribe(AppEvent.SELECT_ITEM_IN_SHOP, OpenDescription);
        Messenger.Subscribe(ModalWindow.ClickBuyButton, CloseDescriprion);
    }

    void OnDisable()
    {
        Messenger<BaseProductConfig>.Unsubscribe(AppEvent.SELECT_ITEM_IN_SHOP, OpenDescription);
        Messenger.Unsubscribe(ModalWindow.ClickBuyButton, CloseDescriprion);
    }

    private void CloseDescriprion()
    {
        slidingPopup.GetComponent<SlidingPopup>().SM_HidePopup();
    }

    private void OpenDescription(TeamConfig teamconfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 850f;
        }
        if (description != null)
        {
            Destroy(description);
        }
        description = (GameObject)Instantiate(ResourcesHelper.Load("TeamDescription", typeof(GameObject)) as GameObject);
        // The one-argument Initialize also runs UpdateBuyState, so the buy area reflects ownership
        // at once.
        description.GetComponent<TeamDescriptionPopup>().Initialize(teamconfig);
        // Parenting happens before the position is set, so (350, 0, 0) is measured relative to
        // this form.
        description.transform.parent = transform;
        description.transform.localPosition = new Vector3(350, 0, 0);
    }

    private void OpenDescription(AvatarPack avatarconfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800f;
        }
        if (description != null)
        {
            Destroy(description);
        }
        description = (GameObject)Instantiate(ResourcesHelper.Load("AvatarPackDescription", typeof(GameObject)) as GameObject);
        description.GetComponent<AvatarPackDescriptionPopup>().Init(avatarconfig);
        description.transform.parent = transform;
        description.transform.localPosition = new Vector3(300, 0, 0);
    }

    private void OpenDescription(BoosterPackConfig boosterpackconfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 820f;
        }
        if (description != null)
        {
            Destroy(description);
        }
        description = (GameObject)Instantiate(ResourcesHelper.Load("BoosterPackDescription", typeof(GameObject)) as GameObject);
        // Each item type loads its own prefab and uses its own fill method and x offset. Only the
        // width and the offset differ between these overloads.
        description.GetComponent<BoosterPackDescriptionPopup>().ShowPack(boosterpackconfig);
        description.transform.parent = transform;
        description.transform.localPosition = new Vector3(150, 0, 0);
    }
    
    private void OpenDescription(TeamColorsConfig colorspackconfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800f;
        }
        if (description != null)
        {
            Destroy(description);
        }
        description = (GameObject)Instantiate(ResourcesHelper.Load("ColorsPackDescription", typeof(GameObject)) as GameObject);
        description.GetComponent<ColorsPackDescriptionPopup>().SetTeamColors(colorspackconfig);
        description.transform.parent = transform;
        description.transform.localPosition = new Vector3(270, 0, 0);
    }
    
    private void OpenDescription(SpyglassConfig spyglassconfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800f;
        }
        if (description != null)
        {
            Destroy(description);
        }
        description = (GameObject)Instantiate(ResourcesHelper.Load("SpyglassPackDescription", typeof(GameObject)) as GameObject);
        description.GetComponent<SpyglassDescriptionPopup>().SetProducts(spyglassconfig);
        description.transform.parent = transform;
        description.transform.localPosition = new Vector3(270, 0, 0);
    }
    
    /// <summary>
    /// The is-checks run in order and the first match wins. A config type derived from one listed
    /// earlier is therefore handled by the earlier branch.
    /// </summary>
    private void OpenDescription(BaseProductConfig baseconfig)
    {
        if (baseconfig is TeamConfig)
        {
            OpenDescription(baseconfig as TeamConfig);
        } 
        else if (baseconfig is AvatarPack)
        {
            OpenDescription(baseconfig as AvatarPack);
        }
        else if (baseconfig is BoosterPackConfig)
        {
            OpenDescription(baseconfig as BoosterPackConfig);
        }
        else if (baseconfig is TeamColorsConfig)
        {
            OpenDescription(baseconfig as TeamColorsConfig);
        }
        else if (baseconfig is SpyglassConfig)
        {
            OpenDescription(baseconfig as SpyglassConfig);
        }
        else
        {
            // Unrecognised config types only log a message, and the previous description stays in
            // place.
            DebugUtils.Log("Не могу открыть окно с данным типом конфига!");
        }
        // OpenPopup runs after every branch, including the unrecognised-type branch.
        slidingPopup.OpenPopup();
    }
}
