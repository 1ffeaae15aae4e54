// Stand-in for the Unity engine (UnityEngine): coroutines and the things they can wait on
// (YieldInstruction, WaitForSeconds, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// Time.realtimeSinceStartup here is the unscaled time advanced by EngineHost.Step, not
        /// wall-clock time as in Unity.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    /// <summary>
    /// Not special-cased in Coroutine.Ready, so yielding it resumes in the next frame's coroutine
    /// pass, not at the end of the same frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    // Waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    // Base of things that finish later (web requests, WWW, bundle loads). Subclasses set done/progressValue
    // or override isDone/progress. A coroutine that yields one resumes once isDone is true.
    public class AsyncOperation : YieldInstruction
    {
        protected volatile bool done;
        protected float progressValue;
        public virtual bool isDone => done;
        public virtual float progress => isDone ? 1f : progressValue;
        /// <summary>
        /// Only stored: false does not hold the load at 0.9 progress as in Unity.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after SetDone is never called here, while Unity calls one registered
        /// after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        // Marks the operation done and calls the completed listeners.
        protected void SetDone()
        {
            done = true;
            progressValue = 1f;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitOn;
        float waitUntil;
        int resumeFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { finished = true; stack.Clear(); }

        internal bool Ready()
        {
            if (finished || EngineHost.frame < resumeFrame) return false;
            switch (waitOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.finished;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
            }
            PropertyInfo p = waitOn.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(waitOn);
            p = waitOn.GetType().GetProperty("keepWaiting", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(bool)) return !(bool)p.GetValue(waitOn);
            return true;
        }

        // Runs the routine until it yields something to wait on, or ends.
        internal void Advance()
        {
            while (stack.Count > 0 && !finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); break; }
                if (finished) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitOn = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                resumeFrame = EngineHost.frame + 1;
                return;
            }
            finished = true;
            owner.coroutines.Remove(this);
        }
    }
}
