// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerSnapshot: records snapshot transitions.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        // Stand-in only (Unity mixers are assets): a mixer with the named snapshots.
        public AudioMixer(string name, params string[] snapshotNames)
        {
            this.name = name;
            foreach (var s in snapshotNames) snapshots.Add(new AudioMixerSnapshot(s));
        }

        // Stand-in only: the snapshots of the last transition asked for (a copy of the array given).
        public AudioMixerSnapshot[] LastSnapshots { get; private set; } = new AudioMixerSnapshot[0];

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return snapshots.Find(s => s.name == name);
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || weights == null) throw new ArgumentNullException(snapshots == null ? "snapshots" : "weights");
            if (snapshots.Length != weights.Length) throw new ArgumentException("snapshots and weights arrays must be of equal length");
            LastSnapshots = (AudioMixerSnapshot[])snapshots.Clone();
        }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(string name) { this.name = name; }
    }
}
