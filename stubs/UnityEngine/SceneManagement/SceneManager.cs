// Stand-in for the engine's scene loading: the scene is swapped at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
