/*
 * Spawns effects either by resource name or from a prefab, reusing pooled instances from
 * LoaderPoolManager.Pop, which is keyed by the object's name. fxMap ties each loader id to its
 * FxBase, so that a pooled Transform can be matched back to its component. New instances are
 * loaded from the bundle path or instantiated from the prefab, spawned, and then registered in
 * fxMap. RemoveFx, Push and Clear return effects to the pool or release their loaders. Start must
 * run before any spawn, because FxBase.OnSpawn parents effects under fxRoot.
 */
using Nova;
using Nova.Manager;
using System.Collections.Generic;
using UnityEngine;

public class FxManager : Singleton<FxManager>
{
    public Transform fxRoot;
    private string fxResourcePath = "Fx/";
    private Map<int, FxBase> fxMap = new Map<int, FxBase>();

    public void Start()
    {
        // GameObject.Find returns null when no active object is named FxRoot, and reading
        // transform then throws.
        fxRoot = GameObject.Find("FxRoot").transform;
    }

    public FxBase SpawnFx(string name, params object[] param)
    {
        int loaderId = 0;

        // A non-null result is a pooled instance, and its id comes back through loaderId.
        Transform fxTransform = LoaderPoolManager.Get().Pop(name, ref loaderId);

        FxBase fxBase;

        if (fxTransform != null)
        {
            fxBase = fxMap[loaderId];

            fxBase.OnSpawn(param);
        }
        else
        {
            // On a pool miss the effect is loaded from the path under Fx/ and is registered only
            // after its first spawn.
            var loadData = BundleLoadManager.Get().Load(fxResourcePath + name);

            fxBase = ((GameObject)loadData.assets).GetComponent<FxBase>();//loadData.assets  特效

            fxBase.loaderId = loadData.loaderId;

            fxBase.OnSpawn(param);

            fxMap.Add(loadData.loaderId, fxBase);
        }

        // The effect is activated after OnSpawn has already reset and placed it.
        if (!fxBase.gameObject.activeInHierarchy)
        {
            fxBase.gameObject.SetActive(true);
        }

        return fxBase;
    }

    public FxBase SpawnFx(GameObject prefab, params object[] param)
    {
        int loaderId = 0;

        Transform fxTransform = LoaderPoolManager.Get().Pop(prefab.name, ref loaderId);

        FxBase fxBase;

        if (fxTransform != null)
        {
            fxBase = fxMap[loaderId];

            fxBase.OnSpawn(param);
        }
        else
        {
            GameObject fxGameObject = GameObject.Instantiate<GameObject>(prefab);

            // Instantiate appends "(Clone)", which is seven characters; trimming it keeps the name
            // equal to prefab.name, the key used by Pop and Push.
            fxGameObject.name = fxGameObject.name.Substring(0, fxGameObject.name.Length - 7);

            // Post-increment: with index 5 this effect gets id 5 and the counter moves to 6.
            loaderId = BundleLoadManager.index++;

            fxBase = fxGameObject.GetComponent<FxBase>();

            fxBase.loaderId = loaderId;

            fxBase.OnSpawn(param);

            fxMap.Add(loaderId, fxBase);
        }

        if (!fxBase.gameObject.activeInHierarchy)
        {
            fxBase.gameObject.SetActive(true);
        }

        return fxBase;
    }

    public void RemoveFx(FxBase fxBase, bool isDespawnToPool, EntityType entityType)
    {
        // An id that is not yet tracked is registered and pooled, whatever isDespawnToPool says.
        if (!fxMap.ContainsKey(fxBase.loaderId))
        {
            fxMap.Add(fxBase.loaderId, fxBase);
            LoaderPoolManager.Get().Push(fxBase.name, fxBase.transform, fxBase.loaderId, entityType);
        }
        else
        {
            if (isDespawnToPool)  //回池
            {
                LoaderPoolManager.Get().Push(fxBase.name, fxBase.transform, fxBase.loaderId, entityType);
            }
            else
            {
                // The map entry is dropped before the loader is released, so this id is no longer
                // tracked.
                fxMap.Remove(fxBase.loaderId);
                BundleLoadManager.Get().ReleaseLoader(fxBase.loaderId);
            }
        }
    }

    /// <summary>
    /// Pools every tracked effect but keeps the map entries, so pooled instances can still be found
    /// by id.
    /// </summary>
    public void Push()
    {
        foreach (var pair in fxMap)
        {
            LoaderPoolManager.Get().Push(pair.Value.name, pair.Value.transform, pair.Key, EntityType.Fx);
        }
    }

    /// <summary>
    /// Releases every tracked loader and then forgets all the ids.
    /// </summary>
    public void Clear()
    {
        foreach (var pair in fxMap)
        {
            BundleLoadManager.Get().ReleaseLoader(pair.Key);
        }
        fxMap.Clear();
    }
}
