/*
 * Keeps a card view's drag state and rest position in step with the game. Drag is re-evaluated on
 * game over, the spell usage form, pause and enemy card hide-state events. On release, the view
 * sits raised if its card is the selected one.
 */
using UnityEngine;

public class CardViewController : MonoBehaviour
{

		public Card card;

		void OnEnable()
		{
				EventManager.AddListener<GameAction>(EventName.LocalGameoverAction.ToString(), OnLocalGameOver);
				EventManager.AddListener<GameAction>("ShowSpellsUsageForm", OnLocalGameOver);
				EventManager.AddListener(EventName.PauseClicked.ToString(), UpdateDrag);
				EventManager.AddListener("EnemyCardHideStateChanged", UpdateDrag);
		}

		void OnDisable()
		{
				EventManager.RemoveListener<GameAction>(EventName.LocalGameoverAction.ToString(), OnLocalGameOver);
				EventManager.RemoveListener<GameAction>("ShowSpellsUsageForm", OnLocalGameOver);
				EventManager.RemoveListener(EventName.PauseClicked.ToString(), UpdateDrag);
				EventManager.RemoveListener("EnemyCardHideStateChanged", UpdateDrag);
		}

		void OnPress(bool pressed)
		{
				if (!pressed)
				{
						if (card == GameController.Instance.SelectedCard)
						{
								// On release the selected card rests 50 units above the origin,
								// and any other card returns to zero.
								transform.localPosition = Vector3.up * 50f;
						} else
						{
								transform.localPosition = Vector3.zero;
						}
				}
		}

		void OnLocalGameOver(GameAction a)
		{
				UpdateDrag();
		}

		void UpdateDrag()
		{
				// Dragging is on only when spell cards remain and the game is multiplayer.
				GetComponent<UIDragObject>().enabled = GameController.Instance.HasSpellCards() && GameController.IsMultiplayer();
		}
}
