// Stand-in for iTween: each tween is an iTween component on its target that moves, scales or interpolates over frames and calls its onupdate/oncomplete methods by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeInOutCubic, easeOutQuint, easeOutExpo, easeOutBack }

    enum Kind { Move, Scale, Value }

    Kind kind;
    Hashtable args;
    EaseType ease;
    float delay, duration, elapsed;
    bool realTime, local, running;
    Vector3 from, to;
    Vector3[] curve;

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    /// <summary>Interpolates "from" to "to" (Color, float or Vector3), sending each value to the onupdate method.</summary>
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    /// <summary>Ends every tween on the target where it stands, without calling its oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    /// <summary>Draws the path as a gizmo in the editor; nothing is drawn here.</summary>
    public static void DrawPath(Transform[] path) { }

    public static float PathLength(Transform[] path) { return PathLength(Positions(path)); }

    /// <summary>The length of the curve MoveTo follows through the points, measured over 20 steps a point.</summary>
    public static float PathLength(Vector3[] path)
    {
        if (path.Length < 2) return 0f;
        Vector3[] points = Padded(path);
        float length = 0f;
        Vector3 previous = path[0];
        int steps = path.Length * 20;
        for (int i = 1; i <= steps; i++)
        {
            Vector3 point = CurvePoint(points, (float)i / steps);
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        return length;
    }

    static void Launch(GameObject target, Kind kind, Hashtable arguments)
    {
        // Keys are read without regard to case ("easeType", "IgnoreTimeScale").
        var args = new Hashtable();
        foreach (DictionaryEntry entry in arguments)
            args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.local = args.Contains("islocal") && (bool)args["islocal"];
        tween.ease = !args.Contains("easetype") ? EaseType.easeOutExpo
            : args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
    }

    void Update()
    {
        if (args == null) return;
        float step = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= step;
            if (delay > 0f) return;
            Begin();
            step = 0f;
        }
        elapsed += step;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(Ease(ease, t));
        if (t >= 1f)
        {
            Dispose();
            Callback("oncomplete", null);
        }
    }

    /// <summary>Takes the start values where the target stands now; a tween of the same kind already running on it ends.</summary>
    void Begin()
    {
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.running && other.kind == kind)
                other.Dispose();
        running = true;

        float distance = 0f;
        switch (kind)
        {
            case Kind.Move:
                from = local ? transform.localPosition : transform.position;
                if (args.Contains("path"))
                {
                    var path = args["path"] as Vector3[] ?? Positions((Transform[])args["path"]);
                    if (path[0] != from)
                    {
                        // The curve starts where the object stands.
                        var joined = new Vector3[path.Length + 1];
                        joined[0] = from;
                        path.CopyTo(joined, 1);
                        path = joined;
                    }
                    curve = Padded(path);
                    distance = PathLength(path);
                }
                else
                {
                    to = Target(from, "position");
                    distance = Vector3.Distance(from, to);
                }
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = Target(from, "scale");
                distance = Vector3.Distance(from, to);
                break;
        }

        if (args.Contains("speed") && kind != Kind.Value)
            duration = distance / Convert.ToSingle(args["speed"]);
        else
            duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
    }

    /// <summary>The end point: the whole vector under key, then any single x, y or z given.</summary>
    Vector3 Target(Vector3 start, string key)
    {
        Vector3 end = args.Contains(key) ? (Vector3)args[key] : start;
        if (args.Contains("x")) end.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) end.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) end.z = Convert.ToSingle(args["z"]);
        return end;
    }

    void Apply(float e)
    {
        switch (kind)
        {
            case Kind.Move:
                Vector3 position = curve != null ? CurvePoint(curve, e) : from + (to - from) * e;
                if (local) transform.localPosition = position;
                else transform.position = position;
                break;
            case Kind.Scale:
                transform.localScale = from + (to - from) * e;
                break;
            case Kind.Value:
                Callback("onupdate", Interpolate(args["from"], args["to"], e));
                break;
        }
    }

    static object Interpolate(object a, object b, float e)
    {
        if (a is Color ca)
        {
            var cb = (Color)b;
            return new Color(ca.r + (cb.r - ca.r) * e, ca.g + (cb.g - ca.g) * e, ca.b + (cb.b - ca.b) * e, ca.a + (cb.a - ca.a) * e);
        }
        if (a is Vector3 va) return va + ((Vector3)b - va) * e;
        float fa = Convert.ToSingle(a);
        return fa + (Convert.ToSingle(b) - fa) * e;
    }

    /// <summary>Sends the named callback to its target (the "...target" argument, else this object), with its "...params" or the value.</summary>
    void Callback(string which, object value)
    {
        if (!args.Contains(which)) return;
        var receiver = args[which + "target"] as GameObject ?? gameObject;
        object parameter = args.Contains(which + "params") ? args[which + "params"] : value;
        receiver.SendMessage((string)args[which], parameter, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        running = false;
        enabled = false;
        Destroy(this);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(2f - 2f * t, 2f) / 2f;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBack:
                const float overshoot = 1.70158f;
                return 1f + (overshoot + 1f) * Mathf.Pow(t - 1f, 3f) + overshoot * Mathf.Pow(t - 1f, 2f);
            default: return t;
        }
    }

    static Vector3[] Positions(Transform[] path)
    {
        var points = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++) points[i] = path[i].position;
        return points;
    }

    /// <summary>The points with a control point added at each end: mirrored, or the neighbours across the join for a closed path.</summary>
    static Vector3[] Padded(Vector3[] path)
    {
        int n = path.Length;
        var points = new Vector3[n + 2];
        path.CopyTo(points, 1);
        bool closed = path[0] == path[n - 1];
        points[0] = closed && n > 2 ? path[n - 2] : path[0] + (path[0] - path[1]);
        points[n + 1] = closed && n > 2 ? path[1] : path[n - 1] + (path[n - 1] - path[n - 2]);
        return points;
    }

    /// <summary>The Catmull-Rom curve through the padded points at t in 0..1.</summary>
    static Vector3 CurvePoint(Vector3[] points, float t)
    {
        int sections = points.Length - 3;
        int i = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - i;
        Vector3 a = points[i], b = points[i + 1], c = points[i + 2], d = points[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
