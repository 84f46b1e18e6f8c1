/*
 * When a card view is dropped here and GameController accepts input, removes its card from its
 * deck by discarding it.
 */
using UnityEngine;

public class TrashController : MonoBehaviour
{
	void OnDrop(GameObject go)
	{
		CardViewController c = go.GetComponent<CardViewController>();
		if(c != null && GameController.Instance.CheckInput())
		{
			c.card.deck.Discard(c.card);
		}
	}
}
