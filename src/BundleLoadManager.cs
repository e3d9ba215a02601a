using System.Collections.Generic;
using UnityEngine;

namespace Nova.Manager
{
    /// <summary>
    /// Loads prefabs from Resources; each load gets a loader id and hands out a new instance.
    /// </summary>
    public class BundleLoadManager : Singleton<BundleLoadManager>
    {
        public class LoadData
        {
            public Object assets;
            public int loaderId;
        }

        /// <summary>
        /// Next loader id, shared with spawns that instantiate on their own.
        /// </summary>
        public static int index;

        private Dictionary<int, GameObject> loaders = new Dictionary<int, GameObject>();

        public LoadData Load(string path)
        {
            GameObject instance = null;
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("BundleLoadManager: prefab not found: " + path);
            }
            else
            {
                instance = Object.Instantiate(prefab);
                // Named after the last path segment instead of "(Clone)", so it matches the pool
                // name it is later pushed under.
                instance.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            LoadData loadData = new LoadData();
            loadData.assets = instance;
            loadData.loaderId = index++;
            loaders[loadData.loaderId] = instance;
            return loadData;
        }

        /// <summary>
        /// Forgets the loader and destroys its one instance: the one Load handed out, else the one
        /// pooled under that id (ids are shared with spawns that instantiate on their own).
        /// </summary>
        public void ReleaseLoader(int loaderId)
        {
            Transform pooled = LoaderPoolManager.Get().Release(loaderId);
            GameObject instance;
            if (loaders.TryGetValue(loaderId, out instance))
            {
                loaders.Remove(loaderId);
            }
            else if (pooled != null)
            {
                instance = pooled.gameObject;
            }
            if (instance != null)
            {
                Object.Destroy(instance);
            }
        }
    }
}
