// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerSnapshot and AudioMixerGroup: records snapshot transitions and parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // Stand-in only (Unity mixers are assets): a mixer with a "Master" group and the named snapshots.
        public AudioMixer(string name, params string[] snapshotNames)
        {
            this.name = name;
            outputAudioMixerGroup = new AudioMixerGroup(this, "Master");
            foreach (var s in snapshotNames) snapshots.Add(new AudioMixerSnapshot(this, s));
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Stand-in only: the last transition asked for (a copy of the arrays given) and its time.
        public AudioMixerSnapshot[] LastSnapshots { get; private set; } = new AudioMixerSnapshot[0];
        public float[] LastWeights { get; private set; } = new float[0];
        public float LastTransitionTime { get; private set; }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return snapshots.Find(s => s.name == name);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var g = outputAudioMixerGroup;
            return g.name.IndexOf(subPath ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0 ? new[] { g } : new AudioMixerGroup[0];
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || weights == null) throw new ArgumentNullException(snapshots == null ? "snapshots" : "weights");
            if (snapshots.Length != weights.Length) throw new ArgumentException("snapshots and weights arrays must be of equal length");
            LastSnapshots = (AudioMixerSnapshot[])snapshots.Clone();
            LastWeights = (float[])weights.Clone();
            LastTransitionTime = timeToReach;
        }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return parameters.Remove(name); }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

        public AudioMixer audioMixer { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.TransitionToSnapshots(new[] { this }, new[] { 1f }, timeToReach);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

        public AudioMixer audioMixer { get; private set; }
    }
}
