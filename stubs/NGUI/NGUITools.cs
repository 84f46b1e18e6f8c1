// Stand-in for NGUI's NGUITools: helpers on the Unity stand-in's objects (children, components, activation,
// destruction, cameras) and the UI sound setting.
using UnityEngine;

static public class NGUITools
{
	static float mGlobalVolume = 1f;
	static AudioSource mSoundSource;

	/// <summary>Volume of the UI's sounds, 0 to 1.</summary>
	static public float soundVolume
	{
		get { return mGlobalVolume; }
		set { mGlobalVolume = Mathf.Clamp01(value); }
	}

	/// <summary>Plays the clip at volume times soundVolume; returns the source playing it, or null when nothing is heard.
	/// Nothing is heard: pitch is accepted, the source only records what it plays.</summary>
	static public AudioSource PlaySound (AudioClip clip, float volume, float pitch)
	{
		volume *= mGlobalVolume;
		if (clip == null || volume <= 0.01f) return null;
		if (mSoundSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSoundSource = go.AddComponent<AudioSource>();
			mSoundSource.playOnAwake = false;
		}
		mSoundSource.clip = clip;
		mSoundSource.volume = volume;
		mSoundSource.Play();
		return mSoundSource;
	}

	/// <summary>The camera that draws the layer: a UI camera's first, else the main camera, else any camera.</summary>
	static public Camera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			Camera cam = UICamera.list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; ++i)
			if ((cameras[i].cullingMask & layerMask) != 0) return cameras[i];
		return null;
	}

	/// <summary>A new empty object under parent, on parent's layer.</summary>
	static public GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null) Attach(parent, go);
		return go;
	}

	/// <summary>A copy of prefab under parent, on parent's layer, with its local position, rotation and scale reset.</summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null) Attach(parent, go);
		return go;
	}

	static void Attach (GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>A new sprite of the atlas under go, drawn above the widgets already there.</summary>
	static public UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.depth = depth;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>One more than the highest depth among the widgets at and under go.</summary>
	static int CalculateNextDepth (GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	/// <summary>The object's component of that type, added when it has none.</summary>
	static public T AddMissingComponent<T> (GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>The nearest component of that type at or above the object.</summary>
	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	static public void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Destroys the object at the end of the frame; an object is taken out of its parent at once.</summary>
	static public void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>The colour with its alpha multiplied into red, green and blue.</summary>
	static public Color ApplyPMA (Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}
}
