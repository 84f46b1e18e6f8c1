/*
 * Holds one tutorial message: its kind, localization keys for its title and text, an image path, a
 * display time and, for switcher messages, a threshold and a prefab path. FromJson reads only the
 * keys that are present, so absent ones keep their field values. NextMessage, OnComplete and
 * element are set at runtime and are never read from or written to JSON.
 */
using System.Collections;

public class TutorialMessage : JsonInterface
{
    public int Index;

    public TutorialMessageType Type;
    public string MessageText;

    public float Duration;

    public string TitleText;
    public string ImagePath;

    public TutorialMessage NextMessage;

    public Callback<TutorialMessage> OnComplete;
    public float Timeout;
    public string ContentPrefabPath;

    public TutorialMessage()
    {
    }

    public override void FromJson(System.Collections.Hashtable hashtable)
    {
        if (hashtable.Contains("uid"))
        {
            Index = (int)hashtable["uid"];
        }
        if (hashtable.Contains("type"))
        {
            // The JSON integer must be a boxed int and maps directly to the enum values below, for
            // example 2 to SWITCHER.
            Type = (TutorialMessageType)(int)hashtable["type"];
        }
        if (hashtable.Contains("titleKey"))
        {
            TitleText = (string)hashtable["titleKey"];
        }
        if (hashtable.Contains("phraseKey"))
        {
            MessageText = (string)hashtable["phraseKey"];
        }
        if (hashtable.Contains("time"))
        {
            Duration = MiniJsonExtensions.GetFloat(hashtable, "time");
        }
        if (hashtable.Contains("switcherThreshold"))
        {
            // switcherThreshold fills Timeout and switcherNameMob fills ContentPrefabPath;
            // TutorialTeacherPopup instantiates that prefab path.
            Timeout = MiniJsonExtensions.GetFloat(hashtable, "switcherThreshold");
        }
        if (hashtable.Contains("switcherNameMob"))
        {
            ContentPrefabPath = (string)hashtable["switcherNameMob"];
        }
        if (hashtable.Contains("imageToShow"))
        {
            ImagePath = (string)hashtable["imageToShow"];
        }
    }
    
    public override void ToJsonObject(System.Collections.Hashtable hashtable)
    {
        hashtable["uid"] = Index;
        hashtable["type"] = Type;
        hashtable["titleKey"] = TitleText;
        hashtable["phraseKey"] = MessageText;
        hashtable["time"] = Duration;
        hashtable["switcherThreshold"] = Timeout;
        hashtable["switcherNameMob"] = ContentPrefabPath;
        hashtable["imageToShow"] = ImagePath;
    }

    /// <summary>
    /// Numbered to match the integer stored under the type key.
    /// </summary>
    public enum TutorialMessageType
    {
        MESSAGE = 0,
        SPEECH = 1,
        SWITCHER = 2,
        SWITCHEREXTRA = 3,
        HEALTHBARPOINTER = 4,
        SHOW_HANDS = 5,
    }

    /// <summary>
    /// The name of the element the message is about, as a ShowMessage action gives it; set only
    /// at runtime.
    /// </summary>
    public string element;
}
