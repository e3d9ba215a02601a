using System.Collections.Generic;
using System.Diagnostics;

namespace Nova
{
    /// <summary>
    /// Dictionary shown in the debugger as a flat list of pairs.
    /// </summary>
    [DebuggerTypeProxy(typeof(CollectionDebuggerView<,>))]
    public class Map<K, V> : Dictionary<K, V>
    {
    }
}
