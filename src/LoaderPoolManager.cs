using System.Collections.Generic;
using UnityEngine;

namespace Nova.Manager
{
    /// <summary>
    /// Pools spawned instances by name; pooled ones wait inactive under a parent per EntityType.
    /// </summary>
    public class LoaderPoolManager : Singleton<LoaderPoolManager>
    {
        private class PoolItem
        {
            public Transform transform;
            public int loaderId;
        }

        private Dictionary<string, List<PoolItem>> pools = new Dictionary<string, List<PoolItem>>();
        private Dictionary<EntityType, Transform> poolParents = new Dictionary<EntityType, Transform>();
        private Transform poolRoot;

        /// <summary>
        /// A pooled instance of that name (loaderId set to its id), or null when there is none.
        /// </summary>
        public Transform Pop(string name, ref int loaderId)
        {
            List<PoolItem> pool;
            if (!pools.TryGetValue(name, out pool))
            {
                return null;
            }
            while (pool.Count > 0)
            {
                PoolItem item = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                // Skips instances destroyed while pooled.
                if (item.transform != null)
                {
                    loaderId = item.loaderId;
                    return item.transform;
                }
            }
            return null;
        }

        /// <summary>
        /// Deactivates the instance and keeps it under the pool parent of its type.
        /// </summary>
        public void Push(string name, Transform transform, int loaderId, EntityType type)
        {
            if (transform == null)
            {
                return;
            }
            List<PoolItem> pool;
            if (!pools.TryGetValue(name, out pool))
            {
                pool = new List<PoolItem>();
                pools.Add(name, pool);
            }
            transform.gameObject.SetActive(false);
            transform.SetParent(GetPoolParent(type), false);
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i].transform == transform)
                {
                    return;
                }
            }
            pool.Add(new PoolItem { transform = transform, loaderId = loaderId });
        }

        /// <summary>
        /// Drops the pooled instance of that loader id from its pool and returns it, or null when
        /// none is pooled. The caller destroys it.
        /// </summary>
        public Transform Release(int loaderId)
        {
            foreach (List<PoolItem> pool in pools.Values)
            {
                for (int i = 0; i < pool.Count; i++)
                {
                    if (pool[i].loaderId == loaderId)
                    {
                        Transform transform = pool[i].transform;
                        pool.RemoveAt(i);
                        return transform;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The pool parents live under one root kept across scene loads.
        /// </summary>
        private Transform GetPoolParent(EntityType type)
        {
            if (poolRoot == null)
            {
                GameObject root = new GameObject("LoaderPool");
                Object.DontDestroyOnLoad(root);
                poolRoot = root.transform;
                poolParents.Clear();
            }
            Transform parent;
            if (!poolParents.TryGetValue(type, out parent) || parent == null)
            {
                parent = new GameObject("Pool_" + type).transform;
                parent.SetParent(poolRoot, false);
                poolParents[type] = parent;
            }
            return parent;
        }
    }
}
