/*
 * Fills a popup with the localized name and description from InfoData. The image loads only when a
 * path is given and imageTexture is assigned, and then it takes its pixel size.
 */
using UnityEngine;

public class ControllInfoPopup : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDescription;
	public UITexture imageTexture;
	
	public void Setup(InfoData infoData)
	{
		labelName.text = Localization.Localize(infoData.Name);
		labelDescription.text = Localization.Localize(infoData.Description);
        if (!string.IsNullOrEmpty(infoData.ImageTexture) && imageTexture != null)
        {
            imageTexture.mainTexture = ResourcesHelper.Load(infoData.ImageTexture) as Texture2D;
            imageTexture.MakePixelPerfect();
        }

	}

}
