/*
 * Builds a scrollable grid of card items from the shop's current card list and filters it by
 * rarity and availability. On enable it subscribes to the language-change and card-generation
 * events, rebuilds the grid at once and asks the shop to fetch cards from the server; both
 * subscriptions are dropped on disable. Initiate clears the old items and instantiates one prefab
 * per card whose SKU has an extra-card config, then UpdateTable applies the filter flags. Each SM_
 * setter changes one flag and reapplies the filter without rebuilding, and the count of visible
 * cards decides which of the two message objects shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerCardsForm : MonoBehaviour
{
  [SerializeField]

  public UIGrid gridCards;

  [SerializeField]

  public UITable table;

  [SerializeField]

  public UIScrollView panel;

  [SerializeField]

  public GameObject enoughCardsObject;

  [SerializeField]

  public GameObject notEnoughCardsObject;

  [SerializeField]

  public GameObject cardPrefab;

  /// <summary>
  /// When true, a card that passes the rarity filters stays visible only if its IsInUse returns
  /// true.
  /// </summary>
  private bool _showOnlyAvailableCards = false;

  private List<GameObject> _cardItems = new List<GameObject>();
  private bool _showCommonCards = true;
  private bool _showSeldomCards = true;
  private bool _showRareCards = true;

  public void OnEnable ()
  {
    Message.Subscribe(LocEvents.LANGUAGE_CHANGED_EVENT, RedrawForm);
    Message.Subscribe(ShopEvent.CARD_GENERATION_FINISHED, ShopEventCardGenerationFinished);
    RedrawForm ();
    ShopEventCardGenerationFinished ();
  }

  public void OnDisable()
  {
    Message.Unsubscribe(LocEvents.LANGUAGE_CHANGED_EVENT, RedrawForm);
    Message.Unsubscribe(ShopEvent.CARD_GENERATION_FINISHED, ShopEventCardGenerationFinished);
  }
  public void RedrawForm()
  {

    Initiate();
  }

  void ShopEventCardGenerationFinished ()
  {
    ShopController.Instance.GetCardsFromServer();
  }

  void Initiate ()
  {
    // Old items go first; otherwise the rebuilt cards would be added next to the previous set.
    ClearCards ();
    // A null card list counts as empty, which leaves the grid empty and shows the not-enough
    // object.
    CardProfile[] cards = ShopController.Instance.currentCards ?? new CardProfile[0];

    for (int i = 0; i < cards.Length; i++ ) 
    {
      // A card with no config for its SKU gets no item at all, so the filters never count it.
      if(ExtraCardsConfig.Instance.GetConfigBySKU(cards[i].sku) != null)
      {
        GameObject card = (GameObject) Instantiate (cardPrefab);
        card.transform.parent = gridCards.transform;
        card.transform.localPosition = Vector3.zero;
        card.GetComponent<CardPrefab> ().SetCardGroup (cards [i]);

        // Lets a drag that starts on a card scroll the panel.
        card.GetComponent<UIDragScrollView>().scrollView = panel;

        _cardItems.Add (card);
      }
    }

    UpdateTable ();
  }

  public void ClearCards ()
  {
    foreach (GameObject card in _cardItems) 
    {
      card.transform.parent = null;
      GameObject.Destroy (card);
    }

    _cardItems = new List<GameObject>();

    gridCards.Reposition ();

  }

  public void SM_ShowAvailableCards(bool p_show)
  {
    _showOnlyAvailableCards = p_show;
    UpdateTable();
  }

  public void SM_ShowCommonCards(bool p_show)
  {
    _showCommonCards = p_show;
    UpdateTable();
  }

  public void SM_ShowSeldomCards(bool p_show)
  {
    _showSeldomCards = p_show;
    UpdateTable();
  }

  public void SM_ShowRareCards(bool p_show)
  {
    _showRareCards = p_show;
    UpdateTable();
  }

  void UpdateTable()
  {
    int cards = 0;

    foreach (GameObject card in _cardItems)
    {
      var powerCardForm = card.GetComponent<CardPrefab>();
      if (powerCardForm.IsCommon() && _showCommonCards || 
          powerCardForm.IsUncommon() && _showSeldomCards ||
          powerCardForm.IsRare() && _showRareCards)
      {
        card.SetActive (true);
        cards++;

        // A card that passed the rarity test is switched off again and uncounted. For example, a
        // common card not in use, with the common and available-only flags both on, ends inactive
        // and leaves the count unchanged.
        if (_showOnlyAvailableCards && !powerCardForm.IsInUse ())
        {
          card.SetActive (false);
          cards--;
        }
      }
      else
      {
        card.SetActive (false);
      }
    }

    ShowEnoughOrNotEnoughCharges (cards);

    gridCards.Reposition ();

    panel.ResetPosition();

  }

  public void ShowEnoughOrNotEnoughCharges (int p_chargesToShow)
  {
    if (p_chargesToShow > 0) 
    {
      enoughCardsObject.SetActive (true);
      notEnoughCardsObject.SetActive (false);
    }
    else 
    {
      enoughCardsObject.SetActive (false);
      notEnoughCardsObject.SetActive (true);
    }
  }
}
