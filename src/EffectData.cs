/*
 * Describes one effect as set up in the inspector: its prefab or path, socket, timing, lifetime
 * and placement. MakeCopy returns a new instance with every field copied, so the copy's timing can
 * be changed without touching the original. The prefab is shared, not duplicated.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectData
{
	public string name;

	[HideInInspector] public string prefabPath;
	public GameObject prefab;
	public string socket;
	public float delay;
	/// <summary>
	/// Zero or less means the effect is not timed out.
	/// </summary>
	public float duration;
	public bool immortal;

	public bool isLocal;

	/// <summary>
	/// Custom placement fields are hidden in the inspector and only read when customTransform is
	/// true.
	/// </summary>
	[HideInInspector] public bool customTransform;
	[HideInInspector] public Vector3 customPosition = Vector3.zero;
	[HideInInspector] public Quaternion customRotation = Quaternion.identity;

	public EffectData MakeCopy()
	{
		EffectData data = new EffectData();
		data.name = name;
		data.prefabPath = prefabPath;
		data.prefab = prefab;
		data.socket = socket;
		data.delay = delay;
		data.duration = duration;
		data.immortal = immortal;
		data.isLocal = isLocal;
		data.customTransform = customTransform;
		data.customPosition = customPosition;
		data.customRotation = customRotation;
		return data;
	}
}
