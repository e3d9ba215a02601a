/*
 * Unity entry point that survives scene loads and forwards each lifecycle callback to the App
 * singleton, starting App from Awake so its managers exist before the first Update.
 */
using UnityEngine;

public class Main : SingletonMonoBehaviour<Main> {
    public void Awake () {
        DontDestroyOnLoad(this);
        Singleton<App>.Get().Start();
    }

    public void Update () {
        Singleton<App>.Get().Update();
    }

    public void FixedUpdate () {
        Singleton<App>.Get().FixedUpdate();
    }

    public void LateUpdate () {
        Singleton<App>.Get().LateUpdate();
    }

    public void OnApplicationPause(bool isPause) {
        Singleton<App>.Get().OnApplicationPause(isPause);
    }

    private void OnApplicationQuit()
    {
        Singleton<App>.Get().OnApplicationQuit();
    }
}
