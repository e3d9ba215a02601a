// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0> (Object.Instantiate gives each copy fresh ones).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>Calls every listener, over a copy of the list taken when Invoke starts.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        /// <summary>Calls every listener with the argument, over a copy of the list taken when Invoke starts.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}
