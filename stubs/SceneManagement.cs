// Stand-in for UnityEngine.SceneManagement: one scene at a time, its objects built from the view text that
// Host.Scenes gives for its name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";

        internal static void Reset() { active = ""; }

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Inside a frame or a host call the load happens when it ends (after its destroys); otherwise at once.</summary>
        public static void LoadScene(string sceneName) {
            if (Engine.busy > 0) Engine.sceneToLoad = sceneName;
            else Load(sceneName);
        }

        internal static void Load(string sceneName) {
            Engine.Call(() => {
                foreach (GameObject root in Engine.roots.ToArray()) {
                    if (!root.keepOnLoad) Object.DestroyImmediate(root);
                }
                active = sceneName;
                string text = Host.Scenes?.Invoke(sceneName);
                if (text == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: Host.Scenes has no view for it.");
                else Engine.Enter(ViewLoader.Build(text, sceneName));
            });
        }
    }
}
