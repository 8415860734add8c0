// Stands in for UnityEngine.SceneManagement.SceneManager: the next frame drops the scene (but DontDestroyOnLoad objects)
// and the host's EngineDriver.SceneLoader builds the named one.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { PlayerLoop.s_SceneToLoad = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { PlayerLoop.s_SceneToLoad = sceneBuildIndex.ToString(); }
    }
}
