using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class KontagentEventTracker {

    private static KontagentEventTracker _instance;

    [XmlArray("ktEvents")]
    [XmlArrayItem("ktEvent")]
    public List<ktEventInfo> ktEvents = new List<ktEventInfo>();

    public KontagentEventTracker () {
    }

    /// <summary>
    /// Loaded once on first access from the "Analytics/KontagentEventTracker" text asset; the empty
    /// instance created first is replaced by the deserialized one.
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
        // Event names with no matching entry in the loaded list are dropped without logging.
        ktEventInfo myKTEventInfo = ktEvents.Find(e => e.name == eventname);
        if (myKTEventInfo != null)
            TrackFlurry(myKTEventInfo);
    }

    public void Track (string eventname, params object[] args) {
        ktEventInfo myKTEventInfo = ktEvents.Find(e => e.name == eventname);
        if (myKTEventInfo != null) {
            // Works on a copy so the format placeholders in the shared template stay intact for
            // later calls.
            myKTEventInfo = new ktEventInfo(myKTEventInfo);
            // Each field is used as a format string, so "{0}" in the template takes args[0].
            myKTEventInfo.eventLabel = string.Format(myKTEventInfo.eventLabel, args);
            myKTEventInfo.paramZeroValue = string.Format(myKTEventInfo.paramZeroValue, args);
            myKTEventInfo.paramOneValue = string.Format(myKTEventInfo.paramOneValue, args);
            myKTEventInfo.eventName = string.Format(myKTEventInfo.eventName, args);
            myKTEventInfo.paramThreeValue = string.Format(myKTEventInfo.paramThreeValue, args);

            TrackFlurry(myKTEventInfo);
        }
    }

    /// <summary>
    /// The label and the three parameter values go out under fixed parameter keys, with eventName
    /// as the event itself.
    /// </summary>
    private static void TrackFlurry (ktEventInfo item) {
        Dictionary<string, string> paramDictionary = new Dictionary<string, string>();
        paramDictionary.Add("flurry.param_zero_name", item.eventLabel);
        paramDictionary.Add("flurry.param_one_name", item.paramZeroValue);
        paramDictionary.Add("flurry.param_two_name", item.paramOneValue);
        paramDictionary.Add("flurry.param_three_name", item.paramThreeValue);
        FlurryController.LogEvent(item.eventName, paramDictionary);
    }
}
