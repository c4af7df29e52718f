// Stand-in for Unity's scene loading, so that the game's scripts can run without the engine: a
// scene is an index that the host builds when Engine loads it at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int? pending;
        internal static int current;

        /// <summary>
        /// At the end of the frame every object not kept with DontDestroyOnLoad is destroyed and
        /// the scene of that index is built.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = current };
    }
}
