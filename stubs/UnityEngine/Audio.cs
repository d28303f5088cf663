// Stand-in for the Unity engine: audio (clips, sources, listener) and the Animator; nothing is heard or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
        /// <summary>Seconds of sound: 0, as every clip here is a blank placeholder.</summary>
        public float length { get { return 0f; } }
    }

    public class AudioListener : Behaviour
    {
    }

    /// <summary>Plays in game time only: isPlaying holds from Play until Stop or clip.length seconds, always while looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f, volume = 1f, spatialBlend;
        bool m_Playing;
        float m_Start;

        public bool isPlaying
        {
            get
            {
                return m_Playing && clip != null && (loop || Time.time - m_Start < clip.length);
            }
        }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_Start = Time.time;
        }
        public void Stop() { m_Playing = false; }
    }

    /// <summary>Keeps the parameters set on it; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
    }
}
