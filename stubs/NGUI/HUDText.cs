// Stand-in for the HUD Text add-on's HUDText: each Add shows a label with the given text and colour that rises, stays
// for stayDuration, then fades out over a second and is removed.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	class Entry
	{
		public float time;
		public float stay;
		public UILabel label;
	}

	const float fadeDuration = 1f;
	const float riseDistance = 40f;

	List<Entry> mList = new List<Entry>();

	/// <summary>Shows obj's text in the colour, for stayDuration seconds before it fades.</summary>
	public void Add (object obj, Color c, float stayDuration)
	{
		if (!enabled || obj == null) return;
		GameObject go = NGUITools.AddChild(gameObject);
		go.name = "HUDText";
		UILabel label = go.AddComponent<UILabel>();
		label.text = obj.ToString();
		label.color = c;
		label.depth = mList.Count;

		Entry e = new Entry();
		e.time = Time.unscaledTime;
		e.stay = Mathf.Max(stayDuration, 0f);
		e.label = label;
		mList.Add(e);
	}

	void Update ()
	{
		float time = Time.unscaledTime;
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry e = mList[i];
			if (e.label == null)
			{
				mList.RemoveAt(i);
				continue;
			}
			float age = time - e.time;
			float life = e.stay + fadeDuration;
			e.label.alpha = 1f - Mathf.Clamp01((age - e.stay) / fadeDuration);
			e.label.cachedTransform.localPosition = new Vector3(0f, riseDistance * Mathf.Clamp01(age / life), 0f);
			if (age >= life)
			{
				NGUITools.Destroy(e.label.gameObject);
				mList.RemoveAt(i);
			}
		}
	}

	void OnDisable ()
	{
		for (int i = 0; i < mList.Count; ++i)
			if (mList[i].label != null) NGUITools.Destroy(mList[i].label.gameObject);
		mList.Clear();
	}
}
