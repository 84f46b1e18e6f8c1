using UnityEngine;

/// <summary>
/// A component with listeners of its own: what is added on one object is heard only through that
/// object's SendMessage. The listeners live in the event bus under a key private to this instance.
/// </summary>
public class BaseMessenger : MonoBehaviour
{
	private string MessageKey(string message)
	{
		return "Messenger/" + GetInstanceID() + "/" + message;
	}

	public void AddListener<T>(string message, Callback<T> listener)
	{
		EventBus.AddListener(MessageKey(message), listener);
	}

	public void RemoveListener<T>(string message, Callback<T> listener)
	{
		EventBus.RemoveListener(MessageKey(message), listener);
	}

	/// <summary>
	/// Listeners of two arguments get the sender and the target.
	/// </summary>
	public void AddCallback<T, U>(string message, Callback<T, U> listener)
	{
		EventBus.AddListener(MessageKey(message), listener);
	}

	public void RemoveCallback<T, U>(string message, Callback<T, U> listener)
	{
		EventBus.RemoveListener(MessageKey(message), listener);
	}

	/// <summary>
	/// Calls this object's listeners of the message: those of one argument with the target, those of
	/// two with the sender and the target.
	/// </summary>
	public void SendMessage(string message, object sender, BaseUnit target)
	{
		EventBus.SendEvent<object, BaseUnit>(MessageKey(message), sender, target);
		EventBus.SendEvent<BaseUnit>(MessageKey(message), target);
	}

	/// <summary>
	/// Sends the state's name to this object's listeners (the game runs on one thread, the main one).
	/// </summary>
	public void SendStateInMainThread(string state)
	{
		SendMessage(state, this, this as BaseUnit);
	}
}
