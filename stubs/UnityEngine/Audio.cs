// Stand-in for the Unity engine: audio (clips, sources, listener) and the Animator; nothing is heard or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        readonly float m_Length;
        internal AudioClip(string name, float length) { this.name = name; m_Length = length; }
        /// <summary>Seconds of sound; 0 for a blank placeholder.</summary>
        public float length { get { return m_Length; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    /// <summary>Plays in game time only: isPlaying holds from Play until Stop or clip.length seconds, always while looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f, spatialBlend;
        bool m_Playing;
        float m_Start, m_OneShotEnd = -1f;

        public bool isPlaying
        {
            get
            {
                if (Time.time < m_OneShotEnd) return true;
                return m_Playing && clip != null && (loop || Time.time - m_Start < clip.length);
            }
        }
        public float time { get { return m_Playing && clip != null ? (loop && clip.length > 0 ? (Time.time - m_Start) % clip.length : Mathf.Min(Time.time - m_Start, clip.length)) : 0f; } }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_Start = Time.time;
        }
        public void Stop() { m_Playing = false; m_OneShotEnd = -1f; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.time + oneShot.length);
        }
    }

    /// <summary>Keeps the parameters set on it; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        public float speed = 1f;

        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void ResetTrigger(string name) { m_Bools[name] = false; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
    }
}
