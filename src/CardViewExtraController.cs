/*
 * Drives an extra card's view. On first use it binds to a cloned card found through its sku, then
 * forwards clicks, double clicks, press-and-hold and hover to that card. It also shows or hides an
 * info popup with the card's name, type and counter. One static selected card is shared by all
 * views, and changing it closes the old card's popup before opening the new one.
 */
using Audio;
using UnityEngine;

public class CardViewExtraController : MonoBehaviour
{
		public Card card;
		public string sku;
		public GameObject infoPopup;
		public UILabel labelName;
		public UILabel labelType;
		/// <summary>
		/// Copied from the card at link time and shown in the popup name; zero blocks clicks.
		/// </summary>
		int counter;

		public int Counter
		{
				get
				{
						return counter;
				}
				set
				{
						counter = value;
				}
		}

		void OnEnable()
		{
				// As wired here, ExtraCardDeselected opens the popup and ExtraCardSelected closes
				// it.
				EventManager.AddListener<Card>("ExtraCardDeselected", OnCardSelected);
				EventManager.AddListener<Card>("ExtraCardSelected", OnCardDeselected);
		}

		void OnDisable()
		{
				EventManager.RemoveListener<Card>("ExtraCardDeselected", OnCardSelected);
				EventManager.RemoveListener<Card>("ExtraCardSelected", OnCardDeselected);
		}

		/// <summary>
		/// Finds the config by sku, then the card by the config's UID. A found card is cloned, so
		/// this view has its own copy tied to the current deck and to this object; otherwise only
		/// an error is logged and card stays null.
		/// </summary>
		public void LinkToCard()
		{
				ExtraCardConfig config = ExtraCardsConfig.Instance.GetConfigBySKU(sku);

				card = ExtraCardsConfig.Instance.GetCardByUID(config.UID);
				if (card != null)
				{
						card = (UnityEngine.Object.Instantiate(card.gameObject) as GameObject).GetComponent<Card>();
						card.deck = GameController.Instance.CurrentDeck;
						card.viewObj = gameObject;
						Counter = card.Counter;
				} else
				{
						DebugUtils.LogError("No Extra card with uid " + config.UID);
				}
		}

		/// <summary>
		/// Static, so every extra card view shares one selection.
		/// </summary>
		private static Card selectedCard = null;

		public Card SelectedCard
		{
				get
				{
						return selectedCard;
				}
				set
				{
						// Assigning the current card again does nothing. Otherwise the old card's
						// view closes its popup and the new card's view opens its own, each found
						// through the card's viewObj.
						if (value != selectedCard)
						{
								if (selectedCard != null)
								{
										selectedCard.viewObj.GetComponent<CardViewExtraController>().OnCardDeselected(selectedCard);
								}
								selectedCard = value;
								if (selectedCard != null)
								{
										selectedCard.viewObj.GetComponent<CardViewExtraController>().OnCardSelected(selectedCard);
								}
						}
				}
		}

		public static Card GetSelectedCard()
		{
				return selectedCard;
		}

		/// <summary>
		/// With no selection, the swapped card becomes selected. Otherwise the selection stays, and
		/// its popup is closed if a different card arrives or this view's popup is open, and
		/// reopened if the same card arrives while this view's popup is closed.
		/// </summary>
		public void CardSwapped(Card c)
		{
				if (selectedCard == null)
				{
						SelectedCard = c;
						return;
				}
				if (c != selectedCard)
				{
						selectedCard.viewObj.GetComponent<CardViewExtraController>().OnCardDeselected(selectedCard);
				} else if (infoPopup.activeSelf)
				{
						selectedCard.viewObj.GetComponent<CardViewExtraController>().OnCardDeselected(selectedCard);
				} else
				{
						selectedCard.viewObj.GetComponent<CardViewExtraController>().OnCardSelected(selectedCard);
				}
		}

		public void SM_OnCardClick()
		{
				if (card == null)
				{
						LinkToCard();
				}

				// Clicks are ignored when the counter is zero. In real-time multiplayer, they are
				// also ignored once the game's extra-card limit is reached or its protocol version
				// is below 5233.
				if ((GameController.IsMultiplayerRealTime() && (GameController.Instance.countUsedExtraCard >= NetworkController.Instance.currentGame.maxExtraCardsCount || NetworkController.Instance.currentGame.protocolVersion < 5233)) || Counter == 0)
						return;

				// The component lookup resolves back to this same object, which is passed as the
				// clicked view.
				card.SM_OnCardClick(gameObject.GetComponent<CardViewExtraController>().gameObject);
		}

		public void SM_OnCardDoubleClick()
		{
				if (card == null)
				{
						LinkToCard();
				}
				card.SM_OnCardDoubleClick(gameObject.GetComponent<CardViewExtraController>().gameObject);
		}

		public void SM_OnCardPressAndHold()
		{
				if (card == null)
				{
						LinkToCard();
				}
				card.SM_OnCardPressAndHold(gameObject.GetComponent<CardViewExtraController>().gameObject);
		}

		public void SM_OnCardMouseOver()
		{
				if (card == null)
				{
						LinkToCard();
				}
				card.SM_OnExtraCardMouseOver(gameObject);
		}

		public void SM_OnCardMouseOut()
		{
				if (card == null)
				{
						LinkToCard();
				}
				card.SM_OnExtraCardMouseOut(gameObject);
		}

		public void OnCardSelected(Card c)
		{
				if (card != c)
						return;

				infoPopup.SetActive(true);
				// The popup starts near zero scale and grows to full size in 0.1 s. Meanwhile it
				// moves up 210 units in multiplayer or 165 otherwise.
				infoPopup.transform.localScale = new UnityEngine.Vector3(0.0001f, 0.0001f, 0.0001f);
				labelName.text = Localization.Localize(card.info.displayName) + " (" + Counter.ToString() + ")";
				labelType.text = Localization.Localize(card.info.unitType);

				if (infoPopup.GetComponent<TweenScale>() != null)
				{
						infoPopup.GetComponent<TweenScale>().ResetToBeginning();
				}
				if (GameController.IsMultiplayer())
				{
						TweenPosition.Begin(infoPopup, 0.1f, UnityEngine.Vector3.up * 210);

				} else
				{
						TweenPosition.Begin(infoPopup, 0.1f, UnityEngine.Vector3.up * 165);
				}

				TweenScale ts = TweenScale.Begin(infoPopup, 0.1f, new UnityEngine.Vector3(1f, 1f, 1f));
				// Added as one-shot, so the handler runs once after this scale tween and is then
				// dropped.
				EventDelegate.Add(ts.onFinished, OnTweenPositionFinished, true);
		}

		public void OnCardDeselected(Card c)
		{
				if (card != c)
						return;

				// Resetting the scale tween before hiding makes the next open start from the
				// tween's beginning.
				if (infoPopup.GetComponent<TweenScale>() != null)
				{
						infoPopup.GetComponent<TweenScale>().ResetToBeginning();
				}

				infoPopup.SetActive(false);
		}

		void OnTweenPositionFinished()
		{
				// Every widget under the popup is marked changed so it updates at the tween's
				// final scale.
				UIWidget[] sprites = infoPopup.GetComponentsInChildren<UIWidget>();

				foreach (var item in sprites)
				{
						item.MarkAsChanged();
				}
		}
}
