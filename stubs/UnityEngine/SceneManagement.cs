// Stand-in for Unity's scene manager: the host registers a builder for each build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        public static void RegisterBuilder(int buildIndex, Action build)
        {
            builders[buildIndex] = build;
        }

        // At the end of the frame every scene object goes and the scene is built.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex, null);
        }

        // progress stands at 0.9 until the scene loads at the end of a later frame.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation { progress = 0.9f };
            Engine.RequestScene(sceneBuildIndex, operation);
            return operation;
        }
    }
}

namespace UnityEngine.Audio
{
    // Stand-in placeholder: AppManager names this namespace but uses none of its types.
    internal static class AudioNamespace
    {
    }
}
