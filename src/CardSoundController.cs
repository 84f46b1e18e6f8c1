/*
 * Plays card sounds for the view object this sits on. On each CardSelected event for this view's
 * card, it plays the select sound if that card is now the game's selected card and the unselect
 * sound otherwise. Swap and drop sounds play only on direct calls.
 */
using Audio;
using UnityEngine;

public class CardSoundController : MonoBehaviour
{

		public AudioClip selectSound;
		public AudioClip unSelectSound;
		public AudioClip cardSwapSound;
		public AudioClip dropSound;

		void OnEnable()
		{
				EventManager.AddListener<Card>("CardSelected", OnCardSelected);
		}

		void OnDisable()
		{
				EventManager.RemoveListener<Card>("CardSelected", OnCardSelected);
		}

		void OnCardSelected(Card card)
		{
				// Events within 0.25 s of the current touch's click time are ignored; a click at
				// 10.0 s mutes them until 10.25 s.
				if (UICamera.currentTouch != null && (UICamera.currentTouch.clickTime + 0.25f) > Time.realtimeSinceStartup)
						return;
				if (GameController.Instance.SelectedCard == card)
				{
						if (card.viewObj != null && card.viewObj == gameObject)
						{
								SoundManager.Instance.PlaySound(new Sound(selectSound));
						}
				} else
				{
						if (card.viewObj != null && card.viewObj == gameObject)
						{
								SoundManager.Instance.PlaySound(new Sound(unSelectSound));
						}
				}
		}

		public void OnCardSwap()
		{
				SoundManager.Instance.PlaySound(new Sound(cardSwapSound));
		}

		public void PlayDropSound()
		{
				SoundManager.Instance.PlaySound(new Sound(dropSound));
		}
}
