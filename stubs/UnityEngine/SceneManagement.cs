// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). Scenes have no content:
// loading one destroys every root object not kept by DontDestroyOnLoad and sets the active scene's name.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_name;
        internal Scene(string name) { m_name = name; }
        public string name => m_name;
        public string path => "Assets/Scenes/" + m_name + ".unity";
        public int buildIndex => 0;
        public bool isLoaded => m_name != null;
        public bool IsValid() => m_name != null;
        public int rootCount => StandInWorld.RootsSnapshot().Length;
        public GameObject[] GetRootGameObjects() => StandInWorld.RootsSnapshot();
        public static bool operator ==(Scene a, Scene b) => a.m_name == b.m_name;
        public static bool operator !=(Scene a, Scene b) => a.m_name != b.m_name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene(StandInWorld.ActiveSceneName);
        /// <summary>Loads on the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) StandInWorld.RequestSceneLoad(sceneName);
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex.ToString());
        /// <summary>Completes on a later frame; with allowSceneActivation false it waits at progress 0.9.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => StandInWorld.RequestSceneLoadAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => StandInWorld.RequestSceneLoadAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex.ToString());
    }
}
