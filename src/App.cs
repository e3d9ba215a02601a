/*
 * Game-level singleton driven by Main: Start brings up the data, UI and effects managers in that
 * order, Update spawns a tap effect on each press, and pause or quit saves data.
 */
using UnityEngine;

public class App : Singleton<App> {
    public EditorAssetsLoadType AssetsLoadType;
    public void Start () {
        Singleton<DataManager>.Get().Start();
        Singleton<UIManager>.Get().Start();
        Singleton<FxManager>.Get().Start();
        ChangeResolution();
    }

    public void Update () {
        if (Input.GetMouseButtonDown(0)) {
            // One tap effect per press.
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tap);
        }
    }

    public void FixedUpdate () {

    }

    public void LateUpdate () {

    }

    public void OnApplicationPause(bool isPause)
    {
        // Saves on pause only once the "DataInit" key exists in ES3 storage, so pausing before
        // data setup writes nothing.
        if(isPause && ES3.KeyExists("DataInit"))
            Singleton<DataManager>.Get().Save();
    }

    public void OnApplicationQuit()
    {
        Singleton<DataManager>.Get().Save();
    }

    public void ChangeResolution () {
    }
}
