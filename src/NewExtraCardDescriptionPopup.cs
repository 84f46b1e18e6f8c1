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
}
