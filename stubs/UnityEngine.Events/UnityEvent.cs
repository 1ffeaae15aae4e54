// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent.
// Invoke runs the listeners in the order they were added; a throwing listener is logged and the others still run.
// Listeners added at run time belong to the event instance and are not copied by Instantiate, as in Unity.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        List<Delegate> Calls => listeners.GetValue(this, _ => new List<Delegate>());
        protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        protected void Remove(Delegate call) => Calls.Remove(call);
        public void RemoveAllListeners() => Calls.Clear();

        protected void Run(Action<Delegate> call)
        {
            foreach (Delegate d in Calls.ToArray())
            {
                try { call(d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Run(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Run(d => ((UnityAction<T0>)d)(arg0));
    }
}
