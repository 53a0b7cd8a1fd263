// Stand-in for the Unity engine, not part of the game: the build's scene list, which the host
// fills with the code that builds each scene, and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenesInBuild = new Dictionary<string, Action>();
        static string activeScene = "";
        static string pendingScene;

        /// <summary>
        /// The scene is loaded at the next frame: every object of the current one is destroyed,
        /// then the new one is built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (scenesInBuild.ContainsKey(sceneName))
            {
                pendingScene = sceneName;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        internal static void LoadPending()
        {
            if (pendingScene == null)
            {
                return;
            }
            foreach (GameObject root in Engine.Roots())
            {
                Engine.DestroyNow(root);
            }
            activeScene = pendingScene;
            pendingScene = null;
            scenesInBuild[activeScene]();
        }

        internal static void Reset()
        {
            scenesInBuild.Clear();
            activeScene = "";
            pendingScene = null;
        }
    }
}
