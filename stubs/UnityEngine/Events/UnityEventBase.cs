// Stand-in for UnityEngine.Events.UnityEventBase: the runtime listener list every UnityEvent holds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener == null) return;
            m_Listeners.Add(listener);
        }

        // Removes every registration of this listener (same target and method, as Unity compares them).
        protected void RemoveDelegate(Delegate listener)
        {
            if (listener == null) return;
            m_Listeners.RemoveAll(d => d.Equals(listener));
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        // The listeners as they are when Invoke starts: ones added or removed meanwhile count from the next Invoke.
        protected Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
        }

        // Persistent (editor-set) calls do not exist here: nothing is deserialised from scenes.
        public int GetPersistentEventCount() { return 0; }

        internal int listenerCount { get { return m_Listeners.Count; } }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}
