// The shop's layout in the menu scene: the store's row prefabs, the product description popups with
// their buy buttons, TeamInfoForm under viewShop, the shop's tab buttons, the craft screen's parts, the power-card and
// extra-card prefabs and the booster screen's parts.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>The shop screens' parts and the prefabs they make their rows and popups from.</summary>
	static void ShopLayout(GUIController gui)
	{
		StoreRows();
		DescriptionPopups();
		gui.viewShop.GetComponent<StoreForm>().slidingPopup = TeamInfo(gui.viewShop);
		// The shop's tab buttons that another screen checks as it opens the shop on its tab.
		foreach (var tab in new[] { GameSettings.ShopHalfTab, GameSettings.ShopBoosterTab, GameSettings.ShopFullTab }) Child(gui.TabsInShopContainer, tab, typeof(UITab));
		CraftScreen(gui.viewCraftCards.GetComponent<CraftCardsForm>());
		// An extra card's info popup (asked for by its double tap) is the craft screen's.
		gui.extraCardInfoPopup = gui.viewCraftCards.GetComponent<CraftCardsForm>().extraCardInfoPopup;
		// The card tiles of the power-cards and extra-cards screens.
		if (Author("CardPrefab", out CardPrefab card))
		{
			card.sprite.atlas = Atlas(card.gameObject);
			card.gameObject.AddComponent<UIDragScrollView>();
		}
		gui.viewPowerCards.GetComponent<PowerCardsForm>().cardPrefab = card.gameObject;
		if (Author("ExtraCardViewPrefab", out ExtraCardViewPrefab extra))
		{
			extra.icon.atlas = Atlas(extra.gameObject);
			extra.gameObject.AddComponent<UIDragScrollView>();
		}
		gui.viewExtraCards.GetComponent<ExtraCardsScreen>().cardPrefab = extra.gameObject;
		// The booster screen: the icon fades in under its holder; each card flies out as a CardPrefab.
		var booster = gui.viewBoosterPackPurchased.GetComponent<BoosterPurchased>();
		booster.boosterIcon.gameObject.AddComponent<TweenAlpha>();
		var holder = new GameObject("iconHolder");
		holder.transform.parent = booster.transform;
		booster.boosterIcon.transform.parent = holder.transform;
		booster.spin.AddComponent<TweenAlpha>();
		booster.cardViewObject = card.gameObject;
	}

	/// <summary>The store's rows: a team, a booster pack, an avatar pack and a feature, each with its labels, price and buttons.</summary>
	static void StoreRows()
	{
		if (Author("STOREElement", out StoreTeamPrefab team))
		{
			Priced(team.labelPrice);
			Localized(team.labelName, team.labelDescription);
			team.lableOwned.AddComponent<UILabel>();
			team.lableOwned.AddComponent<UILocalize>();
		}
		if (Author("STOREBooster", out StoreBoosterPrefab booster)) Priced(booster.labelPrice);
		if (Author("STOREAvatar", out StoreAvatarsPrefab avatar))
		{
			Priced(avatar.labelPrice);
			Localized(avatar.labelName);
		}
		if (Author("STOREFeature", out StoreFeaturePrefab feature))
		{
			Priced(feature.labelPrice);
			Localized(feature.labelName);
		}
	}

	/// <summary>The description popups TeamInfoForm opens, each with its buy button.</summary>
	static void DescriptionPopups()
	{
		if (Author("TeamDescription", out TeamDescriptionPopup team))
		{
			Priced(team.buttonBuy.labelPrice);
			// The team bonus is laid out through its own holder; each unit is a row with its card icon.
			var bonus = new GameObject("bonus");
			bonus.transform.parent = team.transform;
			team.labelTeamBonus.transform.parent = bonus.transform;
			var unit = Resources.Load<GameObject>("UnitStoreDescription");
			unit.GetComponent<UnitStoreDescription>().icon.atlas = Atlas(unit);
			team.unitInfoPrefab = unit;
		}
		if (Author("AvatarPackDescription", out AvatarPackDescriptionPopup avatars))
		{
			Priced(avatars.buttonBuy.labelPrice);
			avatars.list.AddComponent<UITablePositioned>();
			var button = Resources.Load<GameObject>("AvatarButton");
			avatars.avatarButtonSmallPrefab = avatars.avatarButtonMiddlePrefab = avatars.avatarButtonLargePrefab = button;
		}
		if (Author("BoosterPackDescription", out BoosterPackDescriptionPopup booster))
		{
			Priced(booster.buttonBuy.labelPrice);
			booster.icon.gameObject.AddComponent<TweenAlpha>();
		}
		if (Author("ColorsPackDescription", out ColorsPackDescriptionPopup colors)) Priced(colors.buttonBuy.labelPrice);
		if (Author("SpyglassPackDescription", out SpyglassDescriptionPopup spyglass)) Priced(spyglass.buttonBuyAllGames.labelPrice);
	}

	/// <summary>
	/// The craft screen: two slots, the craft button (its collider and UIButton), the card tile and its dragged copy, the crafted
	/// card's panel, the flash, and the popup showing the crafted card.
	/// </summary>
	static void CraftScreen(CraftCardsForm craft)
	{
		for (int i = craft.slots.Count; i < 2; i++) craft.slots.Add(Child(craft.gameObject, "slot" + i, typeof(CraftCardSlot)));
		// The craft button fades its widgets in and out, its background (the tween target) the other way.
		craft.buttonCraftCard.AddComponent<BoxCollider>();
		craft.buttonCraftCard.AddComponent<UIButton>().tweenTarget = Child(craft.buttonCraftCard, "background", typeof(UISprite));
		craft.animationContainer.AddComponent<UIPanel>();
		craft.craftedCard.material = new Material((Shader)null);
		if (Author("CraftCardPrefab", out CraftCardPrefab card))
		{
			card.sprite.atlas = Atlas(card.gameObject);
			card.gameObject.AddComponent<UIDragScrollView>();
			card.gameObject.AddComponent<UIButton>().tweenTarget = card.sprite.gameObject;
			card.gameObject.AddComponent<UIButtonScale>();
		}
		craft.cardPrefab = card.gameObject;
		if (Author("DragableCraftCard", out DragableCraftCard drag))
		{
			drag.gameObject.AddComponent<BoxCollider>();
			drag.gameObject.AddComponent<UIPanel>();
			drag.glow.AddComponent<UISprite>();
		}
		// The copy a tile's drag or click puts in a slot.
		craft.dragableCraftCard = card.DragableCraftCard = drag.gameObject;
		craft.blikEffect = Resources.Load<GameObject>("BlikEffect");
		if (craft.blikEffect.GetComponent<UIPanel>() == null) craft.blikEffect.AddComponent<UIPanel>();
		if (Author("ExtraCardInfoPopup", out NewExtraCardDescriptionPopup popup))
		{
			popup.gameObject.AddComponent<Popup>();
			popup.gameObject.AddComponent<UIPanel>();
		}
		craft.extraCardInfoPopup = popup.gameObject;
	}

	/// <summary>
	/// Gives the prefab Resources/ names its component, with its parts as the prefab file holds them;
	/// answers whether it was made now (else it was made at an earlier start).
	/// </summary>
	static bool Author<T>(string name, out T component) where T : Component
	{
		var prefab = Resources.Load<GameObject>(name);
		component = prefab.GetComponent<T>() ?? (T)PlayerLoop.AddSceneComponent(prefab, typeof(T));
		return s_Authored.Add(prefab);
	}

	static readonly HashSet<GameObject> s_Authored = new HashSet<GameObject>();

	/// <summary>A screen's TeamInfoForm: it opens a product's description in a sliding popup of its own.</summary>
	static SlidingPopup TeamInfo(GameObject view)
	{
		var info = new GameObject("TeamInfo");
		info.transform.parent = view.transform;
		var sliding = (SlidingPopup)PlayerLoop.AddSceneComponent(info, typeof(SlidingPopup));
		info.AddComponent<UIPanel>();
		info.AddComponent<TeamInfoForm>().slidingPopup = sliding;
		return sliding;
	}

	/// <summary>A price lays its parts out with the UITablePositioned on its own object.</summary>
	static void Priced(PricingLabel price)
	{
		price.gameObject.AddComponent<UITablePositioned>();
	}

	/// <summary>Labels whose text is a localization key.</summary>
	static void Localized(params UILabel[] labels)
	{
		foreach (var label in labels) label.gameObject.AddComponent<UILocalize>();
	}

	static GameObject Child(GameObject parent, string name, Type component)
	{
		var child = new GameObject(name, component);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>An atlas of the prefab's own, so that its sprites draw with a material the code can tint.</summary>
	static UIAtlas Atlas(GameObject prefab, string name = "atlas")
	{
		var atlas = Child(prefab, name, typeof(UIAtlas)).GetComponent<UIAtlas>();
		atlas.spriteMaterial = new Material((Shader)null);
		return atlas;
	}
}
