// Stand-in for Unity's UnityEngine.Events.UnityEventBase (the base of every UnityEvent; Object.Instantiate gives each copy fresh ones).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            if (call != null) listeners.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null) return;
            listeners.RemoveAll(d => d.Equals(call));
        }

        /// <summary>Removes every listener added from script, as Unity's RemoveAllListeners does.</summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>A copy of the listeners, so that a listener may add or remove listeners while the event runs.</summary>
        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }

        /// <summary>Number of persistent (inspector-set) listeners: the stand-in has none.</summary>
        public int GetPersistentEventCount()
        {
            return 0;
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}
