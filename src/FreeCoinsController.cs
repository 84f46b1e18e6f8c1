/*
 * Opens Tapjoy video ads or the offer wall for the shared currency ID. The collider is switched
 * off while a video is requested. It comes back on when a URL-opened event arrives or the object
 * is enabled again.
 */
using UnityEngine;

public class FreeCoinsController : MonoBehaviour
{
	public bool isSimpleOffer = true;

	BoxCollider box;

	void Awake()
	{
		box = gameObject.GetComponent<BoxCollider>();
	}

	void OnEnable()
	{
		ClientCommandQueue.AddEvent(ClientProcessingEvents.HandleUrlOpened, ActivateCollider);
		if (box != null)
		{
			box.enabled = true;
		}
	}

	void OnDisable()
	{
		ClientCommandQueue.RemoveEvent(ClientProcessingEvents.HandleUrlOpened, ActivateCollider);
	}

	void ActivateCollider()
	{
		if (box != null)
		{
			box.enabled = true;
		}
	}

	public void SM_ShowTapJoyVideo()
	{
        TapjoyPlugin.GetFullScreenAdWithCurrencyID(TapjoyPluginController.CurrencyID);
		if (box != null)
		{
			box.enabled = false;
		}
	}

	public void SM_ShowTapJoyOfferwall()
	{
        TapjoyPlugin.ShowOffersWithCurrencyID(TapjoyPluginController.CurrencyID, false);
	}
}
