// Stands in for UnityEngine.Animator: keeps parameters, and raises registered animation events (SendMessage) a set time after a trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        internal sealed class AnimEvent { public int hash; public float delay; public string message; public object arg; }

        internal static readonly List<KeyValuePair<double, KeyValuePair<Animator, AnimEvent>>> pending = new List<KeyValuePair<double, KeyValuePair<Animator, AnimEvent>>>();
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();

        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly List<AnimEvent> events = new List<AnimEvent>();

        public static int StringToHash(string name)
        {
            if (hashes.TryGetValue(name, out int h)) return h;
            uint x = 2166136261;
            foreach (char c in name) { x ^= c; x *= 16777619; }
            hashes[name] = (int)x;
            return (int)x;
        }

        public void AddEvent(string trigger, float delay, string message, object arg = null) =>
            events.Add(new AnimEvent { hash = StringToHash(trigger), delay = delay, message = message, arg = arg });

        void Fire(int hash)
        {
            foreach (var ev in events)
                if (ev.hash == hash)
                    pending.Add(new KeyValuePair<double, KeyValuePair<Animator, AnimEvent>>(Time.timeD + ev.delay, new KeyValuePair<Animator, AnimEvent>(this, ev)));
        }

        internal static void RunDue()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var p = pending[i];
                if (p.Key > Time.timeD + 1e-5) continue;
                pending.RemoveAt(i--);
                var a = p.Value.Key;
                if (!a || !a.isActiveAndEnabled) continue;
                var ev = p.Value.Value;
                a.gameObject.SendMessage(ev.message, ev.arg, SendMessageOptions.DontRequireReceiver, ev.arg != null);
            }
        }

        /// <summary>
        /// The trigger stays set because no state machine consumes it as Unity's does, and setting
        /// it only queues the events added for that name.
        /// </summary>
        public void SetTrigger(int id) { parameters[id] = true; Fire(id); }
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
    }
}
