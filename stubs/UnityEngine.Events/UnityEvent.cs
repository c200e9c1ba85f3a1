// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and inspector-style (persistent) ones.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // What the inspector would store; Instantiate copies these and remaps targets inside the clone.
        // m_Args holds a fixed argument per persistent call (null: the call takes the event's arguments).
        [SerializeField] List<Delegate> m_Persistent;
        [SerializeField] List<object> m_Args;
        [NonSerialized] List<Delegate> m_Runtime;

        List<Delegate> Runtime => m_Runtime ??= new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) Runtime.Add(call); }
        protected void Remove(Delegate call) => Runtime.RemoveAll(d => d.Equals(call));
        public void RemoveAllListeners() => Runtime.Clear();

        protected void AddPersistent(Delegate call, object arg)
        {
            (m_Persistent ??= new List<Delegate>()).Add(call);
            (m_Args ??= new List<object>()).Add(arg);
        }

        // Stand-in only: an inspector call with a fixed argument (e.g. a data asset).
        public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument) => AddPersistent(call, argument);

        protected void Call(params object[] args)
        {
            var calls = new List<(Delegate, object[])>();
            if (m_Persistent != null)
                for (int i = 0; i < m_Persistent.Count; i++)
                {
                    Delegate d = m_Persistent[i];
                    if (d == null || d.Target is Object o && !o) continue; // destroyed target: skipped like Unity
                    object a = m_Args != null && i < m_Args.Count ? m_Args[i] : null;
                    int n = d.Method.GetParameters().Length;
                    calls.Add((d, a != null ? new[] { a } : n == 0 ? Array.Empty<object>() : n > args.Length ? new object[n] : args));
                }
            foreach (Delegate d in Runtime) calls.Add((d, args));
            foreach (var (d, a) in calls)
            {
                try { d.DynamicInvoke(a); }
                catch (System.Reflection.TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call, null);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null);
        public void Invoke(T0 arg0) => Call(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0, T1> call) => AddPersistent(call, null);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null);
        public void Invoke(T0 arg0, T1 arg1) => Call(arg0, arg1);
    }
}
