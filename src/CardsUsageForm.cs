/*
 * Lists the player's owned cards in a scroll view. On enable it shows either the owned or the
 * empty panel from the shop's current cards, asks the shop for cards from the server, and checks
 * again whenever a card count arrives. Each check that finds owned cards rebuilds the grid: old
 * rows are destroyed and one row is made per owned card.
 */
using System;
using UnityEngine;

public partial class CardsUsageForm : MonoBehaviour
{

	public UIScrollView panel;
	public UIGrid cardsList;
	public GameObject cardInfoPrefab;
	public GameObject cardsOwned;
	public GameObject cardsEmpty;

	/// <summary>
	/// Rows built by FillCardsList, kept so they can be destroyed before the next rebuild.
	/// </summary>
	BetterList<GameObject> cardsInfo = new BetterList<GameObject>();

	void OnEnable()
	{
		CheckEmptyCardsList();
		GetKeepUpdatedWitchCards();
		EventManager.AddListener(EventName.CardCountReceived.ToString(), OnCardCountReceived);
	}

	void OnDisable()
	{
		EventManager.RemoveListener(EventName.CardCountReceived.ToString(), OnCardCountReceived);
	}

	void GetKeepUpdatedWitchCards()
	{
		ShopController.Instance.GetCardsFromServer();
	}

	void OnCardCountReceived()
	{
		CheckEmptyCardsList();
	}

	void FillCardsList()
	{
		ClearCardsList();

		// Only cards the player owns are listed, counting both available and in use.
		CardProfile[] cards = Array.FindAll<CardProfile>(ShopController.Instance.currentCards, cca => cca.Available + cca.Counter > 0);

		foreach (CardProfile c in cards)
		{
			GameObject go = (GameObject)Instantiate(cardInfoPrefab);
			go.transform.parent = cardsList.transform;
			go.transform.localPosition = Vector3.zero;
			ProfileCard cardInfo = go.GetComponent<ProfileCard>();
			cardInfo.Setup(c);

			// Each row is parented to the grid for layout, and dragging the row scrolls the panel.
			go.GetComponent<UIDragScrollView>().scrollView = panel;

			cardsInfo.Add(go);
		}

		// The grid lays out the new rows on its next update.
		cardsList.repositionNow = true;
	}

	public void CheckEmptyCardsList()
	{
		// Same filter as FillCardsList: Available 0 with Counter 2 sums to 2 and counts as owned,
		// while both zero does not.
		CardProfile[] cards = Array.FindAll<CardProfile>(ShopController.Instance.currentCards, cca => cca.Available + cca.Counter > 0);
		if (cards == null || cards.Length == 0)
		{
			cardsEmpty.SetActive(true);
			cardsOwned.SetActive(false);
		} else
		{
			cardsEmpty.SetActive(false);
			cardsOwned.SetActive(true);
			FillCardsList();
		}
	}

	/// <summary>
	/// Destroys the rows built so far.
	/// </summary>
	void ClearCardsList()
	{
		for (int i = 0; i < cardsInfo.size; i++)
		{
			Destroy(cardsInfo[i]);
		}
		cardsInfo.Clear();
	}
}
