using UnityEngine;


/// <summary>
/// Broadcasts eventName to target when a drag on the scroll view on this object ends with the
/// spring panel pulled back by at least deltaForUpdate.
/// </summary>
public class ListUpdater : MonoBehaviour
{

	public GameObject target;	// Game object to send the call
	public string eventName;	// Name of the method to send
	public float deltaForUpdate = 50f;

	private	UIScrollView scrollView = null;	// Scrollview's cache



	/// <summary>
	/// Call OnDragFinished from Scroll View
	/// </summary>
	private void OnEnable()
	{
		// Awake runs before the first OnEnable, so the cache is set here; without a UIScrollView
		// nothing is ever subscribed.
		if (scrollView != null)
		{
			scrollView.onDragFinished += OnDragFinished;
		}
	}


	/// <summary>
	/// Stop listen OnDragFinished from Scroll View
	/// </summary>
	private void OnDisable()
	{
		if (scrollView != null)
		{
			scrollView.onDragFinished -= OnDragFinished;
		}
	}


	/// <summary>
	/// Cache scroll view widget
	/// </summary>
	private void Awake()
	{
		scrollView = gameObject.GetComponent<UIScrollView>();
	}


	void Start()
	{

	}


	void Update()
	{

	}


	/// <summary>
	/// Handler OnDragFinished Scroll View event
	/// </summary>
	private void OnDragFinished()
	{
		SpringPanel sp = gameObject.GetComponent<SpringPanel>();

		if (sp != null)
		{
			if (sp.enabled)
			{
				// Positive when the spring target lies above the current position, e.g. target 120
				// and position 40 give 80, which passes the default 50.
				float delta = sp.target.y - gameObject.transform.localPosition.y;
				
				if (delta >= deltaForUpdate)
				{
					if (!string.IsNullOrEmpty(eventName) && (target != null))
					{
						target.BroadcastMessage(eventName);
					}
				}
			}
		}
	}



}
