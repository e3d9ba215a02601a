// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        /// <summary>Calls every listener, over a copy of the list taken when Invoke starts.</summary>
        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        /// <summary>Calls every listener with the argument, over a copy of the list taken when Invoke starts.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
