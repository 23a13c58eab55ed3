// Stand-in for the engine's SceneManager: scenes registered by the host, built by code, in build order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1;
        internal static int pending = -1;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active >= 0 ? scenes[active].name : "", buildIndex = active };
        }

        static int IndexOf(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            return index;
        }

        // The engine loads a scene at the end of the frame it was asked in.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
                return;
            }
            pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (index >= 0)
            {
                pending = index;
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            // The operation is done when the pending load runs at the end of this frame, like
            // LoadScene; the engine loads asynchronously over later frames.
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        // One scene at a time here: unloading is done by the next load.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return new AsyncOperation { isDone = true };
        }

        internal static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            int index = pending;
            pending = -1;
            Simulation.LoadSceneNow(index);
            if (pendingOperation != null)
            {
                pendingOperation.isDone = true;
                pendingOperation = null;
            }
        }
    }
}
