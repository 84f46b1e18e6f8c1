/*
 * Eases a transform's rotation toward the target Euler angles each frame, in world or local space,
 * then snaps to the target, calls onFinished and the optional SendMessage receiver, and disables
 * itself. Play adds the component if needed, sets target and strength, and turns it back on.
 * mThreshold is measured once per run, on the first Update while it is zero, as 0.1% of the gap
 * between target and current Euler angles. Any frame that ends with the gap at or below it
 * finishes the run.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Spring Rotation")]
public class SpringRotation : MonoBehaviour
{
	public delegate void OnFinished(SpringRotation spring);

	public bool worldSpace;

	public bool ignoreTimeScale;

	public Vector3 target = Vector3.zero;

	public float strength = 10f;

	public GameObject eventReceiver;

	public string callWhenFinished;

	public OnFinished onFinished;

	private Transform mTrans;

	private float mThreshold;

	private void Start()
	{
		mTrans = base.transform;
	}

	private void Update()
	{
		float deltaTime = ((!ignoreTimeScale) ? Time.deltaTime : RealTime.deltaTime);
		if (worldSpace)
		{
			if (mThreshold == 0f)
			{
				// Example: from (0,0,0) toward (0,90,0) the gap is 90, so the spring finishes once
				// the remaining gap is at most 0.09. A zero starting gap leaves the threshold at 0
				// and finishes on the first frame.
				mThreshold = (target - mTrans.rotation.eulerAngles).magnitude * 0.001f;
			}
			mTrans.rotation = NGUIMath.SpringLerp(mTrans.rotation, Quaternion.Euler(target), strength, deltaTime);
			if (!(mThreshold < (target - mTrans.rotation.eulerAngles).magnitude))
			{
				mTrans.rotation = Quaternion.Euler(target);
				if (onFinished != null)
				{
					onFinished(this);
				}
				if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				{
					eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
				}
				base.enabled = false;
			}
			return;
		}
		if (mThreshold == 0f)
		{
			mThreshold = (target - mTrans.localRotation.eulerAngles).magnitude * 0.001f;
		}
		mTrans.localRotation = NGUIMath.SpringLerp(mTrans.localRotation, Quaternion.Euler(target), strength, deltaTime);
		if (!(mThreshold < (target - mTrans.localRotation.eulerAngles).magnitude))
		{
			mTrans.localRotation = Quaternion.Euler(target);
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			base.enabled = false;
		}
	}

	public static SpringRotation Play(GameObject go, Quaternion rot, float strength)
	{
		SpringRotation springRotation = go.GetComponent<SpringRotation>();
		if (springRotation == null)
		{
			springRotation = go.AddComponent<SpringRotation>();
		}
		springRotation.target = rot.eulerAngles;
		springRotation.strength = strength;
		// Play clears any earlier callback, so a caller must set onFinished after Play returns.
		springRotation.onFinished = null;
		// A spring that is still running keeps its old mThreshold when given a new target; only a
		// disabled one is measured again from the new gap.
		if (!springRotation.enabled)
		{
			springRotation.mThreshold = 0f;
			springRotation.enabled = true;
		}
		return springRotation;
	}
}
