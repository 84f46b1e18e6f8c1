/*
 * A team card in the team setup scroll menu. Initialize sets the team and its icon, gives the icon
 * its own material when it has none, and hides the card when the product is missing or is a
 * consumable with zero quantity. A team is selected either by pressing the card, which sends the
 * selection at once and enlarges it, or when UICenterOnChild finishes centring, which sends the
 * selection only for the centred card. The end-of-scroll message shrinks enlarged cards back.
 */
using UnityEngine;

public class TeamSetupPrefab : MonoBehaviour
{
    public TeamConfig team;
    public UITexture icon;

    /// <summary>
    /// This is true from OnPressed's 1.1 scale-up until the end-of-scroll message returns the card
    /// to scale 1.
    /// </summary>
    private bool isScaled = false;
    public AudioClip cardSelected;

    private UICenterOnChild centeronchild;

    public void Initialize(TeamConfig teamconfig)
    {
        team = teamconfig;
        icon.mainTexture = ResourcesHelper.Load(teamconfig.setupIcon, typeof (Texture)) as Texture;
        if (icon.material == null)
        {
            Material mat = new Material(icon.shader);
            mat.mainTexture = icon.mainTexture;
            icon.material = mat;
        }
        UpdateBuyState();
    }

    public void OnEnable()
    {
        Messenger.Subscribe(AppEvent.END_SCROLL_TEAM_SELECT_MENU, OnClickReleazeOutside);
    }

    public void SetCenterOnChild(UICenterOnChild c)
    {
        centeronchild = c;
        if(centeronchild != null)
        {
            // The handler added here is removed in OnDisable.
            centeronchild.onFinished += SM_ChangeTeam;
        }
    }

    public void OnDisable()
    {
        Messenger.Unsubscribe(AppEvent.END_SCROLL_TEAM_SELECT_MENU, OnClickReleazeOutside);
        if(centeronchild != null)
        {
            centeronchild.onFinished -= SM_ChangeTeam;
        }
    }

    public void SM_ChangeTeam()
    {
        if (centeronchild != null && this.gameObject == centeronchild.centeredObject )
        {
            Messenger<TeamConfig>.Invoke(AppEvent.SELECT_NEW_TEAM_FROM_SELECT_MENU, team);
        }
    }

    public void OnPressed()
    {
        Messenger<TeamConfig>.Invoke(AppEvent.SELECT_NEW_TEAM_FROM_SELECT_MENU, team);
        // The end-of-scroll message goes out before isScaled is set. The other cards shrink back,
        // and this card then scales up.
        Messenger.Invoke(AppEvent.END_SCROLL_TEAM_SELECT_MENU);
        isScaled = true;
        TweenScale.Begin(this.gameObject, 0.05f, new Vector3(1.1f, 1.1f, 1.1f));
    }

    public void OnClickReleazeOutside()
    {
        if (isScaled)
        {
            isScaled = false;
            TweenScale.Begin(this.gameObject, 0.05f, new Vector3(1, 1, 1));
        }
    }

    void OnClick()
    {
        // Clicks on teams that are not in the inventory are ignored.
        if (ShopController.Instance.IsProductInInventory(team.sku) == false)
        {
            return;
        }
        // The shop description opens only if the card was already centred when clicked. The first
        // click only centres it.
        if (this.gameObject.GetComponentInParent<UICenterOnChild>().centeredObject == this.gameObject)
        {
            Messenger<BaseProductConfig>.Invoke(AppEvent.SELECT_ITEM_IN_SHOP, team);
        }
        // When SetCenterOnChild was never called, the nearest UICenterOnChild in the parents is
        // found and hooked up here.
        if (centeronchild == null)
        {
            centeronchild = NGUITools.FindInParents<UICenterOnChild>(this.gameObject);
            if (centeronchild != null)
            {
                centeronchild.onFinished += SM_ChangeTeam;
            }
        }
        if (centeronchild != null)
        {
            centeronchild.CenterOn(transform);
        }
    }
    
    public void UpdateBuyState()
    {
        Product product = ShopController.Instance.GetProduct(team.sku);
        // A missing product, or a consumable product with zero quantity, deactivates the card.
        if (product == null || (product.consumable == 1 && product.quantity == 0))
        {
            gameObject.SetActive(false);
        }
    }
}
