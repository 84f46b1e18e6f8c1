/*
 * Shows a product's price as a coin label with its icon and a premium label, with an optional "or"
 * label between them, and hides each part whose price is zero. SetLabel stores the product and
 * quantity, multiplies both costs by the quantity, fills the texts and calls DrawTags, which
 * toggles the parts and asks the table layout to reposition. OnEnable redraws from the stored
 * state.
 */
using UnityEngine;

public class PricingLabel : MonoBehaviour
{
  const string LABEL_VIP_CORRECTION_FORMAT = "[-]{0}";
  public UILabel labelCommon;
  public UILabel labelVIP;
  public UILabel labelOr;
  public UISprite spriteCommon;
  public bool isCentered;
  public UITablePositioned layout;

  int _priceCommon;
  Product _product;
  /// <summary>
  /// Starts non-zero, so before any SetLabel call the premium label stays visible.
  /// </summary>
  double _pricePremium = 25;
  int _quantity = 1;

  void Awake()
  {
    layout = gameObject.GetComponent<UITablePositioned>();
  }

  void OnEnable()
  {
    DrawTags();
  }

  public void DrawTags()
  {
    // Inactive objects are skipped; OnEnable draws them later from the stored prices.
    if (!gameObject.activeInHierarchy) return;

    labelCommon.gameObject.SetActive(_priceCommon != 0);
    spriteCommon.gameObject.SetActive(_priceCommon != 0);
    if (labelOr)
    {
      labelOr.gameObject.SetActive(_priceCommon != 0 && _pricePremium != 0);
    }

    labelVIP.gameObject.SetActive(_pricePremium != 0);

    layout.repositionNow = true;
  }

  public void SetLabel(Product p_product)
  {
    SetLabel(p_product, 1);
  }

  public void SetLabel(Product p_product, int p_quantity)
  {
    _quantity = p_quantity;

    _product = p_product;
    _priceCommon = _product.coinCost * _quantity;
    // The absolute value is shown, so -50 appears as 50; the visibility checks only test for zero.
    labelCommon.text = Mathf.Abs(_priceCommon).ToString();
    
    _pricePremium = _product.premiumCost * _quantity;

    if (Platform.IsAndroid())
    {
      // On Android the price label is rebuilt from priceForVIP through the localized currency
      // formatter, replacing any label set before.
      _product.priceLabel = StringFormatter.GetCurrencyLocalizedString("Key_1337", _product.priceForVIP, 0);
    }

    if (_product.priceForVIP == 0)
    {
      labelVIP.text = string.Empty;
    }
    else if (!string.IsNullOrEmpty(_product.priceLabel))
    {
      labelVIP.rtlMode = NGUIText.RTLMode.OFF;
      labelVIP.text = FormatLabelText(_product.priceLabel);
    }
    else
    {
      labelVIP.text = string.Empty;
    }

    DrawTags();
  }

  /// <summary>
  /// An owned product has no price to show: every price part is hidden.
  /// </summary>
  public void Owned()
  {
    labelCommon.gameObject.SetActive(false);
    spriteCommon.gameObject.SetActive(false);
    if (labelOr)
    {
      labelOr.gameObject.SetActive(false);
    }
    labelVIP.gameObject.SetActive(false);
  }

  public string FormatLabelText(string p_label)
  {
    int firstInvariant = p_label.IndexOfAny(("!@#$%^&*(){}[],<>.+-+*.№%:;?1234567890-_/\\$").ToCharArray());
    int lastInvariant = p_label.LastIndexOfAny(("!@#$%^&*(){}[],<>.+-+*.№%:;?1234567890-_/\\$").ToCharArray());
    string invariant = p_label.Substring(firstInvariant, lastInvariant - firstInvariant + 1);

    p_label = p_label.Replace(invariant, string.Empty);
    p_label = string.Format(LABEL_VIP_CORRECTION_FORMAT, p_label);
    // Moves the span from the first to the last digit or symbol to the end, after the format
    // prefix. For example, "USD 4.99" gives the span "4.99" and leaves "USD ", so the result is
    // "[-]USD 4.99".
    p_label = p_label.Insert(p_label.Length, invariant);
    return p_label;
  }
}
