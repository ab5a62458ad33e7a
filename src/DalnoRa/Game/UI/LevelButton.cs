using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// One level on the map: its number, and whether it can be played yet.
    /// </summary>
    public class LevelButton : MonoBehaviour
    {
        public int numLevel;

        /// <summary>
        /// Past the last level file.
        /// </summary>
        public bool isFaker;

        [SerializeField]
        private Text numLevelText;

        [SerializeField]
        private Button button;

        /// <summary>
        /// Shows the number; levels up to the saved level can be played.
        /// </summary>
        public void CheckSelfState()
        {
            numLevelText.text = numLevel.ToString();
            button.interactable = numLevel <= SceneDataManager.Instance.GetGameData().numLevel;
        }
    }
}
