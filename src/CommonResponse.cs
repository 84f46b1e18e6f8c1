/*
 * Holds the status parts of a server reply and fills them one way from a decoded JSON hashtable.
 * FromJson copies the code, message, txStatus, resID and error keys into fields, and ToJsonObject
 * refuses the other direction. The exception getter turns errorNumber, the message and the code
 * into a displayable string or key. FromJson also appends any acquiredDailyQuests to the shared
 * completed-quests list and raises an event, so parsing a reply changes global state.
 */
using System.Collections;
using System.Xml.Serialization;

public class CommonResponse : JsonInterface
{
    /// <summary>
    /// Status values in the HTTP numbering, compared against type; 600 lies outside the HTTP range.
    /// </summary>
    public const int Ok = 200;
    public const int PartialContent = 206;
    public const int MultipleChoices = 300;
    public const int NotModified = 304;
    public const int BadRequest = 400;
    public const int CODE_AUTHREQUIRED = 401;
    public const int Forbidden = 403;
    public const int NotFound = 404;
    public const int MethodNotAllowed = 405;
    public const int NotAcceptable = 406;
    public const int Conflict = 409;
    public const int ImATeapot = 418;
    public const int InternalServerError = 500;
    public const int ProprietaryError = 600;


    /// <summary>
    /// Error numbers the client sets itself (EMPTY_RESPONSE, PARSING_ERROR) or the server sends
    /// under "error" when the client's version is too old (APP_VERSION_MISMATCH).
    /// </summary>
    public enum ErrorCode
    {
        EMPTY_RESPONSE = 1,
        PARSING_ERROR = 2,
        APP_VERSION_MISMATCH = 3
    }

    /// <summary>
    /// Backing field for type, which holds the reply's "code" value.
    /// </summary>
    private int authCode;
    private string _message;
    private string _txStatus;
    private string _resID;
    /// <summary>
    /// Server error number from the "error" key; it stays 0 when the key is absent.
    /// </summary>
    public int errorNumber;

    /// <summary>
    /// Excluded from XML serialization.
    /// </summary>
    [XmlIgnore]
    public Request request;

    /// <summary>
    /// Plain accessor over authCode; the exception fallback compares it with Forbidden.
    /// </summary>
    public int type
    {
        get
        {
            return authCode;
        }
        set
        {
            authCode = value;
        }
    }

    /// <summary>
    /// A known errorNumber takes priority over the server message. Codes 10200, 10212 and 10216 give
    /// an empty string, and some cases return raw localization keys, not resolved text.
    /// </summary>
    public string exception
    {
        get
        {
            // errorNumber 0 matches no case, so a reply without an "error" key goes straight to
            // the message fallback below.
            switch (errorNumber)
            {
                case 10200:
                case 10212:
                case 10216:
                    // These codes yield an empty string even when the server sent a message.
                    return string.Empty;

                case 10204:
                case 10243:
                    return StringResolver.Resolve(1168685065);

                case 10188:
                case 10242:
                case 10244:
                    return StringResolver.Resolve(1168685285);

                case 10132:
                case 10136:
                case 10141:
                case 10152:
                case 10156:
                case 10160:
                case 10164:
                case 10165:
                case 10170:
                case 10183:
                case 10192:
                case 10196:
                    return "SCRIPT_REQUIREDFIELDSREQUIRED";

                case 10150:
                case 10167:
                case 10224:
                case 10530:
                    return StringResolver.Resolve(1168685388);

                case 10108:
                case 10250:
                    return StringResolver.Resolve(1168685353);

                case 10116:
                case 10120:
                case 10128:
                case 10140:
                case 10149:
                case 10157:
                case 10166:
                case 10208:
                case 10220:
                case 10225:
                case 10229:
                case 10235:
                case 10239:
                    return "SCRIPT_UNKNOWNERROR";

                case 10100:
                case 10104:
                case 10174:
                case 10254:
                case 10261:
                    return StringResolver.Resolve(1168685513);

                case 10105: return StringResolver.Resolve(1168685121);
                case 10112: return StringResolver.Resolve(1168685141);
                case 10124: return StringResolver.Resolve(1168685103);
                case 10148: return StringResolver.Resolve(1168685419);
                case 10175: return StringResolver.Resolve(1168685551);
                case 10209: return StringResolver.Resolve(1168685239);
                case 10262: return StringResolver.Resolve(1168685279);
                case 80110: return StringResolver.Resolve(1168685257);

                case 40101:
                case 40102:
                case 40103:
                case 40104:
                case 40105: return StringResolver.Resolve(1168685335);
            }

            // Unlisted error codes use the server message. With no message, only type 403
            // gets the required-fields key; every other code gets the unknown-error key.
            if (string.IsNullOrEmpty(_message))
            {
                switch (authCode)
                {
                    case Forbidden:         
                        return "SCRIPT_REQUIREDFIELDSREQUIRED";
                    default:
                        return "SCRIPT_UNKNOWNERROR";
                }
            }
            else
            {
                // A server message is returned as sent, without localization.
                return _message;
            }
        }
        set
        {
            _message = value;
        }
    }

    /// <summary>
    /// Holds the reply's "txStatus" value.
    /// </summary>
    public string Detail
    {
        get
        {
            return _txStatus;
        }

        set
        {
            _txStatus = value;
        }
    }
    /// <summary>
    /// Holds the reply's "resID" value.
    /// </summary>
    public string Info
    {
        get
        {
            return _resID;
        }

        set
        {
            _resID = value;
        }
    }

    public CommonResponse() { }

    public CommonResponse(Hashtable ht)
        : base(ht)
    { }

    #region JsonInterface
    /// <summary>
    /// Each key is read only when present, so missing keys leave the earlier field values. The
    /// casts unbox directly, so a "code" or "error" value that is not a boxed int throws
    /// InvalidCastException.
    /// </summary>
    public override void FromJson(Hashtable ht)
    {
        if (ht.Contains("code"))
        {
            type = (int)ht["code"];
        }

        if (ht.Contains("message"))
        {
            // This sets only the raw message. Reading exception can still return text picked by
            // errorNumber.
            exception = (string)ht["message"];
        }

        if (ht.Contains("txStatus"))
        {
            Detail = (string)ht["txStatus"];
        }

        if (ht.Contains("resID"))
        {
            Info = (string)ht["resID"];
        }

        if (ht.Contains("error"))
        {
            errorNumber = (int)ht["error"];
        }

        // Quests are appended, never replaced, so the shared list grows across replies and keeps
        // duplicates. The event fires when the list is non-empty after the append, which also
        // holds when this reply's array was empty but earlier quests remain.
        if (ht.Contains("acquiredDailyQuests"))
        {
            CompleatedDailyQuestsContainer.Instance.CompletedQuests.AddRange(((ArrayList)ht["acquiredDailyQuests"]).toList<DailyQuest>());
            if ((CompleatedDailyQuestsContainer.Instance.CompletedQuests != null) && (CompleatedDailyQuestsContainer.Instance.CompletedQuests.Count > 0))
            {
                EventBus.SendEvent("EVENT_QUEST_PROCESSED");
            }
        }
    }

    /// <summary>
    /// Serialization back to JSON is not supported; any call throws NotSupportedException.
    /// </summary>
    public override void ToJsonObject(Hashtable ht)
    {
        throw new System.NotSupportedException();
    }

    public override string ToString()
    {
        // This shows the resolved exception text, not the raw server message.
        return string.Format("[{0}: Code : {1}, UserMessage:{2}, txStatus:{3}, resID:{4}]", base.ToString(), type, exception, Detail, Info);
    }
    #endregion
}
