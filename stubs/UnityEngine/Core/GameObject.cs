// Stand-in for Unity's GameObject: components, hierarchy through its Transform, active state, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_KeepOnLoad;
        internal bool m_IsAsset;
        internal bool m_Registered;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_IsAsset = PlayerLoop.CreatingAssets;
            if (register && !m_IsAsset) { PlayerLoop.Register(this); m_Registered = true; }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        /// <summary>
        /// Any string is taken here; Unity rejects a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity only accepts layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset || !m_ActiveSelf) return false;
                var p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) PlayerLoop.Activate(this);
            else if (was && !now) PlayerLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            c.name = name;
            m_Components.Add(c);
            if (activeInHierarchy) PlayerLoop.Activate(c);
            return c;
        }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().Where(c => !((Component)(object)c).m_Destroyed).ToArray(); }
        public T GetComponentInChildren<T>() { return m_Transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_Transform.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_Transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_Transform.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = PlayerLoop.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (var t in m_Transform.GetComponentsInChildren<Transform>(false))
                received |= PlayerLoop.Send(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in PlayerLoop.SceneObjects())
                    if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        var t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return PlayerLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return PlayerLoop.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

        internal void RegisterTree()
        {
            foreach (var t in m_Transform.AllInTree())
                if (!t.m_GameObject.m_Registered && !t.m_GameObject.m_IsAsset) { PlayerLoop.Register(t.m_GameObject); t.m_GameObject.m_Registered = true; }
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            bool assets = PlayerLoop.CreatingAssets;
            PlayerLoop.CreatingAssets = false;
            var copy = new GameObject(name, false);
            PlayerLoop.CreatingAssets = assets;
            copy.m_ActiveSelf = m_ActiveSelf;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            map[m_Transform] = copy.m_Transform;
            var ct = copy.m_Transform;
            ct.m_LocalPosition = m_Transform.m_LocalPosition;
            ct.m_LocalRotation = m_Transform.m_LocalRotation;
            ct.m_LocalScale = m_Transform.m_LocalScale;
            if (parent != null) { ct.m_Parent = parent; parent.m_Children.Add(ct); }
            foreach (var c in m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)c.ShallowCopy();
                cc.ResetCopy(copy);
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in m_Transform.m_Children.ToList())
                child.m_GameObject.CloneTree(ct, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) PlayerLoop.Deactivate(this);
            foreach (var child in m_Transform.m_Children.ToList()) child.m_GameObject.DestroyNow();
            foreach (var c in m_Components.ToList()) c.DestroyComponent(false);
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            PlayerLoop.Unregister(this);
        }
    }
}
