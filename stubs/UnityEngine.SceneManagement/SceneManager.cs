// Stand-in for the Unity engine (not available on this machine): scenes are loaded through the
// builders that the host program registers with Engine.SceneBuilders.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.BuildScenes[sceneBuildIndex]); }
    }
}
