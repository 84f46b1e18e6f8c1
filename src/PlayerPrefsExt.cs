using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;


/// <summary>
/// Thin static wrapper over PlayerPrefs; every getter and setter goes straight to it.
/// </summary>
public class PlayerPrefsExt
{
    public PlayerPrefsExt()
    {
    }

    /// <summary>
    /// Filled only by LoadPrefs, which none of the shown accessors call, so settings.xml does not
    /// affect their results.
    /// </summary>
    private static SerializableDictionary<string, object> serializableDictionary = 
        new SerializableDictionary<string, object>();

    private static bool isLoaded = false;

    private static void LoadPrefs()
    {
        if (!isLoaded)
        {
            if (File.Exists(Application.persistentDataPath + "/settings.xml"))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string,object>));
                using (StreamReader reader = new StreamReader(Application.persistentDataPath + "/settings.xml"))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // With no resolver, external entities in the file are never fetched.
                    settings.XmlResolver = null;
                    serializableDictionary = serializer.Deserialize(XmlReader.Create(reader, settings)) as SerializableDictionary<string,object>;
                    reader.Close();
                }
            }
            // Marked loaded even when the file is missing, so it is checked at most once per run.
            isLoaded = true;
        }
    }

    public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetInt(key, val);
    }
    
    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }
    
    public static int GetInt(string key, int val)
    {
        return PlayerPrefs.GetInt(key, val);
    }
    
    public static void SetFloat(string key, float val)
    {
        PlayerPrefs.SetFloat(key, val);
    }
    
    public static float GetFloat(string key)
    {
        return GetFloat(key, 0.0f);
    }
    
    public static float GetFloat(string key, float val)
    {
        return PlayerPrefs.GetFloat(key, val);
    }
    
    public static void SetString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
    }
    
    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }
    
    public static string GetString(string key, string val)
    {
        return PlayerPrefs.GetString(key, val);
    }
    
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    
    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        // PlayerPrefs also writes to disk on quit; this forces it now.
        PlayerPrefs.Save();
    }
}
