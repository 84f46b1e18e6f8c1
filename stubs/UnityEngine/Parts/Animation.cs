// Stand-in for Unity's animation types: clips, states, curves and the Animator; nothing is posed or blended.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>One clip of an Animation. Its time moves only when set; it counts as playing from Play until Stop or until its length has passed.</summary>
    public class AnimationState
    {
        internal float m_Start = -1f;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool enabled
        {
            get { return IsPlaying; }
            set { if (!value) m_Start = -1f; else if (!IsPlaying) m_Start = Time.time; }
        }

        /// <summary>Seconds of Time.time at which the clip's run ends; a clip at speed 0 runs until stopped.</summary>
        internal float EndTime { get { return speed == 0f ? float.PositiveInfinity : m_Start + length / Mathf.Abs(speed); } }
        internal bool IsPlaying { get { return m_Start >= 0f && Time.time < EndTime; } }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    /// <summary>What an animation event hands to the method it calls.</summary>
    public class AnimationEvent
    {
        public string stringParameter { get; set; }
        public float time { get; set; }
        public AnimationState animationState { get; set; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve through its keys: cubic Hermite between neighbouring keys, held flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public bool IsName(string name) { return nameHash != 0 && Animator.StringToHash(name) == nameHash; }
    }

    /// <summary>An Animator without a state machine: it keeps the parameters set on it; no state is ever entered.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }

        /// <summary>No controller, so only the base layer exists.</summary>
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : ""; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        /// <summary>The CRC-32 of the name, as Unity hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        internal override void ResetCopy(GameObject owner)
        {
            base.ResetCopy(owner);
            m_Parameters = new Dictionary<string, object>(m_Parameters);
        }
    }
}
