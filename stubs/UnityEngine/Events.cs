// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent lists of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 a, T1 b, T2 c, T3 d);


    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only listeners added at run time are kept here. Unity's UnityEvent also stores
        /// persistent calls set up in the Inspector and runs them on Invoke; this stub has nowhere
        /// to hold them.
        /// </summary>
        [NonSerialized] List<Delegate> m_Calls;
        internal List<Delegate> calls => m_Calls ??= new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        internal void Add(Delegate d) { if (d != null) calls.Add(d); }
        internal void Remove(Delegate d) { int i = calls.LastIndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        internal void Raise(Action<Delegate> call)
        {
            foreach (var d in calls.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) => Add(a);
        public void RemoveListener(UnityAction a) => Remove(a);
        public void Invoke() => Raise(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) => Add(a);
        public void RemoveListener(UnityAction<T0> a) => Remove(a);
        public void Invoke(T0 a) => Raise(d => ((UnityAction<T0>)d)(a));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1> a) => Remove(a);
        public void Invoke(T0 a, T1 b) => Raise(d => ((UnityAction<T0, T1>)d)(a, b));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1, T2> a) => Remove(a);
        public void Invoke(T0 a, T1 b, T2 c) => Raise(d => ((UnityAction<T0, T1, T2>)d)(a, b, c));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> a) => Remove(a);
        public void Invoke(T0 a, T1 b, T2 c, T3 d) => Raise(x => ((UnityAction<T0, T1, T2, T3>)x)(a, b, c, d));
    }
}
