/*
 * Runs the card-crafting screen. It lists the shop's cards that have stock in a scroll grid and
 * lets the player fill the slots by drag or click. SM_CraftCard sends the slotted skus to the
 * network, and the "Craft Response" event starts the craft animation, which ends with the crafted
 * card shown in a popup. Control passes through EventManager messages that OnEnable subscribes: a
 * placed card raises "Select Craft Card", which updates the button and the rarity filter.
 * Coroutines are started by name so that OnDisable can stop them by the same names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using Audio;

public partial class CraftCardsForm : MonoBehaviour
{
	/// <summary>
	/// Slot objects, each expected to carry a CraftCardSlot. A slot counts as filled when any child
	/// has a DragableCraftCard.
	/// </summary>
	public List<GameObject> slots = new List<GameObject>();

	public UIGrid gridCards;
	public UIScrollView panel;
	public GameObject buttonCraftCard;
	public GameObject DragCardText;
	public Animation animation;
	public GameObject blikEffect;
	public GameObject raysEffect;
	public GameObject extraCardInfoPopup;
	public UITexture craftedCard;
	public UITexture craftedCardGlow;
	public GameObject animationContainer;
	public AudioClip craftSound;

	/// <summary>
	/// FillCards and the rarity filter disable grid cards whose rarity string equals this value.
	/// </summary>
	public string ExcludeRarity = "epic";


	/// <summary>
	/// Rays effect made by SC_RaysCoroutine and destroyed in OnDisable.
	/// </summary>
	private GameObject rays;
	private NewExtraCardDescriptionPopup popupController;
	private GameObject popupObject;

	public GameObject cardPrefab;
	public GameObject dragableCraftCard;
	public GameObject enoughCardsObject;
	public GameObject notEnoughCardsObject;

	public BoxCollider craftingCollider;
	/// <summary>
	/// Set from the popup's creation until the blik coroutine finishes. While it is set,
	/// OnPopupCancel leaves the popup open.
	/// </summary>
	private bool closeByCraft;

	/// <summary>
	/// Grid card objects from the last FillCards. Its size drives the enough and not-enough notice,
	/// and the rarity filter walks it.
	/// </summary>
	private BetterList<GameObject> items = new BetterList<GameObject>();
	/// <summary>
	/// Sku of the crafted card from the last craft response, read by ShowCraftedCard and the popup.
	/// </summary>
	private string incomingIdCards = string.Empty;

	public void OnEnable()
	{
		EventManager.Subscribe<string>("Select Craft Card", OnSelectCraftCard);
		EventManager.Subscribe("Craft Card Completed", ca6fe9a1b504bb1b94b46e3008348ab22);
		EventManager.Subscribe<CraftResponse>("Craft Response", OnCraftResponse);
		EventManager.Subscribe<CraftCardPrefab>("CraftCardPrefab_Click", OnCraftCardPrefabClick);
		EventManager.Subscribe(EventId.CraftUpdateView, OnShopCardsUpdated);

		// Slots are emptied and leftover animated cards cleaned before the grid is rebuilt, so
		// UpdateCardsAvailability counts only the new items.
		ClearSlots();

		ResetAnimatedCards();

		LoadCards();

		HideButton(buttonCraftCard.transform);

		DragCardText.SetActive(true);

		UpdateCardsAvailability();


		// The crafting collider stays off until a craft response arrives.
		if (craftingCollider != null)
			craftingCollider.enabled = false;
	}

	public void OnDisable()
	{
		EventManager.Unsubscribe<string>("Select Craft Card", OnSelectCraftCard);
		EventManager.Unsubscribe("Craft Card Completed", ca6fe9a1b504bb1b94b46e3008348ab22);
		EventManager.Unsubscribe<CraftResponse>("Craft Response", OnCraftResponse);
		EventManager.Unsubscribe<CraftCardPrefab>("CraftCardPrefab_Click", OnCraftCardPrefabClick);
		EventManager.Unsubscribe(EventId.CraftUpdateView, OnShopCardsUpdated);

		if (rays != null) Destroy(rays);

		// Hides the crafted card image so it does not show when the form opens again.
		var color = craftedCard.color;
		color.a = 0;
		craftedCard.color = color;


		// These names must match the names StartCoroutine used.
		StopCoroutine("SC_AnimationCoroutine");
		StopCoroutine("SC_RaysCoroutine");
		StopCoroutine("SC_BlikCoroutine");

	}

	private void ResetAnimatedCards()
	{
		// Cleans the cards that OnCraftResponse moved under the animation object.
		var dragableItems = animation.gameObject.GetComponentsInChildren<DragableCraftCard>();

		foreach (var item in dragableItems)
		{
			item.SM_Clean();
		}
	}

	public void UpdateCardsAvailability()
	{
		// Any listed card counts as enough, because items holds only cards with Available above
		// zero.
		if (items.size > 0)
		{
			enoughCardsObject.SetActive(true);
			notEnoughCardsObject.SetActive(false);
		}
		else
		{
			enoughCardsObject.SetActive(false);
			notEnoughCardsObject.SetActive(true);
		}

	}

	public void OnCraftCardPrefabClick(CraftCardPrefab cardPrefab)
	{
		// A click puts a copy of the card into the first empty slot. When every slot is full,
		// nothing happens.
		var slot = GetEmptySlot();

		if (slot == null)
			return;

		var craftCardSlot = slot.GetComponent<CraftCardSlot>();

		// cardsInSlotsCount counts the copies already in slots. For example, with amount 2 and 2
		// copies placed, 2 - 2 = 0 blocks a third copy.
		if (cardPrefab.amount - cardPrefab.cardsInSlotsCount > 0)
		{
			cardPrefab.cardsInSlotsCount++;
			var go = (GameObject)Instantiate(dragableCraftCard);

			go.GetComponent<DragableCraftCard>().Init(cardPrefab);
			craftCardSlot.PlaceCard(go);
		}
	}

	public void OnCraftResponse(CraftResponse craftResponse)
	{
		incomingIdCards = craftResponse.sku;

		// Slotted cards move under the animation object and are named Card1, Card2 and so on in
		// slot order. Each loses its UIPanel and has its collider turned off.
		var i = 1;
		foreach (var slot in slots)
		{
			if (slot.GetComponentInChildren<DragableCraftCard>())
			{
				var item = slot.GetComponentInChildren<DragableCraftCard>().gameObject;
				Destroy(item.GetComponentInChildren<UIPanel>());
				item.transform.parent = null;
				item.transform.parent = animation.transform;
				item.GetComponentInChildren<DragableCraftCard>().collider.enabled = false;
				item.name = "Card" + i.ToString();
				i++;
			}
		}

		if (craftingCollider != null)
			craftingCollider.enabled = true;

		// The two coroutines run side by side. One waits for the clip; the other times the sound
		// and rays on its own delays.
		StartCoroutine("SC_AnimationCoroutine");
		StartCoroutine("SC_RaysCoroutine");

		DisableCraftButton();

	}

	IEnumerator SC_AnimationCoroutine()
	{
		animation.Play();

		// Polls once per frame until the "Alchemy Crafting" clip stops.
		while (animation.IsPlaying("Alchemy Crafting"))
		{
			yield return null;
		}

		ShowCraftedCard();

		// Every widget under the animation fades to transparent over 0.6 s while the crafted card
		// shows.
		var widgets = animation.gameObject.GetComponentsInChildren<UIWidget>();
		foreach (var widget in widgets)
		{
			var color = widget.color;
			color.a = 0;
			TweenColor.Begin(widget.gameObject, 0.6f, color).method = UITweener.Method.EaseOut;
		}

		yield return new WaitForSeconds(1.5f);

		ShowCraftedCardPopup();

		// The container goes five depths above the popup so the crafted card draws over it. It
		// then moves to (-205, 62, 0).
		animationContainer.GetComponent<UIPanel>().depth = popupObject.GetComponent<UIPanel>().depth + 5;

		var param = new Hashtable();
		param.Add("position", new Vector3(-205, 62, 0));
		param.Add("easeType", iTween.EaseType.easeInOutQuad);
		param.Add("time", 0.5f);
		param.Add("oncomplete", "eoq");
		param.Add("oncompletetarget", gameObject);
		iTween.MoveTo(animationContainer, param);

	}

	public void ShowCraftedCardPopup()
	{
		popupObject = Instantiate(extraCardInfoPopup) as GameObject;

		popupController = popupObject.GetComponentInChildren<NewExtraCardDescriptionPopup>();

		// This is set before the cancel handler is attached, so a cancel during the craft leaves
		// the popup open.
		closeByCraft = true;

		popupObject.GetComponent<Popup>().onCancel = OnPopupCancel;

		// Builds the popup from the sku that OnCraftResponse stored.
		popupController.CreateFromResponse(incomingIdCards);
		popupController.c9dad71fc8d342af5e9d2523505ccd212();

		PopupStack.Instance.AddPopUp(popupObject, false, Vector3.zero);
	}

	public void ShowCraftedCard()
	{
		// Looks up the crafted card's config by sku and loads its texture, then makes the image
		// opaque.
		var tag = ExtraCardsConfig.Instance.GetConfigBySKU(incomingIdCards);
		craftedCard.material.mainTexture = ResourcesHelper.Load(tag.c1b386b2e80bffa8b1a6d812b70fb9aa6) as Texture;

		var color = craftedCard.color;
		color.a = 1;
		craftedCard.color = color;
	}

	IEnumerator SC_RaysCoroutine()
	{
		// The sound plays 0.2 s after the start. The rays appear 0.7 s later, at 0.9 s in total,
		// at local z -25 under the animation object.
		yield return new WaitForSeconds(0.2f);
		SoundManager.Instance.PlaySound(new Sound(craftSound));

		yield return new WaitForSeconds(0.7f);

		rays = Instantiate(raysEffect) as GameObject;

		rays.transform.parent = animation.gameObject.transform;
		rays.transform.localPosition = new Vector3(0f, 0f, -25f);

	}

	public void SM_PlayBlikEffect()
	{

		// Turns the crafting collider off again and starts the blik step by name, so OnDisable can
		// stop it.
		if (craftingCollider != null)
			craftingCollider.enabled = false;

		StartCoroutine("SC_BlikCoroutine");
	}

	IEnumerator SC_BlikCoroutine()
	{
		// The glow pulse runs as its own coroutine and is not awaited.
		StartCoroutine(eoq());

		popupController.c984b2a57e0e3588cc04968a82683db0b();


		var color = craftedCard.color;
		color.a = 0;
		craftedCard.color = color;

		var blik = Instantiate(blikEffect) as GameObject;

		blik.transform.parent = animation.gameObject.transform;
		blik.transform.localPosition = new Vector3(0, 0f, 0f);
		// The flash draws one depth above the panel found on the animation object.
		blik.GetComponent<UIPanel>().depth = UIPanel.Find(animation.transform, false).depth + 1;

		yield return new WaitForSeconds(0.7f);

		// After 0.7 s the flash is removed, the animated cards are cleaned and the form is reset.
		// Only then can a cancel close the popup.
		Destroy(blik);

		ResetAnimatedCards();

		ca6fe9a1b504bb1b94b46e3008348ab22();

		closeByCraft = false;

	}

	IEnumerator eoq()
	{
		// The glow fades up to alpha 0.7 over 0.35 s, then back to 0 over the next 0.35 s.
		var color = craftedCardGlow.color;
		color.a = 0.7f;
		TweenColor.Begin(craftedCardGlow.gameObject, 0.35f, color);

		yield return new WaitForSeconds(0.35f);

		color.a = 0f;
		TweenColor.Begin(craftedCardGlow.gameObject, 0.35f, color);
	}

	public void ClearSlots()
	{
		// Each card leaves the hierarchy before Destroy. Destroy waits for the frame's end, so
		// without this GetEmptySlot would still find the card this frame.
		foreach (var slot in slots)
		{
			if (slot.GetComponentInChildren<DragableCraftCard>())
			{
				var item = slot.GetComponentInChildren<DragableCraftCard>().gameObject;
				item.transform.parent = null;
				Destroy(item);
			}
		}

	}

	public void OnSelectCraftCard(string id)
	{
		// Called with the placed card's sku. The button is refreshed first, then the grid is
		// filtered by that card's rarity.
		UpdateCraftButton();

		c5408ab8a521611b2b53e8e1bf2a89f0f(id);
	}

	public void UpdateCraftButton()
	{
		// The button appears only when no slot is empty. For example, with three slots, the third
		// placed card enables it.
		if (GetEmptySlot() == null)
		{
			EnableCraftButton();
		}
		else
		{
			DisableCraftButton();
		}

	}

	public void EnableCraftButton()
	{
		ShowButton(buttonCraftCard.transform);
		DragCardText.SetActive(false);
	}

	public void DisableCraftButton()
	{
		HideButton(buttonCraftCard.transform);
		DragCardText.SetActive(true);
	}

	public GameObject GetEmptySlot()
	{
		// Returns the first empty slot in list order, or null when every slot is filled.
		var emptySlot = slots.Find(IsSlotEmpty);

		return emptySlot;
	}

	private static bool IsSlotEmpty(GameObject go)
	{
		return go.GetComponentInChildren<DragableCraftCard>() == null;
	}

	public int GetOccupiedSlotsCount()
	{
		var occupySlotsCount = slots.FindAll(IsSlotOccupied).Count;
		return occupySlotsCount;
	}

	private static bool IsSlotOccupied(GameObject go)
	{
		return go.GetComponentInChildren<DragableCraftCard>() != null;
	}

	public void OnShopCardsUpdated()
	{
		LoadCards();
	}

	public void LoadCards()
	{
		// Only profiles with Available above zero reach the grid.
		var cardProfiles = ShopController.Instance.currentCards;
		var  cardProfilesPredicate = System.Array.FindAll(cardProfiles, HasCards);
		FillCards(cardProfilesPredicate);
	}

	private static bool HasCards(CardProfile cardProfile)
	{
		return cardProfile.Available > 0;
	}

	/// <summary>
	/// Destroys the card objects FillCards put in the grid and empties the list, so a refill starts
	/// from none and items.size counts only the current cards. Each card leaves the grid first,
	/// because Destroy waits for the end of the frame and Reposition would still count it.
	/// </summary>
	private void c07740279ed2fc8b2ca7d73fd9f303d85()
	{
		for (int i = 0; i < items.size; i++)
		{
			if (items[i] != null)
			{
				items[i].transform.parent = null;
				Destroy(items[i]);
			}
		}
		items.Clear();
	}

	/// <summary>
	/// A finished craft returns the form to its ready state: the slots are emptied, the craft
	/// button hidden and the availability notice refreshed. The card list itself is rebuilt when
	/// the shop reports its cards updated.
	/// </summary>
	/// <summary>
	/// The slots take cards of one rarity: once a card is placed, cards of any other rarity are
	/// disabled, as are those of ExcludeRarity; with the slots empty every other card is enabled.
	/// </summary>
	private void c5408ab8a521611b2b53e8e1bf2a89f0f(string id)
	{
		CardProfile placed = ShopController.Instance.FindCardBySKU(id);
		string rarity = (placed != null && GetOccupiedSlotsCount() > 0 && placed.ProductCategory != null) ? placed.ProductCategory.ToLower() : null;
		for (int i = 0; i < items.size; i++)
		{
			var cardData = items[i].GetComponent<CraftCardPrefab>();
			string cardRarity = cardData.c789f1bdbcd1d5562a3d9fef186369d27();
			if (cardRarity == ExcludeRarity || (rarity != null && cardRarity != rarity))
			{
				cardData.DisableCard();
			}
			else
			{
				cardData.EnableCard();
			}
		}
	}

	private void ca6fe9a1b504bb1b94b46e3008348ab22()
	{
		ClearSlots();
		DisableCraftButton();
		UpdateCardsAvailability();
	}

	private void FillCards(CardProfile[] cardProfiles)
	{
		// The old grid cards go first, so items holds only this load.
		c07740279ed2fc8b2ca7d73fd9f303d85();

		var cardProfilesCount = cardProfiles.Length;

		// Profiles are instantiated from last to first, so items holds them in reverse of the
		// shop's order.
		for (int i = cardProfilesCount - 1; i >= 0; i--)
		{
			var cardPrefab = (GameObject)Instantiate(this.cardPrefab);
			cardPrefab.transform.parent = gridCards.transform;
			cardPrefab.transform.localPosition = Vector3.zero;
			var cardData = cardPrefab.GetComponent<CraftCardPrefab>();
			cardData.SetProduct(cardProfiles[i]);
			cardPrefab.GetComponent<UIDragScrollView>().scrollView = panel;

			// Cards of ExcludeRarity start disabled; the rest keep the prefab's default state.
			if (!string.IsNullOrEmpty(ExcludeRarity))
			{
				if (cardData.c789f1bdbcd1d5562a3d9fef186369d27() == ExcludeRarity)
				{
					cardData.DisableCard();
				}
			}

			items.Add(cardPrefab);
		}

		gridCards.Reposition();

		// The scroll view resets only when its ResetPosition component reports Started.
		if (panel.GetComponent<ResetPosition>() != null && panel.GetComponent<ResetPosition>().Started)
		{
			panel.ResetPosition();
		}
	}

	public void SM_CraftCard()
	{
		// Returns the container to the origin, undoing the previous craft's move to (-205, 62, 0).
		animationContainer.transform.localPosition = new Vector3(0, 0, 0);
		var listOfCardsId = new ArrayList();
		// Collects one sku per slot in slot order, so every slot must hold a card when this runs.
		foreach (var slot in slots)
		{
			listOfCardsId.Add(slot.GetComponentInChildren<DragableCraftCard>().Card.sku);
		}
		NetworkController.Instance.CraftCards(listOfCardsId);


	}

	private void ShowButton(Transform slot)
	{

		// Every widget except the button's tween target fades in over 0.1 s. The target fades out,
		// and the collider turns on to take clicks.
		var widget = slot.GetComponentsInChildren<UIWidget>();

		var color = new Color();

		foreach (var w in widget)
		{
			if (w != slot.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
				color = w.color;
				color.a = 1;
				TweenColor.Begin(w.gameObject, 0.1f, color);
			}

		}

		color = slot.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		color.a = 0;
		TweenColor.Begin(slot.GetComponent<UIButton>().tweenTarget, 0.1f, color);

		slot.collider.enabled = true;

	}

	private void HideButton(Transform slot)
	{
		// Every widget, the tween target included, fades out, and the collider stops taking
		// clicks.
		var widget = slot.GetComponentsInChildren<UIWidget>();

		foreach (var w in widget)
		{
			var color = w.color;
			color.a = 0;
			TweenColor.Begin(w.gameObject, 0.1f, color);
		}
		slot.collider.enabled = false;

	}

	private void StopAnimation()
	{
		StopCoroutine("SC_AnimationCoroutine");
	}

	void OnPopupCancel()
	{
		// A cancel closes the top popup only when no craft is running.
		if (!closeByCraft) PopupStack.Instance.ClosePopUp();
	}

}
