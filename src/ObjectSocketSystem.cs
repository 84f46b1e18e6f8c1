using UnityEngine;

/// <summary>
/// Named attachment points of a unit: a socket is the child transform of that name, found at any
/// depth. An unknown socket falls back to the unit's own transform.
/// </summary>
public class ObjectSocketSystem : MonoBehaviour
{
	private Transform GetSocket(string socketName)
	{
		Transform socket = FindInChildren(transform, socketName);
		return socket != null ? socket : transform;
	}

	public Vector3 GetSocketPosition(string socketName)
	{
		return GetSocket(socketName).position;
	}

	public Quaternion GetSocketRotation(string socketName)
	{
		return GetSocket(socketName).rotation;
	}

	/// <summary>
	/// Parents the object to the socket and places it at the socket's origin.
	/// </summary>
	public void Attach(string socketName, GameObject go)
	{
		go.transform.parent = GetSocket(socketName);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Makes a copy of the prefab attached to the socket; the prefab's own offset and rotation are
	/// kept relative to the socket.
	/// </summary>
	public GameObject GetGameObjectToAttachToSocketByName(GameObject prefab, string socketName)
	{
		Transform socket = GetSocket(socketName);
		GameObject instance = Object.Instantiate(prefab, socket.TransformPoint(prefab.transform.localPosition), socket.rotation * prefab.transform.localRotation) as GameObject;
		instance.transform.parent = socket;
		return instance;
	}

	private static Transform FindInChildren(Transform parent, string socketName)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == socketName)
			{
				return child;
			}
			Transform found = FindInChildren(child, socketName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
