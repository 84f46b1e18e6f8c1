/*
 * Gathers small static helpers and extension methods: angle snapping, percent and multiplier
 * conversion, particle visibility, file reads and writes under Application.dataPath, query string
 * parsing and a per-run XOR encoding. Most helpers stand alone. The shared state is the lazily
 * created xorKey used by both EncodeValue and DecodeValue. InvokeRepeatingAfterFrames works
 * through its private coroutine, and the MonoBehaviour particle overloads forward to the
 * GameObject versions.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public static class Utils {
    /// <summary>
    /// The coroutine runs on the given behaviour, so stopping or disabling that behaviour affects
    /// the wait.
    /// </summary>
    public static void InvokeRepeatingAfterFrames(this MonoBehaviour behaviour, string methodName, int frameDelay, float repeatRate) {
        behaviour.StartCoroutine(behaviour.InvokeRepeatingAfterFramesRoutine(methodName, frameDelay, repeatRate));
    }

    private static IEnumerator InvokeRepeatingAfterFramesRoutine(this MonoBehaviour behaviour, string methodName, int frameDelay, float repeatRate){
        int startFrame = Time.renderedFrameCount;
        // This counts rendered frames from the start of the coroutine. A frameDelay of zero or
        // less skips the wait, and InvokeRepeating then starts the repeats with no further delay.
        while (Time.renderedFrameCount - startFrame < frameDelay)
            yield return null;
        behaviour.InvokeRepeating(methodName, 0, repeatRate);
    }

    public static void LogAsUtf8(this byte[] bytes) {
        DebugUtils.Log(new UTF8Encoding().GetString(bytes));
    }

    public static int RandomRange(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }

    public static bool IsBetween(this int value, int min, int max) {
        return value >= min && value <= max;
    }

    /// <summary>
    /// -50 gives 0.5, 25 gives 1.25, and -150 is clamped to 0 instead of -0.5.
    /// </summary>
    public static float PercentToMultiplier(this int percent) {
        return Mathf.Max(0, 1 + percent / 100f);
    }

    public static float PercentToMultiplier(this float percent) {
        return Mathf.Max(0, 1 + percent / 100f);
    }

    /// <summary>
    /// The cast truncates toward zero, so 1.257 gives 25 and 0.999 gives 0 instead of -0.1.
    /// </summary>
    public static int MultiplierToPercent(this float multiplier) {
        return (int)((multiplier - 1) * 100);
    }

    /// <summary>
    /// Snaps the magnitude and then puts the sign back, so 100 gives 120 and -100 gives -120.
    /// Magnitudes of 210 or more give negative values, so 240 gives -120 and 300 gives -60. An
    /// input of 0 matches no branch and is returned as 0.
    /// </summary>
    public static int SnapToHexAngle(this int angle) {
        int sign = (int)Mathf.Sign(angle);
        angle = Mathf.Abs(angle);

        if((0 < angle && angle < 30) || (angle >= 330))
            angle = 0;
        else if ((30 <= angle && angle < 90))
            angle = 60;
        else if ((90 <= angle && angle < 150))
            angle = 120;
        else if ((150 <= angle && angle < 210))
            angle = 180;
        else if ((210 <= angle && angle <= 270))
            angle = -120;
        else if ((270 <= angle && angle < 330))
            angle = -60;
        
        return(sign*angle);

    }

    public static int Sign(this int value) {
        return (int)Mathf.Sign(value);
    }

    public static Vector2 ToVector2XZ(this Vector3 vector) {
        return new Vector2(vector.x, vector.z);
    }

    /// <summary>
    /// 0 seconds gives midnight, January 1, 1970 UTC, shown in the machine's local time zone.
    /// </summary>
    public static DateTime UnixTimeToLocalDateTime(this int seconds) {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
    }

    public static void HideParticles(this GameObject gameObject) {
        // Only the renderers are switched off. The systems keep running, and showing them again
        // resumes whatever is current at that moment.
        foreach(ParticleSystem particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>())
            if (particleSystem.renderer != null)
                particleSystem.renderer.enabled = false;
    }

    public static void ShowParticles(this GameObject gameObject) {
        foreach(ParticleSystem particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>())
            if (particleSystem.renderer != null)
                particleSystem.renderer.enabled = true;
    }

    public static void HideParticles(this MonoBehaviour behaviour) {
        behaviour.gameObject.HideParticles();
    }

    public static void ShowParticles(this MonoBehaviour behaviour) {
        behaviour.gameObject.ShowParticles();
    }

    public static void LoadImageFromDataPath(this Texture2D texture, string fileName) {
        // The path is dataPath, then a fixed string from EB.ac.lk, then fileName. FileMode.Open
        // throws if the file does not exist.
        FileStream fileStream = new FileStream(Application.dataPath + EB.ac.lk(1168674634) + fileName, FileMode.Open, FileAccess.Read);
        BinaryReader binaryReader = new BinaryReader(fileStream);
        byte[] bytes = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
        binaryReader.Close();
        fileStream.Close();
        texture.LoadImage(bytes);
    }

    public static void SaveBytesToDataPath(this WWW www, string fileName) {
        // FileMode.Truncate needs the file to exist already and empties it before writing over it
        // from the start.
        FileStream fileStream = new FileStream(Application.dataPath + EB.ac.lk(1168674634) + fileName, FileMode.Truncate, FileAccess.Write);
        BinaryWriter binaryWriter = new BinaryWriter(fileStream);
        binaryWriter.Write(www.bytes);
        binaryWriter.Close();
        fileStream.Close();
    }

    public static string ToSuffixedString(this int value) {
        return value.ToString() + EB.ac.lk(1168659019);
    }

    public static string ToSuffixedString(this float value) {
        return value.ToString() + EB.ac.lk(1168659019);
    }

    public static string ToSuffixedString(this double value) {
        return value.ToString() + EB.ac.lk(1168659019);
    }

    /// <summary>
    /// True when value and flags share at least one set bit.
    /// </summary>
    public static bool HasAnyFlag(this GridTriggerEvent value, GridTriggerEvent flags) {
        return ((value & flags)!=0);
    }

    /// <summary>
    /// Zero means the key has not been picked yet. The range excludes 0, so once a key is picked it
    /// stays fixed until the program restarts.
    /// </summary>
    private static int xorKey;
    private static int GetXorKey() {
        if(xorKey == 0)
            xorKey = UnityEngine.Random.Range(1, int.MaxValue);
        
        return xorKey;
    }

    /// <summary>
    /// XOR undoes itself, so DecodeValue(EncodeValue(x)) gives back x. A new run picks a new key,
    /// so encoded values only decode within the run that produced them.
    /// </summary>
    public static int EncodeValue(this int value) {
        return value ^ Utils.GetXorKey();
    }

    public static int DecodeValue(this int value) {
        return value ^ Utils.GetXorKey();
    }

    /// <summary>
    /// Returns the value from the first pair whose name equals key, using ordinal comparison and no
    /// URL-decoding. A null or empty url returns defaultValue.
    /// </summary>
    public static string GetQueryParameter(this string url, string key, string defaultValue) {
        if(string.IsNullOrEmpty(url)) {
            return defaultValue;
        }

        string query = new Uri(url).Query;
        query = query.TrimStart(new char[] { '?' });
        string[] array = query.Split(new char[] { '&' });
        for(int i = 0; i < array.Length; i++) {
            string text = array[i];
            // For a pair such as "a=b=c", the value returned is "b", because only the piece
            // between the first and second '=' is used.
            if(text.Split(new char[] { '=' })[0] == key) {
                return text.Split(new char[] { '=' })[1];
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Turns an angle into one of the hex grid's six directions: the nearest multiple of 60
    /// degrees, in [0, 360). 75 gives 60 and -20 gives 0.
    /// </summary>
    public static int FitAngleByGridType(int angle) {
        // Math.Round uses banker's rounding, so exact halves go to the even multiple: 90 gives
        // 1.5, then 2, then 120, while 30 gives 0.5, then 0, then 0.
        int fitted = (int)Math.Round(angle / 60.0) * 60;
        // The extra +360 is needed because C# % keeps the sign of the dividend: -60 gives -60,
        // then 300, then 300.
        return ((fitted % 360) + 360) % 360;
    }

    /// <summary>
    /// Makes the unit the receiver of its own tweener's end.
    /// </summary>
    public static void SetTweenTarget(BaseUnit unit) {
        unit.GetComponent<BaseUnitTweener>().eventReceiver = unit.gameObject;
    }
} //end static class Utils
