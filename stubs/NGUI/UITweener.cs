// Stand-in for NGUI's UITweener: the base of the tweens. As frames pass (Update reads Time.deltaTime, or the unscaled
// time when ignoreTimeScale is set) its factor runs from 0 to 1 over duration after delay, eased by method and repeated
// by style; subclasses apply the factor in OnUpdate. A finished Once tween disables itself, then runs onFinished and
// sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished delegates are running.</summary>
	static public UITweener current;

	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	/// <summary>Seconds to wait before the tween starts moving.</summary>
	public float delay = 0f;
	/// <summary>Seconds one run lasts.</summary>
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	/// <summary>Receives callWhenFinished (with the tween as argument) when the tween finishes.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	/// <summary>How much the factor moves per second: 1/duration, negative while playing in reverse.</summary>
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	void Update ()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			// The tween counts from the start of the frame it first runs in.
			mStartTime = time - delta + delay;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Disabled before the callbacks, so that they may start the tween again.
			enabled = false;
			Finished();
		}
		else Sample(mFactor, false);
	}

	void Finished ()
	{
		UITweener before = current;
		current = this;

		// Delegates added while these run belong to the next run, so they are kept apart until the end.
		List<EventDelegate> running = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(running);
		EventDelegate.AddAll(running, onFinished);
		onFinished = running;

		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);

		current = before;
	}

	/// <summary>Applies the factor (0 = from, 1 = to) eased by method.</summary>
	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		OnUpdate(val, isFinished);
	}

	/// <summary>Plays forward (towards to) or in reverse (towards from) from where the tween is.</summary>
	public void Play (bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	/// <summary>Puts the tween back at its start (from, or to when playing in reverse) and waits out the delay again.</summary>
	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Applies the eased factor to what the tween moves.</summary>
	protected abstract void OnUpdate (float factor, bool isFinished);

	/// <summary>Starts a tween of that type on the object (reusing the one it has) that runs once over duration.</summary>
	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}
