/*
 * Static wrappers over Unity's PlayerPrefs: plain getters and setters pass straight through with
 * default fallbacks, encrypted ones keep AES-CBC ciphertext as Base64 under a prefixed key, and
 * user-scoped ones prefix keys with a user id read back from the encrypted store. The cipher key
 * is built once from the type's name, and each stored key gets its own IV. A settings XML loader
 * fills a static dictionary at most once per process.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class PlayerPrefsExt
{
    public const string FB_access_token = "FB_access_token";
    public const string AB_TEST_ENABLED = "AB_TEST_ENABLED";
    public const string ACTIVE_VERSION = "ACTIVE_VERSION";
    public const string FIRST_ONLINE_MATCH_WITH_A_B_TEST = "FIRST_ONLINE_MATCH_WITH_A_B_TEST";
    public const string PLAYERPREFS_KEYS_JABBERID = "PLAYERPREFS_KEYS_JABBERID";

    public PlayerPrefsExt()
    {
    }

    /// <summary>
    /// Filled by LoadPrefs from settings.xml; none of the PlayerPrefs wrappers below read it.
    /// </summary>
    private static SerializableDictionary<string, object> serializableDictionary = 
        new SerializableDictionary<string, object>();

    /// <summary>
    /// Set after the first LoadPrefs call whether or not the file exists, so later calls do
    /// nothing.
    /// </summary>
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
                    // A null resolver keeps the reader from fetching external resources the XML
                    // refers to.
                    settings.XmlResolver = null;
                    serializableDictionary = serializer.Deserialize(XmlReader.Create(reader, settings)) as SerializableDictionary<string,object>;
                    reader.Close();
                }
            }
            isLoaded = true;
        }
    }

    public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetInt(key, val);
    }
    
    public static int GetInt(string key)
    {
        // A missing key reads as 0.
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
        // A missing key reads as 0.0.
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
        // A missing key reads as the empty string.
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
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Encrypted values are kept under the key with this prefix, as Base64 of the AES-encrypted
    /// UTF-8 text, so they never share a slot with a plain value of the same key.
    /// </summary>
    private const string ENCRYPTED_PREFIX = "enc_";

    /// <summary>
    /// SHA-256 yields 32 bytes, so the AES key is 256 bits; it depends only on the type's full
    /// name, so it is the same on every run.
    /// </summary>
    private static readonly byte[] cipherKey = SHA256.HashData(Encoding.UTF8.GetBytes(typeof(PlayerPrefsExt).FullName));

    private static Aes CreateCipher(string key)
    {
        Aes aes = Aes.Create();
        aes.Key = cipherKey;
        // Each key gets its own IV, so equal values under different keys store differently.
        aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(key));
        return aes;
    }

    public static void SetEncryptedString(string key, string val)
    {
        using (Aes aes = CreateCipher(key))
        {
            // A null value is stored as the ciphertext of the empty string.
            byte[] plain = Encoding.UTF8.GetBytes(val ?? string.Empty);
            PlayerPrefs.SetString(ENCRYPTED_PREFIX + key, System.Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV)));
        }
    }

    /// <summary>
    /// A missing key, or a value that does not decrypt, reads as the empty string.
    /// </summary>
    public static string GetEncryptedString(string key)
    {
        string stored = PlayerPrefs.GetString(ENCRYPTED_PREFIX + key, string.Empty);
        // An empty stored string is treated like a missing key, without trying to decrypt.
        if (string.IsNullOrEmpty(stored))
            return string.Empty;
        try
        {
            using (Aes aes = CreateCipher(key))
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(System.Convert.FromBase64String(stored), aes.IV));
            }
        }
        catch (System.Exception)
        {
            // Bad Base64, bad padding or any other decrypt failure all end here as the empty
            // string.
            return string.Empty;
        }
    }

    public static void SetEncryptedInt(string key, int val)
    {
        // Invariant culture keeps the text parsing back the same under any locale.
        SetEncryptedString(key, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public static int GetEncryptedInt(string key)
    {
        return GetEncryptedInt(key, 0);
    }

    public static int GetEncryptedInt(string key, int val)
    {
        int result;
        // Missing, undecryptable or non-numeric values fall back to val; e.g. a stored "12" gives
        // 12, while an empty string gives val.
        return int.TryParse(GetEncryptedString(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : val;
    }

    public static void DeleteEncryptedKey(string key)
    {
        // Removes only the prefixed slot; a plain value under the same key stays.
        PlayerPrefs.DeleteKey(ENCRYPTED_PREFIX + key);
    }

    /// <summary>
    /// Per-user values: the key is prefixed with the signed-in user's id.
    /// </summary>
    public static string GetUserString(string key)
    {
        // With no stored userId the id reads as 0, so key "volume" maps to "0_volume"; userId 42
        // maps it to "42_volume".
        return GetString(GetEncryptedInt("userId") + "_" + key);
    }

    public static void SetUserString(string key, string val)
    {
        // Builds the same key as GetUserString, so a value set here reads back there for the same
        // user id.
        SetString(GetEncryptedInt("userId") + "_" + key, val);
    }
}
