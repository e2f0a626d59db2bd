// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.EventSystems: just what the game's
// scripts call. Scenes are made by builders registered with UnityHost.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        ///  Adds the scene at the end of this frame
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            UnityHost.s_pendingScenes.Add(() =>
            {
                UnityHost.LoadScene(sceneName);
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>
        ///  Destroys the scene's objects at the end of this frame
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            UnityHost.s_pendingScenes.Add(() =>
            {
                UnityHost.UnloadScene(sceneName);
                operation.isDone = true;
            });
            return operation;
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    ///  The UI's input; nothing is selected unless the host selects it
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; set; }

        private void Awake()
        {
            current = this;
        }
    }
}
