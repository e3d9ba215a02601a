using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: the live instance, else one found in the scene, else a new GameObject
/// named after T carrying a new T.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get { return Get(); }
    }

    /// <summary>
    /// Looks the instance up rather than relying on Awake, since a subclass may hide Awake (Main).
    /// </summary>
    public static T Get()
    {
        if (instance == null)
        {
            instance = Object.FindObjectOfType<T>();
            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                instance = go.AddComponent<T>();
            }
        }
        return instance;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
