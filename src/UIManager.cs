using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens views under "UIRoot" and keeps closed ones per type for reuse.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    public UIData UIData { get; private set; }
    public Camera UICamera { get; private set; }

    private Transform uiRoot;
    private Dictionary<UI_Type_Enum, List<BaseView>> cacheViews = new Dictionary<UI_Type_Enum, List<BaseView>>();
    private int loaderIndex;

    /// <summary>
    /// Loads the UI data, finds the root and camera of the boot scene and opens the loading view.
    /// </summary>
    public void Start()
    {
        UIData = Resources.Load<UIData>("Data/data_ui");
        uiRoot = GameObject.Find("UIRoot").transform;
        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        CreateView(UI_Type_Enum.E_Loading);
    }

    /// <summary>
    /// Reuses a closed view of that type, else builds a new one; then shows it on top and runs
    /// OnInit.
    /// </summary>
    public BaseView CreateView(UI_Type_Enum uiType)
    {
        BaseView view = PopCacheView(uiType);
        if (view == null)
        {
            view = LoadView(uiType);
            if (view == null)
            {
                return null;
            }
        }
        view.Open();
        return view;
    }

    public T CreateView<T>(UI_Type_Enum uiType) where T : BaseView
    {
        return (T)CreateView(uiType);
    }

    /// <summary>
    /// Builds and binds a view without OnInit. toCache true puts it straight into the cache,
    /// inactive; false hands it open to the caller.
    /// </summary>
    public BaseView PreCreateView(UI_Type_Enum uiType, bool toCache)
    {
        BaseView view = LoadView(uiType);
        if (view == null)
        {
            return null;
        }
        if (toCache)
        {
            view.gameObject.SetActive(false);
            CacheView(view);
        }
        else
        {
            view.OpenWithoutInit();
        }
        return view;
    }

    /// <summary>
    /// Called by BaseView.Destroy when the view is kept for reuse.
    /// </summary>
    public void CacheView(BaseView view)
    {
        List<BaseView> views;
        if (!cacheViews.TryGetValue(view.UIType, out views))
        {
            views = new List<BaseView>();
            cacheViews.Add(view.UIType, views);
        }
        if (!views.Contains(view))
        {
            views.Add(view);
        }
    }

    private BaseView PopCacheView(UI_Type_Enum uiType)
    {
        List<BaseView> views;
        if (!cacheViews.TryGetValue(uiType, out views))
        {
            return null;
        }
        while (views.Count > 0)
        {
            BaseView view = views[0];
            views.RemoveAt(0);
            // Skips views destroyed since they were cached.
            if (view != null)
            {
                return view;
            }
        }
        return null;
    }

    /// <summary>
    /// Instantiates the view's prefab under UIRoot (its Awake runs here) and binds it once.
    /// </summary>
    private BaseView LoadView(UI_Type_Enum uiType)
    {
        string path = PathTools.GetPathByUIType(uiType);
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("UIManager: view prefab not found: " + path);
            return null;
        }
        GameObject go = Object.Instantiate(prefab, uiRoot);
        BaseView view = go.GetComponent<BaseView>();
        if (view == null)
        {
            Debug.LogError("UIManager: no BaseView on " + path);
            return null;
        }
        view.UIType = uiType;
        view.OnPreCreateView(++loaderIndex);
        return view;
    }
}
