// Stand-in for Unity's scene loading (UnityEngine.SceneManagement, AsyncOperation): scenes are the builders the host registered; also the empty SocialPlatforms.Impl namespace.
namespace UnityEngine
{
    /// <summary>A background scene load: progress holds at 0.9 until allowSceneActivation; then it loads at the end of that frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame: roots not kept by DontDestroyOnLoad go, the scene is built.</summary>
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName, progress = 0.9f };
            EngineHost.asyncLoads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>Marks the namespace so the scripts' using directive compiles; nothing in it is used.</summary>
    internal static class NamespaceMarker { }
}
