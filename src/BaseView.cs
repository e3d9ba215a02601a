using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every view. UIManager opens it (OnInit) and Destroy closes it, into the cache or for
/// good. Subclasses declare their own Awake and Update, so none are declared here.
/// </summary>
public class BaseView : MonoBehaviour
{
    /// <summary>
    /// True from open until close; HideView keeps it true. Action handlers check it.
    /// </summary>
    public bool isShowing;

    /// <summary>
    /// Runs last in Destroy. Left as set, so it runs on every close until cleared.
    /// </summary>
    public System.Action OnCloseAction;

    /// <summary>
    /// Id of the view's DOTweenAnimation pop-in: restarted on open, played backwards on close.
    /// </summary>
    public string doTweenId;

    /// <summary>
    /// Set by UIManager when it creates the view; the cache is kept per type.
    /// </summary>
    public UI_Type_Enum UIType { get; set; }

    private List<BaseViewAction> actions = new List<BaseViewAction>();

    /// <summary>
    /// Bumped on every Open and close, so a pending hide from an earlier close is dropped.
    /// </summary>
    private int stateVersion;

    #region 查找子节点
    /// <summary>
    /// deep false follows path from the view; deep true searches every descendant for that name.
    /// </summary>
    public GameObject GetChild(string path, bool deep = false)
    {
        return GetChild(path, gameObject, deep);
    }

    /// <summary>
    /// deep false follows path from parent; deep true searches parent's descendants (shallowest
    /// first, inactive included) for that name.
    /// </summary>
    public GameObject GetChild(string path, GameObject parent, bool deep = false)
    {
        if (parent == null)
        {
            Debug.LogWarning(string.Format("{0}: no parent to look up \"{1}\" in", GetType().Name, path));
            return null;
        }
        Transform root = parent.transform;
        Transform child = deep ? FindDeep(root, path) : root.Find(path);
        if (child == null)
        {
            Debug.LogWarning(string.Format("{0}: child \"{1}\" not found under {2}", GetType().Name, path, root.name));
            return null;
        }
        return child.gameObject;
    }

    public T GetChildComponent<T>(string path, bool deep = false) where T : Component
    {
        return GetChildComponent<T>(path, gameObject, deep);
    }

    public T GetChildComponent<T>(string path, GameObject parent, bool deep = false) where T : Component
    {
        GameObject child = GetChild(path, parent, deep);
        return child != null ? child.GetComponent<T>() : null;
    }

    /// <summary>
    /// Breadth-first, so the shallowest match wins.
    /// </summary>
    private static Transform FindDeep(Transform root, string name)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
    #endregion

    #region 生命周期
    /// <summary>
    /// Runs once per instance, right after it is instantiated, before its first OnInit.
    /// </summary>
    public virtual void OnPreCreateView(int loaderId)
    {
        ViewBind();
    }

    /// <summary>
    /// Overrides register their action here.
    /// </summary>
    protected virtual void ViewBind()
    {
    }

    protected virtual void OnInit()
    {
    }

    public virtual void OnClose()
    {
    }

    /// <summary>
    /// Called by UIManager: shows the view on top, restarts its pop-in and runs OnInit.
    /// </summary>
    public void Open()
    {
        stateVersion++;
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        isShowing = true;
        foreach (DG.Tweening.DOTweenAnimation animation in GetPopAnimations())
        {
            animation.DORestart();
        }
        OnInit();
    }

    /// <summary>
    /// Open without OnInit, for views handed out by PreCreateView.
    /// </summary>
    public void OpenWithoutInit()
    {
        isShowing = true;
    }
    #endregion

    #region 显示与关闭
    public virtual void ShowView()
    {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Hides by scale only: the view stays active and showing, so it still receives notifications.
    /// </summary>
    public virtual void HideView()
    {
        transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Marks the view closed. Its actions stay registered for reuse; their handlers check isShowing.
    /// </summary>
    public virtual void CloseView()
    {
        isShowing = false;
    }

    /// <summary>
    /// cache true keeps the view inactive for reuse, false destroys it. immediate false plays the
    /// pop-in backwards first and hides after it ends.
    /// </summary>
    public void Destroy(bool cache = true, bool immediate = false)
    {
        OnClose();
        CloseView();
        stateVersion++;

        float waitTime = 0;
        List<DG.Tweening.DOTweenAnimation> animations = immediate ? null : GetPopAnimations();
        if (animations != null && animations.Count > 0 && gameObject.activeInHierarchy)
        {
            foreach (DG.Tweening.DOTweenAnimation animation in animations)
            {
                animation.DOPlayBackwards();
                waitTime = Mathf.Max(waitTime, animation.delay + animation.duration);
            }
        }

        if (cache)
        {
            Singleton<UIManager>.Get().CacheView(this);
        }
        else
        {
            UnregisterActions();
        }

        if (waitTime > 0)
        {
            StartCoroutine(HideDelay(waitTime, cache, stateVersion));
        }
        else
        {
            Hide(cache);
        }

        if (OnCloseAction != null)
        {
            OnCloseAction();
        }
    }

    /// <summary>
    /// Destroys the view at once, without caching.
    /// </summary>
    public void DestroyImmediate()
    {
        OnClose();
        CloseView();
        stateVersion++;
        UnregisterActions();
        Object.DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Deactivates at the end, because an inactive view stops its own coroutines.
    /// </summary>
    private IEnumerator HideDelay(float waitTime, bool cache, int version)
    {
        yield return new WaitForSeconds(waitTime);
        if (version == stateVersion)
        {
            Hide(cache);
        }
    }

    private void Hide(bool cache)
    {
        if (cache)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Object.Destroy(gameObject);
        }
    }

    private List<DG.Tweening.DOTweenAnimation> GetPopAnimations()
    {
        List<DG.Tweening.DOTweenAnimation> result = new List<DG.Tweening.DOTweenAnimation>();
        if (string.IsNullOrEmpty(doTweenId))
        {
            return result;
        }
        foreach (DG.Tweening.DOTweenAnimation animation in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>(true))
        {
            if (animation.id == doTweenId)
            {
                result.Add(animation);
            }
        }
        return result;
    }
    #endregion

    #region 事件
    /// <summary>
    /// Creates the named BaseViewAction (a type of this assembly in the global namespace) for this
    /// view and registers its notifications.
    /// </summary>
    protected void RegisterAction(string actionTypeName)
    {
        System.Type actionType = typeof(BaseView).Assembly.GetType(actionTypeName);
        if (actionType == null)
        {
            Debug.LogError(string.Format("{0}: action type \"{1}\" not found", GetType().Name, actionTypeName));
            return;
        }
        BaseViewAction action = (BaseViewAction)System.Activator.CreateInstance(actionType);
        action.ViewComponent = this;
        actions.Add(action);
        Singleton<UINotify>.Get().RegisterAction(action);
    }

    private void UnregisterActions()
    {
        for (int i = 0; i < actions.Count; i++)
        {
            Singleton<UINotify>.Get().UnregisterAction(actions[i]);
        }
        actions.Clear();
    }
    #endregion
}
