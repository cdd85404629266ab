// Stand-in for Unity's SceneManager: one scene, rebuilt by the host's Engine.SceneBuilder at the end of the frame.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => 0;
        public string name => SceneManager.sceneName;
        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.RootObjects()) if (!go.dontDestroy) list.Add(go);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static string sceneName = "Main";
        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneLoadPending = true;
        public static void LoadScene(string sceneName) => Engine.sceneLoadPending = true;
    }
}
