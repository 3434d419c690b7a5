// Stands in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        public bool isDone => done;
        public float progress => progressValue;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// This is a plain event, so a handler added after Finish is never called, whereas Unity
        /// calls a handler added to an already finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { progressValue = 1f; done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        enum Wait { Frame, Time, EndOfFrame, Routine, Async }
        Wait wait;
        long resumeFrame;
        double resumeTime;
        object waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready(bool endOfFramePhase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Frame: return !endOfFramePhase && Time.frameCount >= resumeFrame;
                case Wait.Time: return !endOfFramePhase && Time.frameCount >= resumeFrame && Time.timeD + 1e-5 >= resumeTime;
                case Wait.EndOfFrame: return endOfFramePhase && Time.frameCount >= resumeFrame;
                case Wait.Routine: return ((Coroutine)waitOn).done;
                default: return ((AsyncOperation)waitOn).isDone;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
                if (stack.Count == 0) { done = true; return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { EngineLoop.LogException(ex); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object y = e.Current;
                long next = Time.frameCount + (EngineLoop.inFrame ? 1 : 0);
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: wait = Wait.Time; resumeTime = Time.timeD + w.seconds; resumeFrame = next; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; resumeFrame = EngineLoop.endOfFramePhase ? next : Time.frameCount; return;
                    case Coroutine c: if (c.done) { wait = Wait.Frame; resumeFrame = next; } else { wait = Wait.Routine; waitOn = c; } return;
                    case AsyncOperation op: wait = Wait.Async; waitOn = op; return;
                    default: wait = Wait.Frame; resumeFrame = next; return;
                }
            }
        }
    }
}
