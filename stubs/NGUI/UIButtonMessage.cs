// Stand-in for NGUI's UIButtonMessage: on the pointer event chosen by trigger (sent to its object as NGUI's OnClick,
// OnHover, OnPress, OnDoubleClick messages) it sends functionName to target. The game's additions: OnPressAndHold fires
// once a press has lasted UICamera.pressAndHoldTime, and limitClickTime drops clicks whose press lasted that long.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnPressAndHold,
	}

	/// <summary>Receives the message; the button's own object unless set.</summary>
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	/// <summary>Whether a click counts only when its press was shorter than UICamera.pressAndHoldTime.</summary>
	public bool limitClickTime = false;

	float mPressTime = -1f;
	bool mHolding = false;

	void OnHover (bool isOver)
	{
		if (!enabled) return;
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (isPressed)
		{
			mPressTime = Time.unscaledTime;
			mHolding = trigger == Trigger.OnPressAndHold;
		}
		else mHolding = false;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void Update ()
	{
		if (mHolding && Time.unscaledTime - mPressTime >= UICamera.pressAndHoldTime)
		{
			mHolding = false;
			Send();
		}
	}

	void OnClick ()
	{
		if (!enabled || trigger != Trigger.OnClick) return;
		bool heldTooLong = limitClickTime && mPressTime >= 0f && Time.unscaledTime - mPressTime >= UICamera.pressAndHoldTime;
		mPressTime = -1f;
		if (!heldTooLong) Send();
	}

	void OnDoubleClick ()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
