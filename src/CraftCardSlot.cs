/*
 * Places a dragged or clicked craft card into this slot. It reparents and resizes the card, plays
 * its move sound, clears its effects, sends its sku through "Select Craft Card" and lowers its
 * panel depth by one.
 */
using UnityEngine;

public class CraftCardSlot : MonoBehaviour
{
	public void OnDrop(GameObject go)
	{
		PlaceCard(go);

	}

	public void PlaceCard(GameObject go)
	{
		var card = go.GetComponent<DragableCraftCard>();
		if (card != null && card.CanBeDropped)
		{
			if (card.view != null)
			{
				card.view.PlayMoveSound();
			}
			var goTransform = card.transform;
			goTransform.gameObject.collider.enabled = true;
			goTransform.parent = null;

			goTransform.parent = transform;
			goTransform.position = transform.position;

			goTransform.collider.GetComponent<BoxCollider>().size = new Vector3(120f, 160f, 18f);
			goTransform.localScale = new Vector3(0.9f, 0.9f, 1);

			card.DestoryFX();
			EventManager.Send("Select Craft Card", card.Card.sku);

			goTransform.gameObject.GetComponent<UIPanel>().depth -= 1;
		}
	}


}
