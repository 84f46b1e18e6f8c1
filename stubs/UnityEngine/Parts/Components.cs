// Stand-in for Unity's built-in components: plain members that keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // One blank material slot, as a renderer placed without its art would have; instanced on first use of material(s).
        Material[] m_Materials = { new Material(new Shader()) };
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
        }
        /// <summary>This renderer's own copy of its first material, made on first use, as in Unity.</summary>
        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }

        void Instance()
        {
            if (m_Instanced) return;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
            m_Instanced = true;
        }

        internal override void ResetCopy(GameObject owner)
        {
            base.ResetCopy(owner);
            m_Materials = (Material[])m_Materials.Clone();
            m_Instanced = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>No physics runs: the body's rotation is its transform's, and moves apply at once.</summary>
    public class Rigidbody : Component
    {
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    /// <summary>No particles are simulated: a system plays (from awake, looping, as Unity's default) until stopped.</summary>
    public class ParticleSystem : Component
    {
        bool m_Playing = true;

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            if (m_Playing || !withChildren) return m_Playing;
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this && ps.m_Playing) return true;
            return false;
        }
    }

    /// <summary>Nothing is drawn: a camera keeps its settings and projects points with a plain perspective or orthographic projection over the screen.</summary>
    public class Camera : Behaviour
    {
        float m_Aspect = -1f;

        public static Camera main { get { var go = GameObject.FindWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool isOrthoGraphic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>The layers the camera draws, one bit per layer; all of them until set.</summary>
        public int cullingMask { get; set; } = -1;
        /// <summary>The viewport part of the screen the camera draws to (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
        public int pixelHeight { get { return (int)(rect.height * Screen.height); } }
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        // Half the view's width and height at distance z in front of the camera.
        Vector2 HalfExtents(float z)
        {
            float halfH = isOrthoGraphic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(halfH * aspect, halfH);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtents(v.z);
            float nx = half.x != 0f ? v.x / half.x : 0f, ny = half.y != 0f ? v.y / half.y : 0f;
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var vp = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + vp.x * pixelWidth, rect.y * Screen.height + vp.y * pixelHeight, vp.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfExtents(position.z);
            var local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = pixelWidth > 0 ? (position.x - rect.x * Screen.width) / pixelWidth : 0f;
            float vy = pixelHeight > 0 ? (position.y - rect.y * Screen.height) / pixelHeight : 0f;
            return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
        }
    }

    /// <summary>Nothing is heard: a source plays its clip until the clip's length has passed (or it is stopped); a looping one until stopped.</summary>
    public class AudioSource : Behaviour
    {
        float m_PlayStart = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying
        {
            get { return m_PlayStart >= 0f && (loop || (clip != null && Time.time < m_PlayStart + clip.length)); }
        }
        public void Play() { m_PlayStart = Time.time; }
        public void Stop() { m_PlayStart = -1f; }
    }

    /// <summary>Legacy animation: a named state per clip; Play/CrossFade start one (stopping the others on its layer), which then
    /// counts as playing until stopped or until its length has passed in Time.time. Nothing is posed or blended.</summary>
    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return m_States.Any(s => s.IsPlaying); } }

        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }

        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in m_States)
                if (s != state && s.layer == state.layer) s.m_Start = -1f;
            if (!state.IsPlaying) state.m_Start = Time.time;
            return true;
        }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        /// <summary>Starts the clip once the clips playing on its layer have run out.</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            var state = this[animation];
            if (state == null) return null;
            float start = Time.time;
            foreach (var s in m_States)
                if (s != state && s.layer == state.layer && s.IsPlaying) start = Mathf.Max(start, s.EndTime);
            state.m_Start = start;
            return state;
        }
        public bool IsPlaying(string name)
        {
            var state = this[name];
            return state != null && state.IsPlaying;
        }
        public void Stop() { foreach (var s in m_States) s.m_Start = -1f; }
        public void Stop(string name)
        {
            var state = this[name];
            if (state != null) state.m_Start = -1f;
        }
        /// <summary>Would pose the object at the states' current times: nothing is posed here.</summary>
        public void Sample() { }

        internal override void ResetCopy(GameObject owner)
        {
            base.ResetCopy(owner);
            m_States = m_States.Select(s => s.Copy()).ToList();
        }
    }
}
