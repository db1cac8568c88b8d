// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): listeners kept in a list
// field, called in the order they were added when Invoke is called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // The listeners, in the order they were added. A clone of the holder copies this list.
        [SerializeField] List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) Listeners.Add(call); }

        List<Delegate> Listeners { get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); } }

        // A snapshot, so that a listener may add or remove listeners while the event runs.
        protected Delegate[] Calls() { return Listeners.ToArray(); }

        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }
}
