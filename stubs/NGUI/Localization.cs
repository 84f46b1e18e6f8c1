// Stand-in for NGUI's Localization: the table of localized texts of the current language, read from a "key = value"
// text file (one of languages, else Resources/<language>). A key the table lacks is its own text.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>The localization object, made (and kept across scene loads) when first asked for.</summary>
	static public Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType<Localization>();
				if (mInstance == null)
				{
					GameObject go = new GameObject("Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>The language files that can be chosen, named after their languages.</summary>
	public TextAsset[] languages;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	void Awake ()
	{
		if (mInstance == null) mInstance = this;
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}

	/// <summary>The chosen language; choosing one loads its table.</summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			mDictionary.Clear();
			if (string.IsNullOrEmpty(value)) return;

			TextAsset asset = null;
			if (languages != null)
				for (int i = 0; i < languages.Length && asset == null; ++i)
					if (languages[i] != null && languages[i].name == value) asset = languages[i];
			if (asset == null) asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (asset != null) Load(asset.text);
		}
	}

	/// <summary>Reads "key = value" lines; "\n" in a value stands for a line break. Lines without '=' and lines
	/// starting with "//" are skipped.</summary>
	void Load (string text)
	{
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			if (key.Length > 0) mDictionary[key] = val;
		}
	}

	/// <summary>The localized text of the key in the current language; the key itself when the table has none.</summary>
	static public string Localize (string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string val;
		if (instance.mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}
