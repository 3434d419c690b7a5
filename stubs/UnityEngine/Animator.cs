// Stands in for UnityEngine.Animator: keeps parameters, and raises registered animation events (SendMessage) a set time after a trigger or Play.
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
        public float speed = 1f;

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

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { parameters[id] = true; Fire(id); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => parameters[id] = false;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => parameters.TryGetValue(id, out var v) && v is int n ? n : 0;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameters.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) => Fire(StringToHash(stateName));
        public void Play(int stateNameHash) => Fire(stateNameHash);
    }
}
