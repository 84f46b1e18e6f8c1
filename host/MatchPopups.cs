// The HUD's popups in a match: a team's info popup (and what its buttons open), a team's reinforcements
// with their card cells, the spyglass offer, a unit's and a hand card's info, the undo control on the
// HUD's undo button, and the extra cards (their prefabs, their slot in the extra panel, the popup of one used).
using UnityEngine;

public static partial class GameHost
{
	static void MatchPopups(HUD layout)
	{
		// A team's info popup (a tap outside closes it); its reinforcement button fades its widgets, its background the other way.
		if (Author("Prefabs/popup_userInfo", out UserInfoPopup info))
		{
			info.gameObject.AddComponent<Popup>().freeToClose = true;
			info.gameObject.AddComponent<PopupIdentifier>().popupType = PopupIdentifier.PopupType.UserInfo;
			FadingButton(info.reinforcementButton);
			// The friend request button shows once the opponent's profile tells its state; a request to the player
			// opens the friend's description, its two buttons accepting and declining.
			info.FriendRequestButton.SetActive(false);
			info.friendDescription = Resources.Load<GameObject>("FriendDescription");
			var buttons = Child(info.friendDescription, "FriendButtons", typeof(UIWidget));
			foreach (var (name, function) in new[] { ("Button1", "OnAccept"), ("Button2", "OnDecline") })
				Child(buttons, name, typeof(UIButtonMessage)).GetComponent<UIButtonMessage>().functionName = function;
		}
		// Its team's description (the shop's, host/Shop.cs), with its buy button's price and its units' rows.
		if (Author("TeamDescriptionPopup", out TeamDescriptionPopup team))
		{
			Priced(team.buttonBuy.labelPrice);
			team.labelTeamBonus.transform.parent = Child(team.gameObject, "bonus", typeof(UIWidget)).transform;
			team.unitInfoPrefab = Resources.Load<GameObject>("UnitStoreDescription");
		}
		// A team's reinforcements: the deck's and extra cards' tab buttons, each a panel with its card back; a cell for each card.
		foreach (var name in new[] { "Prefabs/popup_firstReinforcment", "PopupReinforcement" })
			if (Author(name, out ReinforcementContentPrefab reinforcements))
			{
				reinforcements.gameObject.AddComponent<Popup>().freeToClose = true;
				foreach (var button in new[] { reinforcements.cardsButton, reinforcements.extraCardsButton })
				{
					button.AddComponent<BoxCollider>();
					button.AddComponent<UIPanel>();
					Child(button, "image", typeof(UITexture));
				}
				reinforcements.card.AddComponent<UISprite>();
			}
		var cell = Resources.Load<GameObject>("Prefabs/GUI/Reinforcement/CardCellGUI");
		if (cell.GetComponent<ReinforcementCardPrefab>() == null)
		{
			cell.AddComponent<ReinforcementCardPrefab>();
			cell.AddComponent<UIDragScrollView>();
			Child(Child(cell, "blur", typeof(UIWidget)), "sprite", typeof(UISprite));
			Child(cell, "count", typeof(UILabel));
		}
		// The spyglass offer in the HUD's sliding popup (a tap outside slides it out), for all games and for this one.
		layout.slidingPopup.freeToClose = true;
		foreach (var name in new[] { "Prefabs/popup_buyProduct_description", "PopupPurchaseConfirmDescription" })
			if (Author(name, out SpyglassDescriptionPopup spyglass))
			{
				Priced(spyglass.buttonBuyAllGames.labelPrice);
				Priced(spyglass.buttonBuyOneGameOnly.labelPrice);
			}
		// A unit's and a card's info.
		foreach (var name in new[] { "Prefabs/popup_unitInfo", "Prefabs/popup_unitWithControllInfo" })
			if (Author(name, out UnitInfoPopup unit))
			{
				unit.gameObject.AddComponent<Popup>().freeToClose = true;
				unit.hexagonSprite.gameObject.SetActive(false);
			}
		// The undo control on the HUD's undo button: a segment for each action a turn may take back, its click undoes the last.
		var undo = layout.undoButton.AddComponent<RadialUndo>();
		undo.buttonUndo = layout.undoButton;
		undo.segmentsCount = GameSettings.Instance.maxActionsPerTurn;
		PlayerLoop.FillBlanks(undo);
		FadingButton(layout.undoButton);
		layout.undoButton.AddComponent<UIButtonSound>();
		var click = layout.undoButton.AddComponent<UIButtonMessage>();
		click.target = layout.undoButton;
		click.functionName = "undoClick";
		undo.backgroundButton.AddComponent<UISprite>();
		// An extra card: its prefab as the decks' cards; its slot in the extra panel, a carousel item with the card's view (its picture,
		// the mark of its selected state, its info); the popup that shows the opponent's extra card in a replay, its picture and text.
		foreach (var extra in ExtraCardsConfig.Instance.GetAllExtras())
			if (Resources.Load<GameObject>(extra.PrefabPath).GetComponent<Card>() == null) CardPrefab(extra.PrefabPath, extra.UID);
		var view = Child(layout.extraCardPrefab, "card", typeof(CardViewExtraController)).GetComponent<CardViewExtraController>();
		view.infoPopup = Child(view.gameObject, "info", typeof(UIWidget));
		view.labelName = Child(view.infoPopup, "name", typeof(UILabel)).GetComponent<UILabel>();
		view.labelType = Child(view.infoPopup, "type", typeof(UILabel)).GetComponent<UILabel>();
		Child(view.gameObject, "body", typeof(UISprite)).GetComponent<UISprite>().atlas = Atlas(view.gameObject);
		Child(view.gameObject, "TweenTargetForSelectedState", typeof(UIWidget));
		layout.extraCardPrefab.AddComponent<RoundItemController>().cardController = view;
		var used = (CardSwappedController)PlayerLoop.AddSceneComponent(layout.cardExtraUsingPopupPrefab, typeof(CardSwappedController));
		used.cardTexture.material = new Material((Shader)null);
		used.label.gameObject.AddComponent<UILocalize>();
	}

	/// <summary>A button (collider, UIButton) whose background is its tween target.</summary>
	static void FadingButton(GameObject button)
	{
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIButton>().tweenTarget = Child(button, "background", typeof(UISprite));
	}
}
