using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// Shows the level about to be played. Faker levels lie past the last level file.
    /// </summary>
    public class StartGamePopup : Popup
    {
        [SerializeField]
        private Text levelText;

        /// <summary>
        /// Shows the level number and keeps it in PuzzleMatchManager for the win and lose tracking.
        /// </summary>
        public void LoadLevelData(int level, bool isFaker = false)
        {
            levelText.text = level.ToString();
            PuzzleMatchManager.Instance.lastSelectedFakerLevel = level;
        }
    }
}
