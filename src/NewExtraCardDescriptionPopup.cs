using UnityEngine;

/// <summary>
/// Popup describing one extra (power) card: its localized name and its icon, taken from the card's
/// entry in ExtraCardsConfig.
/// </summary>
public class NewExtraCardDescriptionPopup : MonoBehaviour
{
	public UILabel nameLabel;

	public UISprite icon;

	private ExtraCardConfig config;

	/// <summary>
	/// Fills the popup for the card sold under this SKU. An unknown SKU leaves it as it was.
	/// </summary>
	public void CreateFromResponse(string sku)
	{
		config = ExtraCardsConfig.Instance.GetConfigBySKU(sku);
		if (config == null)
		{
			return;
		}
		nameLabel.text = Localization.Localize(config.Name);
		// The icon name is "atlas:sprite".
		string[] iconParts = config.iconName.Split(':');
		icon.atlas = AtlasKeeper.Instance.GetAtlas(iconParts[0]);
		icon.spriteName = iconParts[1];
	}

	/// <summary>
	/// Keeps the card hidden while the craft animation runs.
	/// </summary>
	public void c9dad71fc8d342af5e9d2523505ccd212()
	{
		nameLabel.gameObject.SetActive(false);
		icon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the card once the craft animation has finished.
	/// </summary>
	public void c984b2a57e0e3588cc04968a82683db0b()
	{
		nameLabel.gameObject.SetActive(true);
		icon.gameObject.SetActive(true);
	}
}
