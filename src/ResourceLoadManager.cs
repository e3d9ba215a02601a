/*
 * Caches meshes, textures, shaders and audio clips by name, so each asset is loaded only once.
 * Meshes, textures and clips come from BundleLoadManager, and their loader ids are kept in
 * separate maps so that Clear can release them. Shaders come from Shader.Find, and materials are
 * only looked up. Clear empties the caches, so the next request loads the asset afresh.
 */
using Nova;
using Nova.Manager;
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoadManager : Singleton<ResourceLoadManager>
{
    //模型
    public Map<string, int> MeshLoaderIdCacheMap = new Map<string, int>();
    /// <summary>
    /// Each value here has a matching loader id in MeshLoaderIdCacheMap under the same name.
    /// </summary>
    public Map<string, GameObject> MeshCacheMap = new Map<string, GameObject>(); //<模型名，模型>

    //材质
    public Map<string, KeyValuePair<Material, bool>> MaterialCacheMap = new Map<string, KeyValuePair<Material, bool>>(); //<材质名, <材质(key), IsUsed>>  IsUsed 为假则可删除

    //贴图
    public Map<string, int> TextureLoaderIdCacheMap = new Map<string, int>();
    public Map<string, Texture> TextureCacheMap = new Map<string, Texture>(); //<贴图名, 贴图>

    //Shader
    public Map<string, Shader> ShaderCacheMap = new Map<string, Shader>(); //<Shader名, Shader>

    //声音
    public Map<string, AudioClip> AudioCacheMap = new Map<string, AudioClip>(); //<声音名, 声音>

    public Map<string, int> AudioLoaderIdCacheMap = new Map<string, int>();

    public GameObject GetMesh(string meshName)
    {
        if (!MeshCacheMap.ContainsKey(meshName))
        {
            // Meshes are loaded from the path under Obj/ and kept inactive under the resource pool
            // parent, so the returned object is the cached instance itself.
            var laodData = BundleLoadManager.Get().Load("Obj/" + meshName);
            var mesh = (GameObject)laodData.assets;

            Util.SetParent(mesh.transform, LoaderPoolManager.Get().GetPoolTypeParent(EntityType.Resource).transform); //loaderPoolManager是切换场景后依然保持存活的游戏对象
            mesh.SetActive(false);
            //记录模型
            MeshCacheMap.Add(meshName, mesh);
            MeshLoaderIdCacheMap.Add(meshName, laodData.loaderId);
            return mesh;
        }
        else
        {
            return MeshCacheMap[meshName];
        }
    }

    public KeyValuePair<Material, bool> GetMaterial(string materialName)
    {
        if (!MaterialCacheMap.ContainsKey(materialName))
        {
            // On a miss a new Mobile/Diffuse material is built and not cached, so every such call
            // returns a separate material flagged false.
            Material material = new Material(Shader.Find("Mobile/Diffuse"));
            //不缓存材质，使用独立的材质
            return new KeyValuePair<Material, bool>(material, false);
        }
        else
        {
            return MaterialCacheMap[materialName];
        }
    }

    public Texture GetTexture(string textureName)
    {
        if (!TextureCacheMap.ContainsKey(textureName))
        {
            // Textures also load from the Obj/ path.
            var laodData = BundleLoadManager.Get().Load("Obj/" + textureName);
            var texture = (Texture)laodData.assets;

            //记录贴图
            TextureCacheMap.Add(textureName, texture);
            TextureLoaderIdCacheMap.Add(textureName, laodData.loaderId);
            return texture;
        }
        else
        {
            return TextureCacheMap[textureName];
        }
    }

    public Shader GetShader(string shaderName)
    {
        if (!ShaderCacheMap.ContainsKey(shaderName))
        {
            // Shader.Find returns null for an unknown name, and that null is cached and returned
            // on later calls.
            var shader = Shader.Find(shaderName);
            //记录shader
            ShaderCacheMap.Add(shaderName, shader);
        }

        return ShaderCacheMap[shaderName];
    }

    public AudioClip GetAudioClip(string audioName)
    {
        if (!AudioCacheMap.ContainsKey(audioName))
        {
            // Audio names are used as the whole bundle path, with no prefix.
            var laodData = BundleLoadManager.Get().Load(audioName);
            var audioClip = (AudioClip)laodData.assets;
            //记录音效
            AudioCacheMap.Add(audioName, audioClip);
            AudioLoaderIdCacheMap.Add(audioName, laodData.loaderId);
            return audioClip;
        }
        else
        {
            return AudioCacheMap[audioName];
        }
    }

    /// <summary>
    /// Releases each recorded loader before clearing its maps; materials are dropped without a
    /// release, and the shader cache is left as it is.
    /// </summary>
    public void Clear()
    {
        foreach (var pair in MeshLoaderIdCacheMap)
        {
            BundleLoadManager.Get().ReleaseLoader(pair.Value);
        }
        MeshLoaderIdCacheMap.Clear();
        MeshCacheMap.Clear();

        MaterialCacheMap.Clear();

        foreach (var pair in TextureLoaderIdCacheMap)
        {
            BundleLoadManager.Get().ReleaseLoader(pair.Value);
        }
        TextureLoaderIdCacheMap.Clear();
        TextureCacheMap.Clear();

        foreach (var pair in AudioLoaderIdCacheMap)
        {
            BundleLoadManager.Get().ReleaseLoader(pair.Value);
        }
        AudioCacheMap.Clear();
        AudioLoaderIdCacheMap.Clear();
    }
}
