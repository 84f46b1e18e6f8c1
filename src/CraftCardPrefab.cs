/*
 * Acts as a crafting tile for one card product, showing the card sprite and how many copies remain
 * after those placed in slots. Dragging left spawns a DragableCraftCard copy and raises
 * cardsInSlotsCount, and ReturnDroppedCard lowers it when a copy comes back. A single click,
 * debounced over 0.25 s, is sent on EventBus as a selection. DisableCard blocks both dragging and
 * selection.
 */
using UnityEngine;

public class CraftCardPrefab : MonoBehaviour
{
    public UISprite sprite;
    public Indicator indicator;
    public GameObject DragableCraftCard;
    /// <summary>
    /// Public backing field; writing it directly skips the indicator update that the
    /// cardsInSlotsCount setter does.
    /// </summary>
    public int _cardsInSlotsCount;
    public AudioClip soundMovingCard;

    private Product product;
    private CardProfile cardProfile;
    public int amount;

    /// <summary>
    /// Clicks counted in the current 0.25 s window.
    /// </summary>
    public int clicked = 0;

    private bool isEnabled = true;

    public Product GetProduct()
    {
        return product;
    }

    public void SetProduct(Product prod)
    {
        product = prod;
        RefreshCard();
    }

    /// <summary>
    /// RefreshCard reads cardProfile.Available, so a profile must be set through this overload
    /// before a refresh.
    /// </summary>
    public void SetProduct(CardProfile cardProfile)
    {
        product = ShopController.Instance.GetProduct(cardProfile.sku);
        this.cardProfile = cardProfile;
        RefreshCard();
    }

    public void RefreshCard()
    {
        ExtraCardConfig cardConfig = ExtraCardsConfig.Instance.GetConfigBySKU(product.sku);
        // Keeps the part after the first colon; for example, "atlas:card" gives "card". A path
        // without a colon throws IndexOutOfRangeException.
        sprite.spriteName = cardConfig.textureMiniCardPath346x270.Split(':')[1];
        sprite.material.SetColor("_Team1", TeamHelper.GetTeamColor(Team.TEAM_1));
        amount = cardProfile.Available;
        // Unlike the cardsInSlotsCount setter, this difference is not clamped at 0.
        indicator.LablelValue = amount - cardsInSlotsCount;
    }

    public int cardsInSlotsCount
    {
        get
        {
            return _cardsInSlotsCount;
        }
        set
        {
            _cardsInSlotsCount = value;
            // Shows what remains, floored at 0: amount 3 with 4 in slots shows 0.
            indicator.LablelValue = (amount - _cardsInSlotsCount) >= 0 ? (amount - _cardsInSlotsCount) : 0;
        }
    }

    public void PlayMoveSound()
    {
        Audio.SoundManager.Instance.PlaySound(new Audio.Sound(soundMovingCard));
    }

    /// <summary>
    /// A copy of another card is passed up to the CraftCardPrefab on its parent, which repeats the
    /// check.
    /// </summary>
    public void ReturnDroppedCard(GameObject card)
    {
        DragableCraftCard dragCard = card.GetComponent<DragableCraftCard>();
        if ((dragCard != null) && dragCard.Card.sku == product.sku)
        {
            PlayMoveSound();
            cardsInSlotsCount--;
            // Detaching takes the copy out of the hierarchy now, as Destroy only removes it at the
            // end of the frame.
            card.transform.parent = null;
            Destroy(dragCard.gameObject);
            EventBus.SendEvent("EVENT_CRAFTCARD_BACK");
        }
        else
        {
            card.transform.parent.GetComponent<CraftCardPrefab>().ReturnDroppedCard(card);
        }
    }

    public void DisableCard()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        
        foreach (var widget in widgets)
        {
            if (widget.color.a != 0)
            {
                Color tempColor = widget.color; 
                tempColor.a = 0.5f;
                TweenColor.Begin(widget.gameObject, 0.05f, tempColor); 
            }
        }

        // With isEnabled false, OnDrag and SelectCard return early.
        isEnabled = false;
        gameObject.GetComponent<UIButton>().enabled = false;
        gameObject.GetComponent<UIButtonScale>().enabled = false;
    }
    
    public void EnableCard()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            // The button's tween target widget keeps its own alpha.
            // Fully transparent widgets stay hidden, as in DisableCard.
            if(widget != gameObject.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>() && widget.color.a != 0)
            {
                Color tempColor = widget.color; 
                tempColor.a = 1f;
                TweenColor.Begin(widget.gameObject, 0.05f, tempColor); 
            }
        }

        isEnabled = true;
        gameObject.GetComponent<UIButton>().enabled = true;
        gameObject.GetComponent<UIButtonScale>().enabled = true;
    }

    void OnDrag(Vector2 delta)
    {
        if (!isEnabled)
        {
            return;
        }

        // Normalized so that the thresholds below compare direction, not speed.
        delta.Normalize();
        var hoverObj = UICamera.hoveredObject;
        if (hoverObj != this.gameObject)
        {
            return;
        }

        SendMessage("DisableTouchScal", false);
        // Accepts leftward drags within about 40 degrees of horizontal: (-3, 1) normalizes to
        // about (-0.95, 0.32) and spawns a copy, while (0, -5) gives (0, -1) and does not.
        if ((delta.y > -0.65 && delta.y < 0.65) && delta.x <= 0)
        {
            GameObject DrCraftCard = (GameObject)Instantiate(this.DragableCraftCard);
            DrCraftCard.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            DrCraftCard.GetComponent<DragableCraftCard>().Init(this);
            DrCraftCard.collider.enabled = false;
            cardsInSlotsCount++;
            // Copies beyond the available amount are still spawned but marked as not droppable.
            if ((amount - _cardsInSlotsCount) < 0)
            {
                DrCraftCard.GetComponent<DragableCraftCard>().CanBeDropped = false;
            }

            // RequireReceiver makes Unity log an error if no component handles CardIsMovingToSlot.
            DrCraftCard.SendMessage("CardIsMovingToSlot", true, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Turns the tile's press scaling on or off: a drag turns it off, as the dragged copy takes the touch.
    /// </summary>
    void DisableTouchScal(bool enabled)
    {
        gameObject.GetComponent<UIButtonScale>().enabled = enabled;
    }

    public void SM_ShowCardInfo()
    {
        EventBus.SendEvent("EVENT_OPEN_EXTRACARD_POPUP", product.sku);
    }

    /// <summary>
    /// The first click schedules WaitForNextClick; any clicks before it runs only raise the count.
    /// </summary>
    public void SM_CardClicked()
    {
        clicked++;
        if (!IsInvoking("WaitForNextClick"))
        {
            Invoke("WaitForNextClick", 0.25f);
        }
    }

    void WaitForNextClick()
    {
        // Only a single click selects the card; two or more clicks in the window are dropped.
        if (clicked <= 1)
        {
            SelectCard();
        }

        clicked = 0;
    }

    public void SelectCard()
    {
        if (!isEnabled)
        {
            return;
        }

        EventBus.SendEvent("CraftCardPrefab_Click", this);
    }

    /// <summary>
    /// The card's rarity in lower case ("common", "rare", "epic"), as the craft form names them.
    /// </summary>
    public string c789f1bdbcd1d5562a3d9fef186369d27()
    {
        return (cardProfile == null || cardProfile.ProductCategory == null) ? null : cardProfile.ProductCategory.ToLower();
    }

    public string GetProductDescription()
    {
        return product.description;
    }
}
