using System.Collections.Generic;
using UnityEngine;

namespace Nova.Manager
{
    /// <summary>
    /// Loads assets from Resources; each load gets a loader id. A prefab is handed out as a new
    /// instance.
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

        private Dictionary<int, Object> loaders = new Dictionary<int, Object>();

        public LoadData Load(string path)
        {
            Object asset = Resources.Load<GameObject>(path);
            if (asset == null)
            {
                asset = Resources.Load<Object>(path);
            }
            if (asset == null)
            {
                Debug.LogError("BundleLoadManager: asset not found: " + path);
            }
            else if (asset is GameObject)
            {
                GameObject instance = Object.Instantiate((GameObject)asset);
                // Named after the last path segment instead of "(Clone)", so it matches the pool
                // name it is later pushed under.
                instance.name = path.Substring(path.LastIndexOf('/') + 1);
                asset = instance;
            }
            LoadData loadData = new LoadData();
            loadData.assets = asset;
            loadData.loaderId = index++;
            loaders[loadData.loaderId] = asset;
            return loadData;
        }

        /// <summary>
        /// Forgets the loader and destroys the instance it handed out, and any pooled instance
        /// under that id (ids are shared with spawns that instantiate on their own).
        /// </summary>
        public void ReleaseLoader(int loaderId)
        {
            LoaderPoolManager.Get().Release(loaderId);
            Object asset;
            if (loaders.TryGetValue(loaderId, out asset))
            {
                loaders.Remove(loaderId);
                if (asset is GameObject && asset != null)
                {
                    Object.Destroy(asset);
                }
            }
        }
    }
}
