// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager.LoadScene by a builder
// registered with EngineHost.RegisterScene; the load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    using UnityEngine;
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => true;
        // The scene's root objects (DontDestroyOnLoad ones included), in order.
        public GameObject[] GetRootGameObjects() => SceneGraph.Roots().ConvertAll(t => t.gameObject).ToArray();
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
    }
}
