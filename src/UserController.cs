/*
 * Holds the user's trophy list in one persistent object: it is first parsed from a bundled XML
 * resource and then updated from server data. Awake registers the instance, loads the XML and
 * keeps the object across scene loads. Two Messenger events drive the rest. One either requests
 * the server list or reloads the XML. The other copies server fields onto local entries with the
 * same trophy code. Queries look trophies up by code.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
public class UserController : MonoBehaviour
{
    public static string trophy_secret_locked = "trophy_secret_locked";

    static UserController _instance;
    public static UserController Instance
    {
        get
        {
            if (_instance == null)
            {
                // Instantiating the prefab runs its Awake, which assigns _instance too; the next
                // line sets the same component again.
                GameObject go = (GameObject)Instantiate(ResourcesHelper.Load("Prefabs/UserController", typeof(GameObject)) as GameObject);
                _instance = go.GetComponent<UserController>();
            }
            return _instance;
        }
    }

    public TextAsset xmlInit;
    public TrophiesResponse userTrophies;
    public TrophiesResponse serverTrophies;


    void Awake()
    {
        _instance = this;
        this.name = this.GetType().ToString();

        DontDestroyOnLoad(this);


        // The no-argument LoadTrophyXML always reparses this asset; if it fails to load, xmlInit
        // is null and userTrophies is left unchanged.
        xmlInit = ResourcesHelper.Load("Xml/TrophyInit") as TextAsset;
        LoadTrophyXML();
    }

    void OnEnable()
    {
        Messenger.AddListener<bool>(Constants.OnTrophiesLoaded, OnTrophiesLoaded);
        Messenger.AddListener<TrophiesResponse>(Constants.ServerTrophiesLoaded, OnServerTrophiesLoaded);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener<bool>(Constants.OnTrophiesLoaded, OnTrophiesLoaded);
        Messenger.RemoveListener<TrophiesResponse>(Constants.ServerTrophiesLoaded, OnServerTrophiesLoaded);
    }

    


    
    void OnTrophiesLoaded(bool serverLoaded)
    {
        // True asks NetworkController for the list; false replaces userTrophies with a fresh parse
        // of the XML, discarding any values copied from the server.
        if (serverLoaded == true)
        {
            RefreshLocalTrophies();
        }
        else 
        {
            LoadTrophyXML();
        }
    }

    public void LoadTrophyXML()
    {
        LoadTrophyXML(xmlInit);
    }

    public void LoadTrophyXML(TextAsset xmlData)
    {
        if (xmlData != null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TrophiesResponse));
            using (TextReader reader = new StringReader(xmlData.text))
            {
                userTrophies = (TrophiesResponse)serializer.Deserialize(reader);
            }
        }
    }

    void OnServerTrophiesLoaded(TrophiesResponse response)
    {
        // Server entries whose code has no local match are skipped, so local entries are only
        // updated, never added; the sync broadcast fires even when nothing matched.
        foreach (TrophyDetails trophy in response.trophiesDetails)
        {
            TrophyDetails userTrophy = GetUserTrophyWithTag(trophy.trophyCode);
            if (userTrophy != null)
            {
                userTrophy.state = trophy.state;
                userTrophy.title = trophy.title;
                userTrophy.description = trophy.description;
                userTrophy.icon = trophy.icon;
                userTrophy.syncAchieved = true;
            }
        }
        Messenger.Broadcast(Constants.OnTrophiesSynced);
    }

    public TrophyDetails GetUserTrophyWithTag(string tag)
    {
        // A linear scan where the first match wins, so a duplicate code always resolves to its
        // earlier entry; userTrophies must already be loaded.
        foreach (TrophyDetails t in userTrophies.trophiesDetails)
        {
            if (t.trophyCode == tag) return t;
        }
        return null;
    }

    public void RefreshLocalTrophies() {
        NetworkController.Instance.GetTrophyList();
    }

    public bool IsTrophyEarned(string trophy_tag)
    {
        TrophyDetails t = GetUserTrophyWithTag(trophy_tag);
        if (t == null) {
            return false;
        }

        // state is a state code, not a flag. 1 means earned and 2 means tracked, so a tracked
        // trophy reports false here.
        if (t.state == 1) 
        {
            return true;
        }
        return false;
    }

    public bool IsTrophyTracked(string trophy_tag)
    {
        // An unknown code returns false here and in IsTrophyEarned.
        TrophyDetails t = GetUserTrophyWithTag(trophy_tag);
        if (t == null) {
            return false;
        }

        if (t.state == 2) 
        {
            return true;
        }
        return false;
    }
}
