using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalnoRa.Core
{
    /// <summary>
    /// Sits on the level's exit and win popups and leaves the level for the configured scene, the
    /// hub "LevelScene" unless set otherwise.
    /// </summary>
    public class SceneTransition : MonoBehaviour
    {
        [SerializeField]
        public string scene = "LevelScene";

        [SerializeField]
        public float duration = 1.0f;

        public void PerformTransition()
        {
            Open(scene, duration);
        }

        /// <summary>
        /// Goes through the game's fading transition when it exists, else loads the scene directly.
        /// </summary>
        public static void Open(string sceneName, float fadeDuration)
        {
            if (PuzzleTransition.Instance != null)
            {
                PuzzleTransition.OpenScene(sceneName, fadeDuration, Color.black);
                return;
            }
            SceneManager.LoadScene(sceneName);
        }
    }
}
