// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the builders the host registers with Engine.AddScene.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists in this stub; Unity also has Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.active;
        public static void LoadScene(string sceneName) => Engine.QueueScene(Engine.SceneIndex(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.QueueScene(sceneBuildIndex, "#" + sceneBuildIndex);

        internal static void Raise(Scene scene)
        {
            foreach (UnityAction<Scene, LoadSceneMode> a in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    a(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
