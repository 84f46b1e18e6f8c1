/*
 * Shows or hides unit health huds and balloons in response to presses, drags and game events. A
 * press schedules IM_ShowInfo after showInfoDelay seconds, or at once when forced, through Unity's
 * Invoke. Releasing or dragging cancels that and hides the info unless a live, selected unit or a
 * selected card keeps it up. The static entry points reach the component through the instance
 * stored in Awake.
 */
using System;
using UnityEngine;

public class SmallInfoManager : MonoBehaviour
{
	private static SmallInfoManager instance;

	public float showInfoDelay = 0.5f;

	private void Awake()
	{
		if (instance != null)
		{
			DebugUtils.Log("GameController can be only 1");
		}
		
		instance = this;
	}
	
	private void OnEnable()
	{
		EventBus.AddListener(EventId.HideAllInfo, new Callback<BaseUnit>(HideUnitInfo));
		EventBus.AddListener(EventId.PlaceCardToBoard, new Callback<Card>(HideUnitInfo));
		EventBus.AddListener(EventId.SelectedCard, new Callback<Card>(CardSelected));
	}

	private void OnDisable()
	{
		EventBus.RemoveListener(EventId.HideAllInfo, new Callback<BaseUnit>(HideUnitInfo));
		EventBus.RemoveListener(EventId.PlaceCardToBoard, new Callback<Card>(HideUnitInfo));
		EventBus.RemoveListener(EventId.SelectedCard, new Callback<Card>(CardSelected));
	}

	/// <summary>
	/// On HideAllInfo the info stays visible while GameController still has a selected unit that is
	/// alive; otherwise it is hidden.
	/// </summary>
	private void HideUnitInfo(BaseUnit s)
	{
		if ((GameController.Instance.SelectedUnit != null) && !GameController.Instance.SelectedUnit.IsDead && GameController.Instance.SelectedUnit.IsSelected)
		{
			IM_ShowInfo();
		}
		else
		{
			HideUnitInfo();
		}
	}

	/// <summary>
	/// Placing a card on the board shows the info rather than hiding it.
	/// </summary>
	private void HideUnitInfo(Card card)
	{
		IM_ShowInfo();
	}

	private void CardSelected(Card card)
	{
		HideUnitInfo();
	}

	public static void OnPress(bool isPressed)
	{
		OnPress(isPressed, false);
	}
	
	public static void OnPress(bool isPressed, bool isForce)
	{
		// Returns quietly when no instance has woken yet.
		if (SmallInfoManager.instance == null)
		{
			return;
		}

		if (isPressed)
		{
			// Invoke finds the method by its name string, so renaming IM_ShowInfo would also break
			// the CancelInvoke calls.
			SmallInfoManager.instance.Invoke("IM_ShowInfo", !isForce ? SmallInfoManager.instance.showInfoDelay : 0f);
		}
		else
		{
			SmallInfoManager.instance.CancelInvoke("IM_ShowInfo");
			if (((GameController.Instance.SelectedUnit == null) || GameController.Instance.SelectedUnit.IsDead || !GameController.Instance.SelectedUnit.IsSelected) && (GameController.Instance.SelectedCard == null))
			{
				SmallInfoManager.instance.HideUnitInfo();
			}
		}
	}

	public static void OnDrag(Vector2 delta)
	{
		if (SmallInfoManager.instance == null)
		{
			return;
		}

        SmallInfoManager.instance.CancelInvoke("IM_ShowInfo");
		if (((GameController.Instance.SelectedUnit == null) || GameController.Instance.SelectedUnit.IsDead || !GameController.Instance.SelectedUnit.IsSelected) && (GameController.Instance.SelectedCard == null))
		{
            SmallInfoManager.instance.HideUnitInfo();
		}
	}

    void IM_ShowInfo()
	{
        BaseUnit.SetHealthHudVisibility(true);
		BaseUnit.ShowBalloons(true);
	}

	void HideUnitInfo()
	{
        BaseUnit.SetHealthHudVisibility(false);
		BaseUnit.ShowBalloons(false);
	}
}
