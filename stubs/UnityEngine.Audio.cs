// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources, clips, listener and mixer, which play no sound but keep time; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        int m_samples;
        int m_frequency;

        AudioClip() { }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length { get { return m_frequency <= 0 ? 0f : (float)m_samples / m_frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_samples = lengthSamples;
            clip.m_frequency = frequency;
            return clip;
        }
    }

    /// <summary>Plays from Play until the clip's length has passed in game time, or until Stop when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        [NotCopied] bool m_playing;
        [NotCopied] double m_startTime;

        public void Play()
        {
            m_playing = true;
            m_startTime = Engine.W.time;
        }

        public void Stop() { m_playing = false; }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || clip == null) return false;
                return loop || Engine.W.time - m_startTime < clip.length - 1e-6;
            }
        }
    }

    public static class AudioListener
    {
        public static float volume
        {
            get { return Engine.W.audioListenerVolume; }
            set { Engine.W.audioListenerVolume = value; }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters that are set.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        /// <summary>Not Unity API: the parameters set so far.</summary>
        public IReadOnlyDictionary<string, float> parameters { get { return m_parameters; } }

        public bool SetFloat(string name, float value)
        {
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return m_parameters.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        /// <summary>Settable here (Unity's is read-only), so a scene made in code can link it.</summary>
        public AudioMixer audioMixer { get; set; }
    }
}
