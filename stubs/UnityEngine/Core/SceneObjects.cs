// Stand-in for what a Unity scene or prefab file supplies: the host creates scene objects through
// CreateSceneObject; missing layout and art are blank placeholders, as Unity's loader would give
// each serialized field a value (empty arrays and lists, "" for strings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        /// <summary>
        /// Creates an inactive scene object carrying the components, their unassigned fields filled with
        /// blanks; the host adds what else the scene holds, then activates it (Awake, OnEnable).
        /// </summary>
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in components) AddSceneComponent(go, t);
            return go;
        }

        /// <summary>Adds a component as a scene file holds it: its unassigned fields filled with blanks.</summary>
        public static Component AddSceneComponent(GameObject go, Type type)
        {
            var c = go.AddComponent(type);
            FillBlanks(c);
            return c;
        }

        static bool IsEngineType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "NGUI";
        }

        static readonly Stack<Type> s_Filling = new Stack<Type>();

        /// <summary>
        /// Gives each unassigned serialized field of the game's component a blank of its type; a field of
        /// one of the game's component types refers to the object of that type the scene already holds,
        /// else to a blank object carrying it.
        /// </summary>
        public static void FillBlanks(Component c)
        {
            if (IsEngineType(c.GetType()) || s_Filling.Contains(c.GetType())) return;
            s_Filling.Push(c.GetType());
            try { FillFields(c); }
            finally { s_Filling.Pop(); }
        }

        static void FillFields(Component c)
        {
            foreach (var f in Object.UserFields(c.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.DeclaringType.Assembly != c.GetType().Assembly && IsEngineType(f.DeclaringType)) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                object value = f.GetValue(c);
                if (value is Object o ? o != null : value != null) continue;
                object blank = Blank(f.FieldType, f.Name, c.transform);
                if (blank != null) f.SetValue(c, blank);
            }
        }

        static object Blank(Type type, string name, Transform parent)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            if (typeof(Component).IsAssignableFrom(type) && !IsEngineType(type))
            {
                var existing = parent.root.GetComponentsInChildren(type, true);
                if (existing.Length > 0) return existing[0];
                if (type.IsAbstract || s_Filling.Contains(type)) return null;
            }
            if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var child = new GameObject(name);
                // A part of the game's own kind is placed at the top of the scene, awake before the screens that use it.
                child.transform.SetParent(IsEngineType(type) || !typeof(Component).IsAssignableFrom(type) ? parent : parent.root, false);
                if (type == typeof(GameObject)) return child;
                if (type == typeof(Transform)) return child.transform;
                var component = child.AddComponent(type);
                FillBlanks(component);
                return component;
            }
            if (typeof(Object).IsAssignableFrom(type) && IsEngineType(type) && !typeof(Component).IsAssignableFrom(type))
                return Resources.Placeholder(name, type);
            return null;
        }
    }
}
