/*
 * Builds one signed HTTP request per component: AddParameter calls fill a WWWForm and translate
 * each key through a static table, and GetEncodedMessage wraps the form bytes with an HMAC-SHA256
 * signature before WWW sends them. Awake adds the shared client fields as soon as the component is
 * added, so callers add their own fields afterwards. Callers then call SendRequest, which runs
 * SendLater as a coroutine, or SendSimpleRequest, which waits in place. SendLater turns the reply
 * into a T that must be a CommonResponse implementing JsonInterface. It handles a 401 by waiting
 * for re-authentication and resending itself through NetworkController, and a version mismatch by
 * raising the update popup. Except on that resend, SendLater ends by cancelling its blocker popup
 * and destroying the component, so each component serves a single request.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;


public class Request : MonoBehaviour
{
    /// <summary>
    /// Only read by kill, which logs it when it is non-empty.
    /// </summary>
    public string blockerMessage;
    /// <summary>
    /// When false, SendLater skips its error log for a failed WWW; onFailure is still called either
    /// way.
    /// </summary>
    public bool logFailure = true;

    /// <summary>
    /// Seconds that SendLater and SendSimpleRequest wait for the WWW before giving up, measured in
    /// real time. It is static, so it applies to every request, and it is also the base of the 401
    /// re-authentication wait.
    /// </summary>
    public static int Timeout = 15;
    /// <summary>
    /// Extra seconds added to Timeout for the 401 re-authentication wait: with the defaults, 15 + 5
    /// gives up to 20 one-second checks.
    /// </summary>
    public static int Thresold = 5;

    /// <summary>
    /// The WWW of the current send; each send replaces it.
    /// </summary>
    private WWW www;
    private bool m_IsPost;

    /// <summary>
    /// The address a request prepared by InitMoveBlitz goes to; NetworkController.SendRequest(Request)
    /// sends it there.
    /// </summary>
    public string url { get; private set; }
    /// <summary>
    /// Maps the key a caller hands AddParameter to the field name written into the form. Several
    /// values here repeat, so two keys can land on the same field name. A key missing from the
    /// table goes out unchanged and logs a warning. The table is built once and shared by every
    /// request.
    /// </summary>
    private static Dictionary<string, string> saveDictionary = new Dictionary<string, string>{{E.lk(1168644066),E.lk(1168675090)},
                                                                                            {E.lk(1168692038),E.lk(1168641257)},
                                                                                            {E.lk(1168645448),E.lk(1168639542)},
                                                                                            {E.lk(1168644823),E.lk(1168641264)},
                                                                                            {E.lk(1168641275),E.lk(1168673515)},
                                                                                            {E.lk(1168641227),E.lk(1168675098)},
                                                                                            {E.lk(1168644802),E.lk(1168675298)},
                                                                                            {E.lk(1168645497),E.lk(1168639489)},
                                                                                            {E.lk(1168645481),E.lk(1168674662)},
                                                                                            {E.lk(1168641245),E.lk(1168675306)},
                                                                                            {E.lk(1168681517),E.lk(1168641195)},
                                                                                            {E.lk(1168642914),E.lk(1168675314)},
                                                                                            {E.lk(1168674238),E.lk(1168675268)},
                                                                                            {E.lk(1168644308),E.lk(1168639696)},
                                                                                            {E.lk(1168690648),E.lk(1168675276)},
                                                                                            {E.lk(1168644671),E.lk(1168700017)},
                                                                                            {E.lk(1168641202),E.lk(1168671862)},
                                                                                            {E.lk(1168641157),E.lk(1168641177)},
                                                                                            {E.lk(1168681139),E.lk(1168675292)},
                                                                                            {E.lk(1168644775),E.lk(1168699828)},
                                                                                            {E.lk(1168692186),E.lk(1168675236)},
                                                                                            {E.lk(1168697895),E.lk(1168675292)},
                                                                                            {E.lk(1168698449),E.lk(1168675252)},
                                                                                            {E.lk(1168684828),E.lk(1168675260)},
                                                                                            {E.lk(1168645703),E.lk(1168676529)},
                                                                                            {E.lk(1168678619),E.lk(1168675204)},
                                                                                            {E.lk(1168698434),E.lk(1168675225)},
                                                                                            {E.lk(1168700949),E.lk(1168641376)},
                                                                                            {E.lk(1168701123),E.lk(1168699978)},
                                                                                            {E.lk(1168701094),E.lk(1168699950)},
                                                                                            {E.lk(1168681027),E.lk(1168699996)},
                                                                                            {E.lk(1168644040),E.lk(1168675425)},
                                                                                            {E.lk(1168683037),E.lk(1168673846)},
                                                                                            {E.lk(1168700931),E.lk(1168699445)},
                                                                                            {E.lk(1168701168),E.lk(1168699971)},
                                                                                            {E.lk(1168701140),E.lk(1168699943)},
                                                                                            {E.lk(1168641387),E.lk(1168675433)},
                                                                                            {E.lk(1168644445),E.lk(1168675441)},
                                                                                            {E.lk(1168644654),E.lk(1168675449)},
                                                                                            {E.lk(1168641397),E.lk(1168639844)},
                                                                                            {E.lk(1168673444),E.lk(1168675393)},
                                                                                            {E.lk(1168700978),E.lk(1168700024)},
                                                                                            {E.lk(1168644620),E.lk(1168674627)},
                                                                                            {E.lk(1168643838),E.lk(1168676536)},
                                                                                            {E.lk(1168690665),E.lk(1168690808)},
                                                                                            {E.lk(1168701064),E.lk(1168671809)},
                                                                                            {E.lk(1168644635),E.lk(1168674673)},
                                                                                            {E.lk(1168643842),E.lk(1168675401)},
                                                                                            {E.lk(1168641348),E.lk(1168675409)},
                                                                                            {E.lk(1168701114),E.lk(1168675417)},
                                                                                            {E.lk(1168641367),E.lk(1168641315)},
                                                                                            {E.lk(1168641322),E.lk(1168641336)},
                                                                                            {E.lk(1168641283),E.lk(1168675670)},
                                                                                            {E.lk(1168644397),E.lk(1168686234)},
                                                                                            {E.lk(1168645393),E.lk(1168675401)},
                                                                                            {E.lk(1168644788),E.lk(1168641299)},
                                                                                            {E.lk(1168645465),E.lk(1168639514)},
                                                                                            {E.lk(1168641306),E.lk(1168699434)},
                                                                                            {E.lk(1168701689),E.lk(1168701689)},
                                                                                            {E.lk(1168640333),E.lk(1168641522)},
                                                                                            {E.lk(1168641533),E.lk(1168641479)},
                                                                                            {E.lk(1168645071),E.lk(1168699915)},
                                                                                            {E.lk(1168645027),E.lk(1168699922)},
                                                                                            {E.lk(1168645047),E.lk(1168699933)},
                                                                                            {E.lk(1168645005),E.lk(1168700132)},
                                                                                            {E.lk(1168645422),E.lk(1168639742)},
                                                                                            {E.lk(1168641486),E.lk(1168697001)},
                                                                                            {E.lk(1168644843),E.lk(1168639496)},
                                                                                            {E.lk(1168646107),E.lk(1168641499)},
                                                                                            {E.lk(1168690635),E.lk(1168676663)},
                                                                                            {E.lk(1168690680),E.lk(1168672313)},
                                                                                            {E.lk(1168644854),E.lk(1168699793)}
    }; 

    /// <summary>
    /// Queued values go out JSON-encoded with the next request built by Awake or SendSimpleRequest, and
    /// then the list is cleared. The list is static, so every request shares it.
    /// </summary>
    public static void AppendExcludedFieldValue(int value){
        // ArrayList keeps duplicates and insertion order, so a value queued twice is sent twice.
        excludedFieldValues.Add(value);
    }
    /// <summary>
    /// Holds fields in the order they were added; these bytes are what gets signed and sent. The
    /// form is never emptied, so a resend after a 401 carries every field again.
    /// </summary>
    private WWWForm _parameters = new WWWForm();

    /// <summary>
    /// Static, so one list serves all Request instances; whichever request builds its parameters
    /// first takes the queued values and clears them.
    /// </summary>
    private static ArrayList excludedFieldValues = new ArrayList();

    /// <summary>
    /// Unity calls Awake when the component is added, so these shared fields sit in the form ahead
    /// of any caller-added field. The bool field goes out as 1.
    /// </summary>
    void Awake()
    {
        AddParameter(E.lk(1168641348), E.lk(1168641442));
        AddParameter(E.lk(1168641227), Version.VersionName);
        AddParameter(E.lk(1168692186), Platform.GetName().ToLower());
        AddParameter(E.lk(1168640333), GameSettings.Instance.GetClientID());
        AddParameter(E.lk(1168641157), true);
        // The queued values go out together as one JSON array in a single field and are then
        // cleared, so a later request does not send them again.
        if(excludedFieldValues != null && excludedFieldValues.Count > 0){
            AddParameter(E.lk(1168641486), MiniJSON.jsonEncode(excludedFieldValues));
            excludedFieldValues.Clear();
        }
    }

    /// <summary>
    /// Uses the translated name when the key is in saveDictionary; otherwise it uses the key as is
    /// and logs a warning naming it. WWWForm appends rather than replaces, so adding the same key
    /// twice sends two fields.
    /// </summary>
    public void AddParameter(string key, string value)
    {
        if (saveDictionary.ContainsKey(key))
        {
            _parameters.AddField(saveDictionary[key], value);
        }
        else
        {
            _parameters.AddField(key, value);
            DebugUtils.LogWarning(E.lk(1168641458) + key);
        }
    }

    /// <summary>
    /// Same key handling as the string overload, for an integer value.
    /// </summary>
    public void AddParameter(string key, int value)
    {
        if (saveDictionary.ContainsKey(key))
        {
            _parameters.AddField(saveDictionary[key], value);
        }
        else
        {
            _parameters.AddField(key, value);
            DebugUtils.LogWarning(E.lk(1168641458) + key);
        }
    }

    /// <summary>
    /// Booleans go out as integers: true becomes 1 and false becomes 0.
    /// </summary>
    public void AddParameter(string key, bool value)
    {
        if (saveDictionary.ContainsKey(key))
        {
            _parameters.AddField(saveDictionary[key], value ? 1 : 0);
        }
        else
        {
            _parameters.AddField(key, value ? 1 : 0);
            DebugUtils.LogWarning(E.lk(1168641458) + key);
        }
    }

    /// <summary>
    /// Marks the request as a POST. Every request posts its signed form, so this only records what
    /// the caller asked for.
    /// </summary>
    public void SetMethodPOST()
    {
        m_IsPost = true;
    }

    /// <summary>
    /// Prepares a blitz move: a POST to the move address, answered by MoveBlitzResponce.
    /// </summary>
    public void InitMoveBlitz()
    {
        SetMethodPOST();
        url = NetworkController.BASE_URL + NetworkController.METHOD_BLITZ_MOVE;
    }

    /// <summary>
    /// Copies the stored preference under that key into the form, translated by saveDictionary like
    /// any other field; a missing or empty value adds nothing. SendLater calls this just before
    /// resending after re-authentication.
    /// </summary>
    public void AppendAchievementToken(){
        if (PlayerPrefsExt.HasKey(E.lk(1168644066)))
        {
            string achieveInfo = PlayerPrefsExt.GetString(E.lk(1168644066));
            if (achieveInfo != string.Empty)
            {
                AddParameter(E.lk(1168644066),achieveInfo);
            } 
        }
    }

    /// <summary>
    /// Sends without a failure callback, so errors are only logged.
    /// </summary>
    public void SendRequest<T>(string url, Callback<T> onSuccess) where T : new()
    {
        SendRequest(url, onSuccess, null);
    }

    /// <summary>
    /// The coroutine belongs to this component, so stopping its coroutines or destroying it ends
    /// the send.
    /// </summary>
    public void SendRequest<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
    {
        StartCoroutine(SendLater(url, onSuccess, onFailure));
    }

    /// <summary>
    /// Aborts the send: it stops this component's coroutines, logs, removes the blocker and
    /// destroys the component, and calls neither callback. Destroy takes effect at the end of the
    /// frame, so code already running, such as SendLater's 401 branch, goes on to its next yield.
    /// </summary>
    public void kill()
    {
        StopAllCoroutines();
        DebugUtils.LogWarning(E.lk(1168641420));
        if (!string.IsNullOrEmpty(blockerMessage))
        {
            DebugUtils.LogWarning(E.lk(1168641637) + blockerMessage);
        }
        PopupStack.Instance.CancelBlocker(this);
        Destroy(this);
    }

    /// <summary>
    /// The key is the server host, a fixed text, the seed and the install token (the client id), in
    /// that order, as UTF-8. A change to any part changes every signature, so all parts must match
    /// what the server uses.
    /// </summary>
    private byte[] GetHashKey()
    {
        string seed = E.lk(1168641604);
        // DnsSafeHost keeps only the host name, without scheme, port or path, so base URLs that
        // differ only in those parts give the same key.
        Uri serverUri = new Uri(NetworkController.BASE_URL);
        string url = serverUri.DnsSafeHost;
        url += E.lk(1168641620);
        url = url + seed + GameSettings.Instance.GetClientID();
        return Encoding.UTF8.GetBytes(url);
    }

    /// <summary>
    /// Signs and wraps the form. The HMAC-SHA256 of the form's raw bytes, keyed by GetHashKey, and
    /// the bytes themselves both go out Base64-encoded in a new two-field form. The 32-byte hash
    /// always encodes to 44 characters. The server has to decode the first field and hash those
    /// same bytes, and the original fields are only readable after that decoding.
    /// </summary>
    private WWWForm GetEncodedMessage(WWWForm content){
        byte[] hash;
        // The using block disposes the HMAC once the single hash is computed.
        using (HMAC hmac = new HMACSHA256(GetHashKey()))
        {
            hash = hmac.ComputeHash(content.data);
        }

        WWWForm form = new WWWForm();
        string encodedMessageKey = E.lk(1168641578);
        form.AddField(E.lk(1168641589), Convert.ToBase64String(content.data));
        form.AddField(encodedMessageKey, Convert.ToBase64String(hash));
        return form;
    }

    /// <summary>
    /// Sends and waits on the calling thread instead of in a coroutine. It adds the shared fields,
    /// spins until the WWW finishes or Timeout seconds pass, and then parses the reply into T,
    /// which must implement JsonInterface. There is no blocker popup and no 401 or version
    /// handling, and the component is not destroyed. After a timeout neither callback runs.
    /// </summary>
    public void SendSimpleRequest<T>(string url, Callback<T> onSuccess, Callback onFailure) where T : new(){
        AddParameter(E.lk(1168641348), E.lk(1168641442));
        AddParameter(E.lk(1168641227), Version.VersionName);
        AddParameter(E.lk(1168692186), Platform.GetName().ToLower());
        AddParameter(E.lk(1168640333), GameSettings.Instance.GetClientID());
        if(excludedFieldValues != null && excludedFieldValues.Count > 0){
            AddParameter(E.lk(1168641486), MiniJSON.jsonEncode(excludedFieldValues));
            excludedFieldValues.Clear();
        }
        www = new WWW(url, GetEncodedMessage(_parameters));
        
        // The deadline is in real time since startup; for example, 100.0 + 15 gives 115.0.
        float maxTime = Time.realtimeSinceStartup + Timeout;
        while (!www.isDone && Time.realtimeSinceStartup < maxTime) ;

        T response;

        // default(T) is non-null only for value types; for a class T it is null, so a new T() is
        // made.
        response = default(T) != null ? default(T) : new T();

        // Only a finished WWW is handled; an unfinished one ends the call with no callback.
        if (www.isDone){
            if (www.error == null){
                // A body that is not a JSON object leaves the response as constructed, and
                // onSuccess still receives it.
                Hashtable payload = MiniJsonExtensions.hashtableFromJson(www.text);
                if (payload != null)
                    ((JsonInterface)(object)response).FromJson(payload);

                onSuccess(response);
            }else{
                DebugUtils.LogError(www.error);
                if(onFailure != null){
                    onFailure();
                }
            }
        }
    }

    IEnumerator SendLater<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
    {
        if(PopupStack.Instance != null){
            PopupStack.Instance.ShowBlockerMessage(this);
        }
        // The form is signed at this point, so fields added afterwards are not part of this send.
        www = new WWW(url, GetEncodedMessage(_parameters));


        // The WWW is checked once a second, so a reply is noticed up to a second late and the
        // timeout lands within about a second of Timeout.
        float maxTime = Time.realtimeSinceStartup + Timeout;
        while (!www.isDone && Time.realtimeSinceStartup < maxTime)
        {
            yield return new WaitForSeconds(1.0f);
        }

        // Timed out: the WWW is disposed, and onFailure, if given, runs before the blocker is
        // removed and the component destroyed.
        if (!www.isDone)
        {
            www.Dispose();
            if (onFailure != null)
                onFailure(this);
            DebugUtils.LogWarning(E.lk(1168640769));
            if (PopupStack.Instance != null)
                PopupStack.Instance.CancelBlocker(this);
            Destroy(this);
            yield break;
        }


        // Transport error: onFailure, if given, receives this Request. The log text depends on
        // whether a callback exists, and logFailure only silences the log.
        if (www.error != null)
        {
            if (onFailure != null)
            {
                if (logFailure)
                    DebugUtils.LogError(E.lk(1168641064) + www.error);
                onFailure(this);
            }else{
                if (logFailure)
                    DebugUtils.LogError(E.lk(1168641081) + www.error);
            }

            if (PopupStack.Instance != null)
                PopupStack.Instance.CancelBlocker(this);
            Destroy(this);
            yield break;
        }

        DebugUtils.Log(www.url);

        // These two markers only choose the log level; the reply is handled the same either way.
        if (www.text.Contains(E.lk(1168640793)) || www.text.Contains(E.lk(1168641002))){
            DebugUtils.LogError(www.text);
        }else{
            DebugUtils.Log(www.text);
        }

        T response;
        // An empty body becomes a synthetic failure, so callers get type 500 with EMPTY_RESPONSE
        // instead of a blank object. The cast requires T to derive from CommonResponse.
        if (string.IsNullOrEmpty(www.text))
        {
            DebugUtils.LogError(E.lk(1168641020));
            response = default(T) != null ? default(T) : new T();
            ((CommonResponse)(object)response).type = 500;
            ((CommonResponse)(object)response).errorNumber = (int)CommonResponse.ErrorCode.EMPTY_RESPONSE;
            ((CommonResponse)(object)response).exception = E.lk(1168641020);
        }else{
            // FromJson only runs when the body parses to a JSON object; otherwise the fields keep
            // their constructed values.
            response = default(T) != null ? default(T) : new T();
            Hashtable payload = MiniJsonExtensions.hashtableFromJson(www.text);
            if (payload != null)
                ((JsonInterface)(object)response).FromJson(payload);
        }

        // A body containing this marker replaces whatever was parsed with a fresh type-500
        // PARSING_ERROR response, even when parsing succeeded.
        if (www.text.Contains(E.lk(1168640986)))
        {
            response = default(T) != null ? default(T) : new T();
            ((CommonResponse)(object)response).type = 500;
            ((CommonResponse)(object)response).errorNumber = (int)CommonResponse.ErrorCode.PARSING_ERROR;
            ((CommonResponse)(object)response).exception = E.lk(1168640897);
        }

        ((CommonResponse)(object)response).request = this;

        // The response now holds a reference to this Request. A 401 clears
        // NetworkController.IsAuthenticated, then checks once a second for it to turn true again.
        // It checks up to Timeout + Thresold times: with the defaults the post-decrement runs the
        // loop for 20 down to 1, giving 20 waits.
        if (((CommonResponse)(object)response).type == 401)
        {
            DebugUtils.LogWarning(E.lk(1168640927));
            NetworkController.IsAuthenticated = false;

            int authRetryTimeout = Timeout + Thresold;
            while(!NetworkController.IsAuthenticated && authRetryTimeout-- > 0){
                yield return new WaitForSeconds(1.0f);
            }
            // Re-authenticated: the stored achievement token is added, and this same Request, with
            // every field it already holds, is sent again to the url this coroutine was given. The
            // blocker stays up and the component is not destroyed here, because the resend goes
            // through it.
            if(NetworkController.IsAuthenticated){
                AppendAchievementToken();
                NetworkController.Instance.SendRequest(this, url, onSuccess, onFailure);
            }else{
                // Still not authenticated after the wait: the request is aborted, and onSuccess
                // still receives the 401 response.
                kill();
                if (onSuccess != null)
                {
                    onSuccess(response);
                }
            }
            yield break;
        }

        // A version mismatch calls neither callback. The component is removed and the client is
        // marked disconnected, then the update popup event is raised before an external link
        // opens.
        if (((CommonResponse)(object)response).type == 500 && ((CommonResponse)(object)response).errorNumber == (int)CommonResponse.ErrorCode.APP_VERSION_MISMATCH)
        {
            DebugUtils.LogWarning(E.lk(1168641144));
            PopupStack.Instance.CancelBlocker(this);
            Destroy(this);
            NetworkController.IsConnected = false;
            EventManager.Instance.DispatchEvent(Constants.EventShowNewVersionAvailablePopup);
            OpenURL.ExternalLink(E.lk(1168687799));
            yield break;
        }

        // Normal delivery: onSuccess runs before the blocker is removed and the component
        // destroyed.
        if (onSuccess != null)
        {
            onSuccess(response);
        }
        if (PopupStack.Instance != null)
            PopupStack.Instance.CancelBlocker(this);
        Destroy(this);
    }

    /// <summary>
    /// ShowError without a failure callback.
    /// </summary>
    public void ShowError<T>(string url, Callback<T> onSuccess) where T : new()
    {
        ShowError(url, onSuccess, null);
    }

    /// <summary>
    /// With no network reachable, this only marks the client disconnected and calls no callback;
    /// otherwise DisplayError runs as a coroutine.
    /// </summary>
    public void ShowError<T>(string url, Callback<T> onSuccess, Callback onFailure) where T : new()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NetworkController.IsConnected = false;
        }
        else
        {
            StartCoroutine(DisplayError(url, onSuccess, onFailure));
        }
    }

    /// <summary>
    /// Shows the blocker for two seconds, then hands onSuccess a fresh T with type 304 and removes
    /// itself; no request is sent.
    /// </summary>
    IEnumerator DisplayError<T>(string url, Callback<T> onSuccess, Callback onFailure) where T : new()
    {
        PopupStack.Instance.ShowBlockerMessage(this);
        DebugUtils.LogWarning(E.lk(1168641030));
        yield return new WaitForSeconds(2.0f);
        // new T() is used directly here, and the cast needs T to be a CommonResponse.
        T response = new T();
        ((CommonResponse)(object)response).type = 304;
        onSuccess(response);
        PopupStack.Instance.CancelBlocker(this);
        Destroy(this);
    }
}
