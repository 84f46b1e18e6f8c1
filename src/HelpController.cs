/*
 * Shows a help balloon over this object while a static help mode is on, and turns clicks on that
 * balloon into card-info or control-info popups. Everything is driven by event bus listeners
 * registered in OnEnable: one event builds the balloon, several others tear it down, and tile and
 * balloon clicks are answered only by the instance they concern. Building runs in two passes: the
 * first clears the game's card selection and schedules a named method by Invoke, and the next pass
 * instantiates the balloon. The balloon gets a child whose collider copies this object's, and this
 * object's own collider and button are switched off until the balloon is destroyed.
 */
using System;
using UnityEngine;

public class HelpController : MonoBehaviour
{
	/// <summary>
	/// The setter only acts when the value changes. While help is active it shows or hides an
	/// existing balloon to match; otherwise it just stores the value, which IM_OnActivateHelp
	/// applies when it ends.
	/// </summary>
	public bool CanActiveteBalloon
	{
		get
		{
			return this.canActivateBalloon;
		}
		set
		{
			if (this.canActivateBalloon != value)
			{
				this.canActivateBalloon = value;
				if (HelpController.isHelpActive && this.canActivateBalloon && this.balloon != null)
				{
					this.balloon.SetActive(true);
				}
				else if (HelpController.isHelpActive && !this.canActivateBalloon && this.balloon != null)
				{
					this.balloon.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Because isHelpActive is static, an object enabled while help is already on builds its
	/// balloon at once.
	/// </summary>
	private void OnEnable()
	{
		EventBus.AddListener(StringResolver.Resolve(1168672785), new Callback(this.IM_OnActivateHelp));
		EventBus.AddListener(StringResolver.Resolve(1168672824), new Callback(this.DeactivateHelp));
		EventBus.AddListener(StringResolver.Resolve(1168681526), new Callback(this.DeactivateHelp));
		EventBus.AddListener(StringResolver.Resolve(1168689178), new Callback(this.DeactivateHelp));
		EventBus.AddListener(StringResolver.Resolve(1168689225), new Callback(this.DeactivateHelp));
		EventBus.AddListener<Tile>(StringResolver.Resolve(1168689568), new Callback<Tile>(this.OnTileClicked));
		EventBus.AddListener<GameObject>(StringResolver.Resolve(1168696617), new Callback<GameObject>(this.OnBalloonClicked));
		EventBus.AddListener(StringResolver.Resolve(1168673756), new Callback(this.UpdateBalloonDepth));
		EventBus.AddListener(StringResolver.Resolve(1168673718), new Callback(this.DeactivateHelp));
		EventBus.AddListener(StringResolver.Resolve(1168673911), new Callback(this.DeactivateHelp));
		if (HelpController.isHelpActive)
		{
			this.IM_OnActivateHelp();
		}
	}

	/// <summary>
	/// Teardown leaves isHelpActive and selectionCleared as they are, so help stays on for other
	/// instances. If this object is re-enabled during help, it skips the selection-clearing pass.
	/// </summary>
	private void OnDisable()
	{
		EventBus.RemoveListener(StringResolver.Resolve(1168672785), new Callback(this.IM_OnActivateHelp));
		EventBus.RemoveListener(StringResolver.Resolve(1168672824), new Callback(this.DeactivateHelp));
		EventBus.RemoveListener(StringResolver.Resolve(1168681526), new Callback(this.DeactivateHelp));
		EventBus.RemoveListener(StringResolver.Resolve(1168689178), new Callback(this.DeactivateHelp));
		EventBus.RemoveListener(StringResolver.Resolve(1168689225), new Callback(this.DeactivateHelp));
		EventBus.RemoveListener<Tile>(StringResolver.Resolve(1168689568), new Callback<Tile>(this.OnTileClicked));
		EventBus.RemoveListener<GameObject>(StringResolver.Resolve(1168696617), new Callback<GameObject>(this.OnBalloonClicked));
		EventBus.RemoveListener(StringResolver.Resolve(1168673756), new Callback(this.UpdateBalloonDepth));
		EventBus.RemoveListener(StringResolver.Resolve(1168673718), new Callback(this.DeactivateHelp));
		EventBus.RemoveListener(StringResolver.Resolve(1168673911), new Callback(this.DeactivateHelp));
		this.DestroyBalloon();
	}

	private void IM_OnActivateHelp()
	{
		HelpController.isHelpActive = true;
		// First pass: clear the selection, mark it cleared and return without building. The
		// balloon is only built when this method runs again with selectionCleared true.
		if (!this.selectionCleared)
		{
			GameController.Instance.SelectedCard = null;
			GameController.Instance.ResetSelection();
			this.selectionCleared = true;
			base.Invoke(StringResolver.Resolve(1168696634), 0.06f);
			return;
		}
		// If this object has a child widget that its panel reports as not visible, no balloon is
		// built, though help stays flagged active.
		if (base.gameObject.GetComponentInChildren<UIWidget>() != null && !UIPanel.Find(base.gameObject.transform).IsVisible(base.gameObject.GetComponentInChildren<UIWidget>()))
		{
			return;
		}
		// Without a target the balloon sits at this object's x and y with z zeroed, plus offset:
		// position (100, 50, 3) with offset (0, 40, 0) gives (100, 90, 0).
		if (this.target == null)
		{
			this.balloon = (UnityEngine.Object.Instantiate(this.helpBalloon, new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, 0f) + this.offset, new Quaternion(0f, 0f, 0f, 1f)) as GameObject);
		}
		else
		{
			// With a target the balloon spawns on it, and a UIFollow2 on the balloon is pointed at
			// that target.
			this.balloon = (UnityEngine.Object.Instantiate(this.helpBalloon, this.target.position, new Quaternion(0f, 0f, 0f, 1f)) as GameObject);
			if (this.balloon.GetComponent<UIFollow2>() != null)
			{
				this.balloon.GetComponent<UIFollow2>().target = this.target;
			}
		}
		// The new child copies this object's transform so it covers the same area and can take its
		// clicks.
		GameObject gameObject = NGUITools.AddChild(this.balloon);
		gameObject.transform.position = base.gameObject.transform.position;
		gameObject.transform.rotation = base.gameObject.transform.rotation;
		gameObject.transform.localScale = base.gameObject.transform.localScale;
		if (gameObject.GetComponent<UIWidget>() == null)
		{
			gameObject.AddComponent<UIWidget>();
		}
		// The collider is copied, and the original is disabled so clicks land on the balloon's
		// child rather than on this object.
		if (base.gameObject.GetComponent<BoxCollider>() != null)
		{
			gameObject.AddComponent<BoxCollider>().center = base.gameObject.GetComponent<BoxCollider>().center;
			gameObject.GetComponent<BoxCollider>().size = base.gameObject.GetComponent<BoxCollider>().size;
			base.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			UIWidget component = base.gameObject.GetComponent<UIWidget>();
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			if (component != null)
			{
				// Center and size are the midpoints and spans of the widget's corners: dimensions
				// (-50, -20, 50, 20) give center (0, 0) and size (100, 40).
				Vector4 drawingDimensions = component.drawingDimensions;
				boxCollider.center = new Vector3((drawingDimensions.x + drawingDimensions.z) * 0.5f, (drawingDimensions.y + drawingDimensions.w) * 0.5f);
				boxCollider.size = new Vector3(drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
			}
			else
			{
				// Fallback: use the bounds of all widgets under this transform, flattened to zero
				// depth.
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(base.gameObject.transform, true);
				boxCollider.center = bounds.center;
				boxCollider.size = new Vector3(bounds.size.x, bounds.size.y, 0f);
			}
		}
		// A click on the child sends the named message to the balloon.
		gameObject.AddComponent<UIButtonMessage>().functionName = StringResolver.Resolve(1168696594);
		gameObject.GetComponent<UIButtonMessage>().target = this.balloon;
		if (base.gameObject.GetComponent<UIButton>() != null)
		{
			base.gameObject.GetComponent<UIButton>().enabled = false;
		}
		// The tween runs from the balloon's spawn position to 10 units above it.
		if (this.balloon.GetComponent<TweenPosition>() != null)
		{
			this.balloon.GetComponent<TweenPosition>().from = this.balloon.transform.position;
			this.balloon.GetComponent<TweenPosition>().to = this.balloon.transform.position + new Vector3(0f, 10f, 0f);
		}
		// The prefab's name decides the HUD container. In the other branch, local z is zeroed
		// after reparenting.
		if (this.helpBalloon.name == StringResolver.Resolve(1168696805) || this.helpBalloon.name == StringResolver.Resolve(1168696826))
		{
			this.balloon.transform.parent = HUDRoot.helpBalloonContainerForUnits.transform;
		}
		else
		{
			this.balloon.transform.parent = HUDRoot.helpBalloonContainerForControles.transform;
			this.balloon.transform.localPosition = new Vector3(this.balloon.transform.localPosition.x, this.balloon.transform.localPosition.y, 0f);
		}
		// Visibility is applied last, so a balloon built while CanActiveteBalloon is false exists
		// but stays hidden until the property turns true.
		this.UpdateBalloonDepth();
		this.balloon.SetActive(this.CanActiveteBalloon);
	}

	/// <summary>
	/// Only direct children of the balloon get the depth; deeper descendants keep theirs.
	/// </summary>
	private void UpdateBalloonDepth()
	{
		if (this.widgetForTakingDepth != null && this.balloon != null)
		{
			for (int i = 0; i < this.balloon.transform.childCount; i++)
			{
				UIWidget component = this.balloon.transform.GetChild(i).gameObject.GetComponent<UIWidget>();
				if (component != null)
				{
					component.depth = this.widgetForTakingDepth.depth;
				}
			}
		}
	}

	private void DeactivateHelp()
	{
		// In the tutorial's unit-info step, deactivation is refused unless the tutorial allows it.
		// Both flags and the balloon are then left untouched.
		if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID && !TutorialAI.Instance.canDeactivateHelp)
		{
			return;
		}
		// Clearing selectionCleared makes the next activation clear the selection again.
		HelpController.isHelpActive = false;
		this.selectionCleared = false;
		if (this.balloon != null)
		{
			// When the balloon follows the target, any TweenPosition on the target is removed with
			// it.
			if (this.balloon.GetComponent<UIFollow2>() != null && this.target.gameObject.GetComponent<TweenPosition>() != null)
			{
				UnityEngine.Object.Destroy(this.target.gameObject.GetComponent<TweenPosition>());
			}
			if (base.gameObject.GetComponent<BoxCollider>() != null)
			{
				base.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			if (base.gameObject.GetComponent<UIButton>() != null)
			{
				base.gameObject.GetComponent<UIButton>().enabled = true;
			}
			UnityEngine.Object.Destroy(this.balloon);
		}
	}

	/// <summary>
	/// Does the same cleanup as DeactivateHelp but keeps both flags, since it only removes this
	/// instance's balloon.
	/// </summary>
	private void DestroyBalloon()
	{
		if (this.balloon != null)
		{
			if (this.balloon.GetComponent<UIFollow2>() != null && this.target.gameObject.GetComponent<TweenPosition>() != null)
			{
				UnityEngine.Object.Destroy(this.target.gameObject.GetComponent<TweenPosition>());
			}
			if (base.gameObject.GetComponent<BoxCollider>() != null)
			{
				base.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			if (base.gameObject.GetComponent<UIButton>() != null)
			{
				base.gameObject.GetComponent<UIButton>().enabled = true;
			}
			UnityEngine.Object.Destroy(this.balloon);
		}
	}

	/// <summary>
	/// Every instance receives each tile click. Only the one whose own BaseUnit stands on the tile
	/// opens card info, and other units are ignored.
	/// </summary>
	private void OnTileClicked(Tile tile)
	{
		if (!HelpController.isHelpActive)
		{
			return;
		}
		BaseUnit baseUnit = tile.GetUnit();
		if (baseUnit != null)
		{
			if (baseUnit == base.gameObject.GetComponent<BaseUnit>())
			{
				// In the tutorial's unit-info step, the unit standing on the action's destination
				// point does not open info.
				if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID && baseUnit.GetTile().Location.Equals(TutorialAI.Instance.CurrentAction.destinationPoint))
				{
					return;
				}
				HUD.ActivateCardInfo(baseUnit);
			}
		}
		else
		{
			// An empty tile rebroadcasts an event this class answers with DeactivateHelp, so help
			// is turned off.
			EventBus.Broadcast(StringResolver.Resolve(1168672824));
		}
	}

	/// <summary>
	/// Every instance hears this event, so it acts only if the clicked object is its own balloon.
	/// </summary>
	private void OnBalloonClicked(GameObject clicked)
	{
		if (clicked == this.balloon)
		{
			if (this.target != null)
			{
				// A target's parent is checked, in order, for a unit, then a
				// CardViewExtraController card, then a Card reached through its UIButtonMessage
				// target.
				if (this.target.parent.GetComponent<BaseUnit>() != null)
				{
					BaseUnit component = this.target.parent.GetComponent<BaseUnit>();
					if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID && component.GetTile().Location.Equals(TutorialAI.Instance.CurrentAction.destinationPoint))
					{
						return;
					}
					HUD.ActivateCardInfo(component);
					return;
				}
				else
				{
					if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID)
					{
						return;
					}
					if (this.target.parent.GetComponent<CardViewExtraController>() != null)
					{
						HUD.ActivateCardInfo(this.target.parent.GetComponent<CardViewExtraController>().card);
						return;
					}
					if (this.target.parent.GetComponent<UIButtonMessage>() != null && this.target.parent.GetComponent<UIButtonMessage>().target != null && this.target.parent.GetComponent<UIButtonMessage>().target.GetComponent<Card>() != null)
					{
						HUD.ActivateCardInfo(this.target.parent.GetComponent<UIButtonMessage>().target.GetComponent<Card>());
						return;
					}
				}
			}
			else
			{
				if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID)
				{
					return;
				}
				// Without a target, a configured SpecialInfoPopup wins. Otherwise the ControllInfo
				// component is expected on this object.
				if (base.gameObject.GetComponent<SpecialInfoPopup>() != null && base.gameObject.GetComponent<SpecialInfoPopup>().infoPopup != null)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(base.gameObject.GetComponent<SpecialInfoPopup>().infoPopup) as GameObject;
					PopupStack.Instance.AddPopUp(gameObject, true, base.gameObject.transform.position);
					return;
				}
				if (base.gameObject.GetComponent<ControllInfo>().controlConfig == null)
				{
					return;
				}
				base.gameObject.GetComponent<ControllInfo>().LoadConfig();
				// Empty additionalInfo selects one popup prefab and anything else the other; both
				// are set up with the same data.
				if (string.IsNullOrEmpty(base.gameObject.GetComponent<ControllInfo>().controllInfoData.additionalInfo))
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate(ResourcesHelper.Load(StringResolver.Resolve(1168696788), typeof(GameObject)) as GameObject) as GameObject;
					gameObject2.GetComponentInChildren<ControllInfoPopup>().Setup(base.gameObject.GetComponent<ControllInfo>().controllInfoData);
					PopupStack.Instance.AddPopUp(gameObject2, true, base.gameObject.transform.position);
					return;
				}
				GameObject gameObject3 = UnityEngine.Object.Instantiate(ResourcesHelper.Load(StringResolver.Resolve(1168696764), typeof(GameObject)) as GameObject) as GameObject;
				gameObject3.GetComponentInChildren<ControllInfoPopup>().Setup(base.gameObject.GetComponent<ControllInfo>().controllInfoData);
				PopupStack.Instance.AddPopUp(gameObject3, true, base.gameObject.transform.position);
			}
		}
	}

	/// <summary>
	/// Its name also chooses the container the balloon is parented to.
	/// </summary>
	public GameObject helpBalloon;

	/// <summary>
	/// When set, the balloon spawns on and follows it, and its parent is inspected on click.
	/// </summary>
	public Transform target;

	/// <summary>
	/// The live balloon instance, compared against clicked objects.
	/// </summary>
	private GameObject balloon;

	/// <summary>
	/// Only used when target is null.
	/// </summary>
	public Vector3 offset = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Shared by every instance.
	/// </summary>
	public static bool isHelpActive;

	private bool canActivateBalloon = true;

	/// <summary>
	/// Marks that the first activation pass has run.
	/// </summary>
	private bool selectionCleared;

	/// <summary>
	/// When set, its depth is copied to the balloon's child widgets.
	/// </summary>
	public UIWidget widgetForTakingDepth;
}
