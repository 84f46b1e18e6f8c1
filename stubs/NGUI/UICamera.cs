// Stand-in for NGUI's UICamera: the UI event system's state (current touch, hovered object, last hit, fall-through
// object) and the list of UI cameras. No input is read and no physics runs, so a raycast never hits anything.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>A mouse button or a finger: what it pressed, is over and drags, and when it last clicked.</summary>
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject current;
		public GameObject dragged;
		public float clickTime = 0f;
		public bool dragStarted = false;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>The enabled UI cameras, in the order they were enabled.</summary>
	static internal List<UICamera> list = new List<UICamera>();

	/// <summary>The touch whose event is being sent, or null outside event handling.</summary>
	static public MouseOrTouch currentTouch = null;

	/// <summary>The object under the mouse.</summary>
	static public GameObject hoveredObject;

	/// <summary>Receives the events that hit no UI object.</summary>
	static public GameObject fallThrough;

	/// <summary>The last raycast's hit.</summary>
	static public RaycastHit lastHit;

	/// <summary>Seconds a press must last to count as press-and-hold rather than a click (the game's addition).</summary>
	static public float pressAndHoldTime = 0.5f;

	Camera mCam;

	internal Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	/// <summary>The first UI camera's camera.</summary>
	static public Camera mainCamera { get { return list.Count > 0 ? list[0].cachedCamera : null; } }

	/// <summary>Casts a ray through the screen position into the UI. There are no physics colliders to hit here,
	/// so it reports no hit, and lastHit is cleared.</summary>
	static public bool Raycast (Vector3 inPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		lastHit = hit;
		return false;
	}

	void OnEnable () { if (!list.Contains(this)) list.Add(this); }

	void OnDisable () { list.Remove(this); }
}
