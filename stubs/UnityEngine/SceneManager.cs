// Stand-in for Unity's SceneManager: one scene, rebuilt by the host's Engine.SceneBuilder at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneLoadPending = true;
    }
}
