/*
 * Tracks the Facebook login and links it to the game server's account. Two static IDs carry the
 * state: fbIdToSend holds an ID fetched from Facebook but not yet promoted, and fbUserId holds the
 * confirmed one; they are mirrored in the tempUserID and userID preferences. An opened session
 * triggers a Graph request for the user, and its reply either starts a server connect, confirms
 * the stored ID, or logs out on a mismatch. The user-changed message then promotes the pending ID
 * or restores the confirmed one. The class also splits the friend list into friends known in the
 * game and others, and rewrites shop price labels with a discount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FacebookController : MonoBehaviour 
{
  static bool fbAvaliable = false;

  public static BetterList<FacebookFriendInfo> ingameFriends = new BetterList<FacebookFriendInfo>();
  public static BetterList<FacebookFriendInfo> otherFriends = new BetterList<FacebookFriendInfo>();

  static Hashtable user = new Hashtable();
  static string fbUserId = null;
  static string fbIdToSend = null;

  /// <summary>
  /// Setting a different value broadcasts ON_FACEBOOK_AVAILABILITY_CHANGED with the new value;
  /// setting the same value sends nothing.
  /// </summary>
  public static bool IsAvailable
  {
    get { return fbAvaliable; }
    set
    {
      if(fbAvaliable != value)
      {
        fbAvaliable = value;
        Messenger.SendMessage(Events.ON_FACEBOOK_AVAILABILITY_CHANGED, fbAvaliable);
      }
    }
  }

  void OnEnable()
  {
    FacebookManager.sessionOpenedEvent += IM_OnSessionOpened;
    FacebookManager.loginFailedEvent += FacebookManager_loginFailedEvent;
    

    // Each enable creates a new object carrying a FacebookManager.
    GameObject fbAndroid = new GameObject("FacebookAndroid");
    fbAndroid.AddComponent<FacebookManager>();

    Messenger.AddListener<bool>(Events.ON_USER_CHANGED, IM_loadFriendsIfSessionIsOpened);
    Messenger.AddListener(Events.SM_fbLogout, SM_fbLogout);
    Messenger.AddListener(Events.SM_fbInviteFriends, SM_fbResetSession);
    Messenger.AddListener(Hash.ON_PREFERENCES_RECEIVED, shop_OnInventaryReceived);
  }

  void OnDisable()
  {
    FacebookManager.sessionOpenedEvent -= IM_OnSessionOpened;
    FacebookManager.loginFailedEvent -= FacebookManager_loginFailedEvent;
    Messenger.RemoveListener<bool>(Events.ON_USER_CHANGED, IM_loadFriendsIfSessionIsOpened);
    Messenger.RemoveListener(Events.SM_fbLogout, SM_fbLogout);
    Messenger.RemoveListener(Events.SM_fbInviteFriends, SM_fbResetSession);
    Messenger.RemoveListener(Hash.ON_PREFERENCES_RECEIVED, shop_OnInventaryReceived);
  }

  private void IM_OnSessionOpened()
  {
    DebugUtils.Log("FB sessionOpenedEvent");
    Dictionary<string, object> parameters = new Dictionary<string, object>();
    // Only these fields are requested; the completion handler reads all three by key.
    parameters.Add("fields", "id,name,first_name");
    Facebook.instance.graphRequest("me", HTTPVerb.GET, parameters, FacebookAndroid_graphRequestCompleted);
  }

  private void FacebookManager_loginFailedEvent(P31Error obj)
  {
    DebugUtils.Log("FB loginFailedEvent " + obj.ToString());
  }

  void FacebookAndroid_friendInfoLoadFailedEvent()
  {
    DebugUtils.Log("FB FacebookAndroid_friendInfoLoadFailedEvent");
  }

	private void Start ()
	{
	}

  private byte[] Base64UrlDecode(string input)
  {
    // Maps URL-safe characters back to standard Base64 and pads to a multiple of four: a
    // 22-character input gives (22 + 3) >> 2 << 2 = 24, so two '=' are added.
    return Convert.FromBase64String(input.Replace('-', '+').Replace('_', '/').PadRight((input.Length + 3) >> 2 << 2, '='));
  }

  private String Base64UrlEncode(byte[] arg)
  {
    return String.Empty;
  }

  public void SM_spLogin()
  {
    // Playing without Facebook removes the stored Facebook credentials and clears the name before
    // marking the network as connected.
    IsAvailable = false;

    PlayerPrefsExt.DeleteKey("userID");
    PlayerPrefsExt.DeleteKey("access_token");
    PlayerPrefsExt.Save();
    NetworkController.Instance.FacebookName = string.Empty;
    NetworkController.IsConnected = true;
  }

  public void SM_fbLogin(string result)
  {
    IsAvailable = true;

    // The JSON must carry user_id and access_token as strings; they are stored for the later
    // Connect in SM_fbConnectComplete.
    Hashtable table = result.hashtableFromJson();
    PlayerPrefsExt.SetString("userID", (string)table["user_id"]);
    PlayerPrefsExt.SetString("access_token", (string)table["access_token"]);
    PlayerPrefsExt.Save();
  }

  public void SM_fbConnectComplete(string result)
  {
    user = result.hashtableFromJson();
    NetworkController.Instance.FacebookName = (string)user["name"];
    NetworkController.Instance.FacebookFirst = (string)user["first_name"];
    NetworkController.Instance.Connect(PlayerPrefsExt.GetString("userID"), PlayerPrefsExt.GetString("access_token"), result);
  }

  public void SM_fbLogout()
  {
    DebugUtils.LogError("FB IM_fbLogout");
    // The Facebook session is ended here only when an ID is pending and none is confirmed; the
    // stored userID and token are removed in every case.
    if (!string.IsNullOrEmpty(fbIdToSend) && string.IsNullOrEmpty(fbUserId))
    {
      fbIdToSend = null;
      fbUserId = null;
      PlayerPrefsExt.DeleteKey("tempUserID");
      FacebookAndroid.logout();
    }
    PlayerPrefsExt.DeleteKey("userID");
    PlayerPrefsExt.DeleteKey("access_token");
    PlayerPrefsExt.Save();
  }

  PreferencesResponse GetIngameFriendByFacebook(FacebookFriendInfo info)
  {
    // facebookId is compared as a string, so the numeric uid is turned into text first; no match
    // returns null.
    return NetworkController.Instance.currentFriends.Find(x => x.facebookId == info.uid + "");
  }

  public void SM_fbFriendList (string json)
  {
    FacebookList list = json.toObject<FacebookList>();
    // Both lists are static and emptied first, so each call replaces the previous split, and each
    // friend lands in exactly one list.
    ingameFriends.Clear();
    otherFriends.Clear();

    foreach (FacebookFriendInfo friend in  list.data)
    {
      friend.ingameFriend = GetIngameFriendByFacebook(friend);
      if(friend.ingameFriend != null)
        ingameFriends.Add(friend);
      else
        otherFriends.Add(friend);      
    }

    Messenger.SendMessage(Hash.ON_FB_INGAME_FRIENDS_RECEIVED);
  }

  private void shop_OnInventaryReceived()
  {
    // Runs only when the connect reply held discount data.
    if(user.Contains("discount_ends_in"))
    {
      Hashtable discountData = (Hashtable)user["discount_ends_in"];
      foreach (var product in ShopController.Instance.currentInventory.products)
      {
        // Rounds the discounted price to steps of 1/ends_in: priceCash 4.99, discount 0.5 and
        // ends_in 100 give Round(249.5) = 250, then 250 / 100 = 2.50.
        var price = System.Math.Round ((product.priceCash * discountData.GetDouble("discount") * discountData.GetInt("ends_in"))) / discountData.GetInt("ends_in");
        // The number of decimal places follows the same scale: log10(100) = 2; a scale below 1
        // would give a negative count, which is clamped to 0.
        int decimales = (int)System.Math.Round (System.Math.Log10(discountData.GetDouble("ends_in")));
        if (decimales < 0)
          decimales = 0;

        product.priceLabel = StringFormatter.GetCurrencyLocalizedString(discountData.GetString("message_format"), price, decimales);
      }
    }
  }

  void SM_SendFreeItemToFriend()
  {
    GameResponse last = NetworkController.Instance.currentGame;
    string uid = NetworkController.Instance.Current.OpponentUID.ToString();
  }

  void FacebookAndroid_graphRequestCompleted(string error, object result)
  {
    if (error != null)
    {
      DebugUtils.LogError(error);
    } else {
      NetworkController.Instance.FacebookName = (string)((Dictionary<string, object>)result)["name"];
      NetworkController.Instance.FacebookFirst = (string)((Dictionary<string, object>)result)["first_name"];

      var facebookID = (string)((Dictionary<string, object>)result)["id"];
      // With no confirmed ID yet, this one is kept as pending, both in memory and in tempUserID,
      // and the server connect uses it with the current token.
      if (string.IsNullOrEmpty(fbUserId))
      {
        fbIdToSend = facebookID;
        PlayerPrefsExt.SetString("tempUserID", facebookID);
        Dictionary<string, object> resultData = result as Dictionary<string, object>;
        NetworkController.Instance.Connect(facebookID, FacebookAndroid.getAccessToken(), ((IDictionary)resultData).toJson());
      } else if(fbUserId == facebookID)
      {
        // The reply matches the confirmed account, so its ID is stored again and the pending key
        // is dropped.
        PlayerPrefsExt.SetString("userID", fbUserId);
        PlayerPrefsExt.DeleteKey("tempUserID");
      } else {
        // A different Facebook account from the confirmed one: everything is cleared and the
        // Facebook session is closed.
        fbUserId = null;
        fbIdToSend = null;
        PlayerPrefsExt.DeleteKey("userID");
        PlayerPrefsExt.DeleteKey("tempUserID");

        FacebookAndroid.logout();
      }
      PlayerPrefsExt.Save();
    }
  }

  private void IM_loadFriendsIfSessionIsOpened(bool logged)
  {
    DebugUtils.Log("IM_NEED LOGED");
    if (!logged)
    {
      DebugUtils.Log("FB_Disconnect");
      // On logout the stored ID moves into memory and out of preferences, so a later login can
      // restore it; a manual logout forgets it entirely.
      fbUserId = PlayerPrefsExt.GetString("userID");
      PlayerPrefsExt.DeleteKey("userID");
      if (NetworkController.IsManualLogout)
      {
        fbUserId = null;
        fbIdToSend = null;
        PlayerPrefsExt.DeleteKey("tempUserID");
        FacebookAndroid.logout();
      }
      PlayerPrefsExt.Save();
    } else {
      DebugUtils.Log("FB_Connect COME AUTO IN BACk ");
      if (string.IsNullOrEmpty(fbUserId))
        fbUserId = PlayerPrefsExt.GetString("userID");

      if (!string.IsNullOrEmpty(fbUserId))
      {
        var sessionValid = FacebookAndroid.isSessionValid();

        var accessToken = FacebookAndroid.getAccessToken();
        DebugUtils.LogError("Have ID STAY IN Game ID ");
        // An invalid Facebook session leads to the server's automatic login; a valid one writes
        // the ID back to preferences.
        if (!sessionValid)
        {
          NetworkController.Instance.PerformAutoLogin();
        } else {
          PlayerPrefsExt.SetString("userID", fbUserId);
          PlayerPrefsExt.Save();
        }
      } else if(!string.IsNullOrEmpty(fbIdToSend))
      {
        // Once the user change arrives, a pending ID becomes the confirmed one and friends are
        // requested.
        fbUserId = fbIdToSend;
        PlayerPrefsExt.SetString("userID", fbUserId);
        fbIdToSend = null;
        PlayerPrefsExt.DeleteKey("tempUserID");
        PlayerPrefsExt.Save();
        Messenger.SendMessage(Events.SM_loadFriends);
      }
    }
  }

  public void SM_fbResetSession()
  {
    fbUserId = null;
    fbIdToSend = null;
    PlayerPrefsExt.DeleteKey("userID");
    PlayerPrefsExt.DeleteKey("tempUserID");
    FacebookAndroid.logout();
    PlayerPrefsExt.Save();
  }

  public void SM_FbInviteHasBeenSent(string result)
  {
    if (!string.IsNullOrEmpty (result)) {
      if (result.Length != 4) {
        PopupStack.Instance.ShowMessage("You didn't receive your reward from inviting a friend. Ask him to send the invite again.");
      }
    }
  }
}
