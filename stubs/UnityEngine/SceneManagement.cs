// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene). Scenes have no content:
// loading one destroys every root object not kept by DontDestroyOnLoad and sets the active scene's name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(StandInWorld.ActiveSceneName);
        /// <summary>Loads on the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => StandInWorld.RequestSceneLoad(sceneName);
        /// <summary>Completes on a later frame; with allowSceneActivation false it waits at progress 0.9.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => StandInWorld.RequestSceneLoadAsync(sceneName);
    }
}
