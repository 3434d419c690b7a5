// Stand-in for UnityEngine.AudioClip and AudioSource: silent playback that lasts the clip's length in simulated time.

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        private int m_Samples = 44100;
        private int m_Frequency = 44100;

        // Placeholder clips (Resources) are one second long.
        internal AudioClip() { }

        /// <summary>
        /// Always one second here (44100 samples at 44100 Hz), unlike Unity, where the length comes
        /// from the clip's audio data.
        /// </summary>
        public float length { get { return (float)m_Samples / m_Frequency; } }
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool playing;
        private float startedAt;

        public bool loop { get; set; }

        private static float Now { get { return Time.realtimeSinceStartup; } }
        private float Elapsed { get { return Now - startedAt; } }

        // Giving a playing source another clip stops it, as in Unity.
        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (value != m_Clip) { playing = false; } m_Clip = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                return playing && m_Clip != null && (loop || Elapsed < m_Clip.length);
            }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Clip.LoadAudioData();
            playing = true;
            startedAt = Now;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
