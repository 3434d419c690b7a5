// Stand-in for UnityEngine.AudioClip and AudioSource: silent playback that lasts the clip's length in simulated time.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        private int m_Samples = 44100;
        private int m_Frequency = 44100;
        private int m_Channels = 1;

        // Placeholder clips (Resources) are one second long.
        internal AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length, channels and frequency must be > 0");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        public float length { get { return (float)m_Samples / m_Frequency; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool playing, paused;
        private float startedAt, pausedPosition, oneShotsEnd;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        private static float Now { get { return Time.realtimeSinceStartup; } }
        private float Speed { get { return Mathf.Abs(pitch); } }
        private float Elapsed { get { return paused ? pausedPosition : (Now - startedAt) * Speed; } }

        // Giving a playing source another clip stops it, as in Unity.
        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (value != m_Clip) { playing = false; paused = false; } m_Clip = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                bool main = playing && !paused && m_Clip != null && (loop || Elapsed < m_Clip.length);
                return main || Now < oneShotsEnd;
            }
        }

        public float time
        {
            get
            {
                if (m_Clip == null || !playing) return 0f;
                return loop ? Elapsed % m_Clip.length : Mathf.Min(Elapsed, m_Clip.length);
            }
            set
            {
                if (paused) pausedPosition = value;
                else startedAt = Now - (Speed > 0f ? value / Speed : 0f);
            }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Clip.LoadAudioData();
            playing = true;
            paused = false;
            startedAt = Now;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            clip.LoadAudioData();
            if (Speed > 0f) oneShotsEnd = Mathf.Max(oneShotsEnd, Now + clip.length / Speed);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotsEnd = 0f;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            pausedPosition = Elapsed;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Now - (Speed > 0f ? pausedPosition / Speed : 0f);
        }
    }
}
