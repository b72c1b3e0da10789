// Stand-in for Unity's SceneManager (engine not available here): loads a scene the host registered with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the current frame: the roots not kept by DontDestroyOnLoad are destroyed, then the scene is built.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
