/*
 * Maps event ids to analytics event templates read from an XML resource and sends matching events
 * to Flurry. Instance builds the tracker on first access by deserializing the
 * "Analytics/KontagentEventTracker" text asset into the events list. Track looks an id up in that
 * list and can fill format placeholders with arguments. TrackFlurry then logs the event name with
 * four fixed parameter keys. Ids with no entry are ignored.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class KontagentEventTracker {

    private static KontagentEventTracker _instance;

    // Names and parameters of tracked events; each value is the name the events list holds.
    public const string OWNER_UID = "OWNER_UID";
    public const string AB_TEST_1_GROUP_1 = "AB_TEST_1_GROUP_1";
    public const string AB_TEST_1_GROUP_2 = "AB_TEST_1_GROUP_2";

    public static class EventType {
        public const string DesignEvent_1 = "DesignEvent_1";
    }

    public static class TrackingType {
        public const string AB_TEST_1 = "AB_TEST_1";
    }

    public static class EventNames {
        public const string GAME_PLAY_STARTED = "GAME_PLAY_STARTED";
    }

    public static class EventParams {
        public const string GAME_PLAY_MESSAGE_TYPE = "GAME_PLAY_MESSAGE_TYPE";
    }

    /// <summary>
    /// Serialized as a ktEvents element holding ktEvent items; this is the list Track searches by
    /// id.
    /// </summary>
    [XmlArray("ktEvents")]
    [XmlArrayItem("ktEvent")]
    public List<ktEventInfo> ktEvents = new List<ktEventInfo>();

    public KontagentEventTracker () {
    }

    /// <summary>
    /// The object built on the next line is replaced by the deserialized one, so every later call
    /// sees the entries from the resource; the XML root element must be named
    /// KontagentEventTracker.
    /// </summary>
    public static KontagentEventTracker Instance {
		get {
			if (_instance == null) {
				_instance = new KontagentEventTracker();

                TextAsset textAsset = ResourcesHelper.Load("Analytics/KontagentEventTracker", typeof(TextAsset)) as TextAsset;
                var xmlSerrializer = new XmlSerializer(typeof(KontagentEventTracker), new XmlRootAttribute("KontagentEventTracker"));

                using (TextReader reader = new StringReader(textAsset.text))
					_instance = xmlSerrializer.Deserialize(reader) as KontagentEventTracker;
			}
			return _instance;
		}
	}

    public void Track (string eventname) {
        // Find returns the first entry with a matching id, so when ids are duplicated the later
        // entries are never used.
        ktEventInfo myKTEventInfo = ktEvents.Find(e => e.id == eventname);
        if (myKTEventInfo != null)
            TrackFlurry(myKTEventInfo);
    }

    public void Track (string eventname, params object[] args) {
        ktEventInfo myKTEventInfo = ktEvents.Find(e => e.id == eventname);
        if (myKTEventInfo != null) {
            // Works on a copy so the stored template keeps its placeholders for the next call; for
            // example a subtype1 of "{0}" with the argument "win" becomes "win" only in the copy.
            myKTEventInfo = new ktEventInfo(myKTEventInfo);
            myKTEventInfo.subtype1 = string.Format(myKTEventInfo.subtype1, args);
            myKTEventInfo.subtype2 = string.Format(myKTEventInfo.subtype2, args);
            myKTEventInfo.subtype3 = string.Format(myKTEventInfo.subtype3, args);
            myKTEventInfo.eventName = string.Format(myKTEventInfo.eventName, args);
            myKTEventInfo.l = string.Format(myKTEventInfo.l, args);

            TrackFlurry(myKTEventInfo);
        }
    }

    private static void TrackFlurry (ktEventInfo item) {
        Dictionary<string, string> paramDictionary = new Dictionary<string, string>();
        paramDictionary.Add("flurry.param_zero_name", item.subtype1);
        paramDictionary.Add("flurry.param_one_name", item.subtype2);
        paramDictionary.Add("flurry.param_two_name", item.subtype3);
        paramDictionary.Add("flurry.param_three_name", item.l);
        FlurryController.LogEvent(item.eventName, paramDictionary);
    }
}
