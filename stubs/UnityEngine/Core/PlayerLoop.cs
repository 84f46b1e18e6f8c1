// Stand-in for the Unity player's frame loop: the host calls RunFrame(); it calls Start/Update/LateUpdate,
// advances coroutines and Invoke calls, destroys at the end of the frame and loads the scene asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        /// <summary>Seconds of game time each frame lasts (before Time.timeScale).</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Builds the named scene's objects; set by the host. Called by Application.LoadLevel.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static string s_PendingLevel;
        static float s_FixedTime;
        static AsyncOperation s_PendingOperation;
        internal static bool CreatingAssets;

        class InvokeCall { public MonoBehaviour target; public string method; public float at; public float repeat; }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            // Each frame advances game time by the fixed FrameTime (1/30 s by default, so 30
            // frames make one second of game time), not by the measured frame length as in Unity,
            // so a run gives the same times however fast the host calls RunFrame.
            Time.Advance(FrameTime);
            RunStarts();
            // FixedUpdate runs once for each fixed step the frame's time covers, with deltaTime the fixed step.
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
            {
                Time.InFixedStep = true;
                foreach (var b in s_Behaviours.ToList())
                    if (b.m_Started && b.m_EnabledFired && !b.m_Destroyed) CallMessage(b, "FixedUpdate");
                Time.InFixedStep = false;
            }
            foreach (var b in s_Behaviours.ToList())
                if (b.m_Started && b.m_EnabledFired && !b.m_Destroyed) CallMessage(b, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (var b in s_Behaviours.ToList())
                if (b.m_Started && b.m_EnabledFired && !b.m_Destroyed) CallMessage(b, "LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (s_PendingLevel != null) LoadPendingLevel();
        }

        /// <summary>Runs frames until the game quits or the count is reached.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
        }

        /// <summary>Destroys every object and clears time, queues and quit state (a fresh player).</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToList()) if (go.transform.parent == null) go.DestroyNow();
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            s_PendingLevel = null; s_PendingOperation = null; s_FixedTime = 0f;
            QuitRequested = false;
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
            Time.ResetClock();
            Application.loadedLevelName = "";
        }

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.ToList(); }
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        // ---- messages -------------------------------------------------------------------------

        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            string key = type.FullName + ":" + name + ":" + paramCount;
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
            return s_Methods[key] = m;
        }

        internal static bool CallMessage(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            Invoke(b, m, null);
            return true;
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(b, args);
                if (r is IEnumerator routine && b.gameObject != null && b.gameObject.activeInHierarchy) StartCoroutine(b, routine, m.Name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>SendMessage: calls the method on every behaviour of the object that has it; true if one had.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (var c in go.m_Components.ToList())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                var m1 = FindMethod(b.GetType(), name, 1);
                if (m1 != null && (value == null ? !m1.GetParameters()[0].ParameterType.IsValueType : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(b, m1, new[] { value }); received = true; continue;
                }
                var m0 = FindMethod(b.GetType(), name, 0);
                if (m0 != null) { Invoke(b, m0, null); received = true; continue; }
                if (m1 != null) { Invoke(b, m1, new object[] { null }); received = true; }
            }
            return received;
        }

        // ---- lifecycle ------------------------------------------------------------------------

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.AllInTree())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_Components.ToList())
                        if (c is MonoBehaviour b) Activate(b);
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_Destroyed) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                s_Behaviours.Add(b);
                CallMessage(b, "Awake");
                if (b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.m_Enabled && !b.m_EnabledFired)
            {
                b.m_EnabledFired = true;
                CallMessage(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.AllInTree())
                foreach (var c in t.gameObject.m_Components.ToList())
                    if (c is MonoBehaviour b)
                    {
                        StopCoroutines(b, x => true);
                        Disable(b);
                    }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.m_EnabledFired) return;
            b.m_EnabledFired = false;
            CallMessage(b, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b);
            else Disable(b);
        }

        internal static void DestroyBehaviour(MonoBehaviour b)
        {
            Disable(b);
            StopCoroutines(b, x => true);
            CancelInvoke(b, null);
            if (b.m_Awoken) CallMessage(b, "OnDestroy");
            s_Behaviours.Remove(b);
        }

        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var b in s_Behaviours.ToList())
                {
                    if (b.m_Started || !b.m_EnabledFired || b.m_Destroyed) continue;
                    b.m_Started = true;
                    more = true;
                    CallMessage(b, "Start");
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) s_DestroyQueue.Remove(p);
            foreach (var p in due) if (!p.Key.m_Destroyed) p.Key.DestroyNow();
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            if (!c.Step()) s_Coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines.ToList())
                if (c.m_Owner == (object)owner && which(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        static void RunCoroutines()
        {
            foreach (var c in s_Coroutines.ToList())
            {
                if (c.m_Done) { s_Coroutines.Remove(c); continue; }
                if (c.Step()) s_Coroutines.Remove(c);
            }
        }

        // ---- Invoke -----------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeCall { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_Invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var call in s_Invokes.ToList())
            {
                if (call.at > Time.time || !s_Invokes.Contains(call)) continue;
                if (call.repeat > 0f) call.at += call.repeat;
                else s_Invokes.Remove(call);
                if (call.target.m_Destroyed) { s_Invokes.Remove(call); continue; }
                if (!CallMessage(call.target, call.method))
                    Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
            }
        }

        // ---- scenes -----------------------------------------------------------------------------

        internal static AsyncOperation RequestLevel(string name)
        {
            s_PendingLevel = name;
            return s_PendingOperation = new AsyncOperation();
        }

        static void LoadPendingLevel()
        {
            string level = s_PendingLevel;
            var op = s_PendingOperation;
            s_PendingLevel = null; s_PendingOperation = null;
            foreach (var go in s_Objects.ToList())
                if (go.transform.parent == null && !go.m_KeepOnLoad) go.DestroyNow();
            Application.loadedLevelName = level;
            Time.LevelLoaded();
            // SceneBuilder takes the place of Unity's scene data: a level has objects only if the
            // host set it, and while it is null a load just destroys the roots not kept on load
            // and leaves the scene empty.
            SceneBuilder?.Invoke(level);
            foreach (var b in s_Behaviours.ToList())
                if (b.m_EnabledFired) { var m = FindMethod(b.GetType(), "OnLevelWasLoaded", 1); if (m != null) Invoke(b, m, new object[] { Application.loadedLevel }); }
            if (op != null) op.isDone = true;
        }
    }
}
