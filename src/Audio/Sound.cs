/*
 * Holds one audio clip with its loop flag, an error-ignore flag and a volume kept in the 0 to 1
 * range. A fresh instance has no clip, volume 1 and both flags off. Clone builds such an instance
 * and copies every field into it through Assign, so the copy shares the clip reference but has its
 * own settings.
 */
using UnityEngine;

namespace Audio
{
#region Classes

    // Define a sound class:
    // 1) Holds the audio clip to be played.
    // 2) It holds the sound's base volume (as percentage: 0.0 - 1.0).
    // 3) It allows flag the sound to loop or not.
    public class Sound
    {
        protected AudioClip m_pAudioClip;
        protected bool m_bLoop;
        protected float m_fVolume;
        protected bool m_bIgnoreError;

#region Methods

        public Sound()
        {
            m_fVolume = 1.0f;
            m_bIgnoreError = false;

            Clear();
        }

        public Sound(AudioClip audioClip)
        {
            m_fVolume = 1.0f;
            m_bIgnoreError = false;

            Clear();

            m_pAudioClip = audioClip;
        }

        public Sound Clone()
        {
            Sound res = new Sound();

            return res.Assign(this);
        }

        /// <summary>
        /// Copies all four fields from s. A null s resets this instance through Clear instead, so
        /// Assign(null) empties it. Returns this for chaining.
        /// </summary>
        public Sound Assign(Sound s)
        {
            if (s == null)
            {
                Clear();

                return this;
            }

            m_pAudioClip = s.m_pAudioClip;
            m_fVolume = s.m_fVolume;
            m_bLoop = s.m_bLoop;
            m_bIgnoreError = s.m_bIgnoreError;

            return this;
        }

        public void Clear()
        {
            m_pAudioClip = null;
            m_fVolume = 1.0f;
            m_bLoop = false;
            m_bIgnoreError = false;
        }

        public AudioClip Clip
        {
            get { return m_pAudioClip; }
        }

        public bool Loop
        {
            get { return m_bLoop; }
            set { m_bLoop = value; }
        }

        public bool IsValid
        {
            get { return (m_pAudioClip != null); }
        }

        public float Volume
        {
            get { return m_fVolume; }
            // Out-of-range values are clamped, not rejected: 1.5 is stored as 1.0 and -0.2 as 0.
            set { m_fVolume = Mathf.Clamp01(value); }
        }

        public bool IgnoreError
        {
            get { return m_bIgnoreError; }
            set { m_bIgnoreError = value; }
        }

        /// <summary>
        /// Unary ~ yields the sound's clip, or null when the sound itself is null, so a missing
        /// sound gives no exception.
        /// </summary>
        public static AudioClip operator ~(Sound s)
        {
            if (s == null) return null;
            return s.m_pAudioClip;
        }

#endregion
    }

#endregion
}
