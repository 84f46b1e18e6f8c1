// Stand-in for Unity's UnityEngine.Object: identity, Unity's null test for destroyed objects,
// Instantiate (copies the tree and its components' fields), Destroy at the end of the frame, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return m_InstanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an == bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so assets are destroyed too; Unity refuses to
            // destroy an asset unless it is true.
            if (!IsNull(obj)) obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        /// <summary>A copy made by field copy; GameObject and Component override the tree copy.</summary>
        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++s_NextId;
            copy.m_Destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = srcGo.CloneTree(null, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            root.RegisterTree();
            if (root.activeInHierarchy) PlayerLoop.Activate(root);
            return map[original];
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] UserFields(Type t)
        {
            if (s_Fields.TryGetValue(t, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var type = t; type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
                list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return s_Fields[t] = list.ToArray();
        }

        /// <summary>
        /// Whether the serializer keeps the field: public or [SerializeField], not readonly or
        /// [NonSerialized], of a value, string, Unity object, array, List (which scene objects get
        /// blank) or [Serializable] class type.
        /// </summary>
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.IsClass && t.IsSerializable;
        }

        /// <summary>The stand-ins' own components (engine, NGUI, SDKs) keep all their fields on a copy.</summary>
        static bool IsStandIn(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "NGUI" || asm == "Plugins";
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            // A field Unity does not serialize is not copied: the copy has it as a new component
            // of its type would (its own states, caches, callbacks), not shared with the original.
            object fresh = null;
            foreach (var f in UserFields(c.GetType()))
            {
                if (!IsSerialized(f) && !IsStandIn(f.DeclaringType))
                {
                    if (fresh == null)
                    {
                        try { fresh = Activator.CreateInstance(c.GetType(), true); }
                        catch (Exception) { fresh = c; }
                    }
                    if (fresh != c) f.SetValue(c, f.GetValue(fresh));
                    continue;
                }
                if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                object v = f.GetValue(c);
                if (v == null) continue;
                // A [Serializable] class value, or one held in an array or List, stays the same
                // instance in both the original and the copy; Unity's Instantiate gives the copy
                // its own.
                if (v is Object o)
                {
                    if (map.TryGetValue(o, out var n)) f.SetValue(c, n);
                }
                else if (v is Array arr && !(v is string))
                {
                    var copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) copy.SetValue(ne, i);
                    f.SetValue(c, copy);
                }
                else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list)
                        copy.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                    f.SetValue(c, copy);
                }
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }
}
