/*
 * Sends game events to GameAnalytics: Start sets the keys, OnEnable and OnDisable subscribe and
 * unsubscribe two event handlers, and each handler queues events through raiseEvent; a purchase is
 * reported only when it succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAnalyticsManager : MonoBehaviour {

    public string gameKey = "YOUR_GAME_KEY";
    public string secretKey = "YOUR_SECRET_KEY";

    public void Start () {
        GA.Settings.SetKeys(gameKey,secretKey);
	}

    /// <summary>
    /// The same delegates are removed in OnDisable, so toggling the component does not stack
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        EventManager.listenTo(ClientProcessingEvents.LoginSuccess, onSignInSucceeded);
        EventManager.listenTo<bool>("PlayerController.GotPurchaseSuccess", onPurchaseSuccess);
    }

    void OnDisable()
    {
        EventManager.stopListeningTo(ClientProcessingEvents.LoginSuccess, onSignInSucceeded);
        EventManager.stopListeningTo<bool>("PlayerController.GotPurchaseSuccess", onPurchaseSuccess);
    }

    void onSignInSucceeded()
    {
        // The custom user ID is set before the sign-in event is queued.
        GA.Settings.SetCustomUserID(PlayerPrefsExt.GetInt(PlayerPrefsExt.PLAYERPREFS_KEYS_JABBERID).ToString());
        raiseEvent("Event.PlayerSignedIn", null);
    }

    void onPurchaseSuccess(bool success)
    {
        if (success)
        {
            raiseEvent("Event.PurchaseSucces", null);
        }
    }

    /// <summary>
    /// Each dictionary pair becomes its own event, so action "Buy" with {"gems":"5"} queues
    /// "Buy:gems" with value "5"; an empty dictionary queues nothing, and null queues one event
    /// with an empty value.
    /// </summary>
    public void raiseEvent(string action, Dictionary<string, string> actionParams)
    {
        if (actionParams != null)
        {
            foreach (KeyValuePair<string, string> pair in actionParams)
            {
                Hashtable serverData = new Hashtable();
                serverData [GA_ServerFieldTypes.serverFieldIndexMap [GA_ServerFieldTypes.FieldType.EventID]] = action + ":" + pair.Key;
                serverData [GA_ServerFieldTypes.serverFieldIndexMap [GA_ServerFieldTypes.FieldType.Value]] = pair.Value;
                GA_Queue.AddItem(serverData, GA_Submit.CategoryType.GA_Event, false);
            }
        }
        else
        {
            Hashtable serverData = new Hashtable();
            serverData [GA_ServerFieldTypes.serverFieldIndexMap [GA_ServerFieldTypes.FieldType.EventID]] = action;
            serverData [GA_ServerFieldTypes.serverFieldIndexMap [GA_ServerFieldTypes.FieldType.Value]] = "";
            GA_Queue.AddItem(serverData, GA_Submit.CategoryType.GA_Event, false);
        }
    }
}
