// Stand-in for NGUI's SpringPosition: springs its object's position (local, or world when worldSpace is set) to a
// target as frames pass, calling onUpdate (the game's addition) each frame, then fires onFinished and disables itself.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished ();
	public delegate void OnUpdate (SpringPosition spring);

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public OnFinished onFinished;
	public OnUpdate onUpdate;

	void Update ()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Transform trans = transform;
		Vector3 pos = worldSpace ? trans.position : trans.localPosition;
		pos = NGUIMath.SpringLerp(pos, target, strength, delta);
		bool done = (pos - target).sqrMagnitude < 0.01f;
		if (done) pos = target;

		if (worldSpace) trans.position = pos;
		else trans.localPosition = pos;

		if (onUpdate != null) onUpdate(this);

		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>Starts (or retargets) the spring of the object towards the position.</summary>
	static public SpringPosition Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
