/*
 * Shapes how a debugger shows a key-value collection: Items copies the pairs into a new array on
 * every read, and RootHidden lists those pairs directly instead of under an Items node.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class CollectionDebuggerView<T, U>
{
    private readonly ICollection<KeyValuePair<T, U>> collection;

    public CollectionDebuggerView(ICollection<KeyValuePair<T, U>> col)
    {
        collection = col;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public KeyValuePair<T, U>[] Items
    {
        get
        {
            KeyValuePair<T, U>[] items = new KeyValuePair<T, U>[collection.Count];
            collection.CopyTo(items, 0);
            return items;
        }
    }
}
