/*
 * Loads scenes either at once by name or asynchronously with activation held back. For the async
 * path, set nextSceneName, call LoadNextSceneSync, watch the returned operation, and then call
 * LoadComplete to let the scene switch in.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : Singleton<LoadingManager>
{
    //记录正在加载的场景名.
    public string nextSceneName = "";
    public string curSceneName = "";

    private AsyncOperation async; 
    private Action OnLoadCompleted;

    /// <summary>
    /// 传入场景名进行加载场景.
    /// </summary>
    /// <param name="nextSceneName"></param>
    public void LoadNextScene(string nextSceneName)
    {
        // The parameter shadows the nextSceneName field, which this method leaves unchanged.
        curSceneName = nextSceneName;
        SceneManager.LoadScene(nextSceneName);
    }

    public AsyncOperation LoadNextSceneSync()
    {
        curSceneName = nextSceneName;
        async = SceneManager.LoadSceneAsync(nextSceneName);
        async.allowSceneActivation = false; //设置allowSceneActivation等于true后需要等待异步加载完舞台资源，并且切换场景。
        return async;
    }

    public void LoadComplete()
    {
        // Must follow LoadNextSceneSync; async is cleared afterwards, so a second call finds it
        // null.
        async.allowSceneActivation = true;
        async = null;
        OnLoadCompleted?.Invoke();
    }
}
