/*
 * Shows one card's icon, name and counts in a profile view. Setup stores the card, looks up its
 * extra-card config by SKU and sets the icon. RedrawCard then fetches the shop's current copy of
 * the card by the config's SKU and either refreshes the labels or hides the object when the shop
 * has no such card.
 */
using UnityEngine;

public class ProfileCard : MonoBehaviour
{
  public UISprite icon;
  public UILabel owned;
  public UILabel inUse;
  public UILabel avaliable;
  public UILabel nameLabel;

  ExtraCardConfig _powerCardConfigTable = null;
  CardProfile _cardProfile = null;

  public void Setup (CardProfile p_powerCard)
  {
    _cardProfile = p_powerCard;
    _powerCardConfigTable = ExtraCardsConfig.Instance.GetConfigBySKU(_cardProfile.sku);
    SetIcon ();

    RedrawCard ();
  }

  public void Refresh()
  {
    avaliable.text = _cardProfile.Available.ToString();
    inUse.text = _cardProfile.Counter.ToString();
    // The owned count is the sum: 3 available and 2 in use show 5.
    owned.text = (_cardProfile.Available + _cardProfile.Counter).ToString();

    nameLabel.gameObject.GetComponent<UILocalize>().key = _powerCardConfigTable.Name;
    nameLabel.gameObject.GetComponent<UILocalize>().Localize();
  }

  public void RedrawCard()
  {
    if (_powerCardConfigTable != null) 
    {
      _cardProfile = ShopController.Instance.FindCardBySKU(_powerCardConfigTable.SKU);

      if (_cardProfile != null)
      {
        Refresh ();
        icon.material.SetColor("_Color", TeamHelper.GetTeamColor (Team.TEAM_1));
      }
      else
      {
        gameObject.SetActive(false);
      }
    }

  }


  void SetIcon ()
  {
    // iconName holds an atlas name and a sprite name joined by a colon; part 0 picks the atlas and
    // part 1 the sprite.
    icon.atlas = AtlasKeeper.Instance.GetAtlas(_powerCardConfigTable.iconName.Split (new char [] {':'}) [0]);
    icon.spriteName = _powerCardConfigTable.iconName.Split (new char [] {':'}) [1];
  }

  void OnPress()
  {
    Message.Send<string>(ShopEvent.CARD_PRESSED, _cardProfile.sku);
  }
}
