// Stand-in for UnityEngine.Events (UnityAction delegates, UnityEventBase, UnityEvent and its generic forms).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase : IInstantiateCopy
    {
        /// <summary>
        /// Holds only code-added listeners; Unity's events also run persistent calls set in the
        /// Inspector.
        /// </summary>
        private readonly List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // Listeners added while invoking run from the next Invoke on, as in Unity.
        protected void InvokeCalls<T>(Action<T> each) where T : Delegate
        {
            foreach (var call in calls.ToArray()) each((T)call);
        }

        // Instantiate: a new event of the same type; a listener whose target the copy maps elsewhere is re-created on that object.
        object IInstantiateCopy.CopyForInstantiate(Func<object, object> remap)
        {
            // Code-added listeners are carried into the copy here, unlike Unity, whose Instantiate
            // copies only the persistent, serialized calls.
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in calls)
            {
                foreach (var single in call.GetInvocationList())
                {
                    object target = single.Target;
                    object mapped = target == null ? null : remap(target);
                    if (mapped != null && !ReferenceEquals(mapped, target))
                        copy.calls.Add(Delegate.CreateDelegate(single.GetType(), mapped, single.Method));
                    else
                        copy.calls.Add(single);
                }
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeCalls<UnityAction>(c => c()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeCalls<UnityAction<T0>>(c => c(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeCalls<UnityAction<T0, T1>>(c => c(arg0, arg1)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        /// <summary>
        /// This stub has no RemoveListener for three-argument events, unlike Unity's
        /// UnityEvent&lt;T0, T1, T2&gt;.
        /// </summary>
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeCalls<UnityAction<T0, T1, T2>>(c => c(arg0, arg1, arg2)); }
    }
}
