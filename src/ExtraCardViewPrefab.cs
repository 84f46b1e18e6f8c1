using UnityEngine;
using System;
using Audio;

/// <summary>
/// Shop extra card tile: shows the icon and how many copies remain after those already placed in
/// slots.
/// </summary>
public class ExtraCardViewPrefab  : MonoBehaviour
{
	public UISprite				icon;
	public Indicator			indicator;
	public ExtraCardConfig		config;
	
	public int _cardsInSlotsCount = 0;
	public int cardsInSlotsCount
	{
		get { return _cardsInSlotsCount; }
		set 
		{
			_cardsInSlotsCount = value;
			// Clamped at zero so the label never shows a negative count, e.g. amount 2 with 3 in
			// slots shows 0.
			indicator.LablelValue = amount - _cardsInSlotsCount >= 0 ? amount - _cardsInSlotsCount : 0; 
		}
	}
	Product					product;
	CardProfile				profile;
	
	public AudioClip		soundMovingCard;
	
	void OnDrag( Vector2 delta )
	{
	}

    //Start Drag and Drop
    public void IM_StartDrag(GameObject selectedObject)
    {
    }

    public void PlayMovingCardSound()
    {
        SoundManager.Instance.PlaySound(new Sound(soundMovingCard));
    }

	public void SM_ShowInfo()
	{
		Messenger.SendMessage<String>(Events.SM_CardInfo, config.SKU);
	}
	
	public int amount;
	public int clicked;

	public void SM_CardSelected()
	{
		clicked++;
		// Clicks within 0.25 seconds are counted together; only the first click schedules the
		// check, so a double click yields one info request.
		if (!IsInvoking("IM_WaitForNextClick"))
			Invoke("IM_WaitForNextClick", 0.25f);
	}
	
	void IM_WaitForNextClick()
	{
		// Two or more clicks in the window open card info; a single click selects the card.
		if (clicked > 1)
			Messenger.SendMessage<String>(Events.SM_CardInfo, config.SKU);
		else
			Messenger.SendMessage<ExtraCardViewPrefab>(Events.OnCardSelected, this);
		
		clicked = 0;
	}
	
	public void SetupCard(CardProfile p)
	{
		profile 		= p;
		config			= ExtraCardsConfig.Instance.GetConfigBySKU(p.sku);
		// The icon is "atlas:sprite"; the part after the first colon is the sprite name, and an
		// icon without a colon throws here.
		icon.spriteName	= config.iconName.Split(':')[1];
		icon.material.SetColor("_TintColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		product			= ShopController.Instance.GetProduct(config.SKU);
        amount = profile.Available;
        // Unlike the setter, this subtraction is not clamped, so the label can go negative.
        indicator.LablelValue = amount - cardsInSlotsCount;
	}
	
	public void UpdateAmount()
	{
		product = ShopController.Instance.GetProduct(config.SKU);
		if (product != null)
		{
			// A product with subscription type 1 and no copies left is hidden rather than shown
			// with zero.
			if (product.consumable == 1 && product.quantity == 0)	// subscription false and amount = 0
			{
				gameObject.SetActive(false);				
			} else {
                if (GameController.gameMode == GameMode.HotSeat)
                {
                    // Hot seat games take the count from the hot seat controller instead of the
                    // shop product.
                    amount = HotSeatController.Instance.extraCardsAmount;
                }
                else
                {
                    amount = product.quantity;
                }
                indicator.LablelValue = amount - cardsInSlotsCount;
			}
		} else {
			// Cards with no matching shop product are hidden.
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A dragged copy flew back to this view (dropped off a slot, or not droppable): it moves home
	/// with the moving-card sound and goes away.
	/// </summary>
	public void OnDragErrorFlySomewhere(GameObject dragCard)
	{
		PlayMovingCardSound();
		// Destroy waits for the end of the frame, so the copy leaves the hierarchy at once.
		dragCard.transform.parent = null;
		Destroy(dragCard);
	}

	/// <summary>
	/// A copy in a slot was taken back out (DragCard counts it out of the slots): it moves home
	/// with the moving-card sound.
	/// </summary>
	public void DragCardSelected()
	{
		PlayMovingCardSound();
	}
}
