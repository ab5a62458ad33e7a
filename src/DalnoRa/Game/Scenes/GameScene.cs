using System.Collections.Generic;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine;

namespace DalnoRa.Game.Scenes
{
    /// <summary>
    /// Root of the "GameScene" scene, where a level is played.
    /// </summary>
    public class GameScene : BaseScene
    {
        /// <summary>
        /// The scene while it exists, else null.
        /// </summary>
        public static GameScene Instance { get; private set; }

        /// <summary>
        /// The level being played.
        /// </summary>
        public Level level;

        /// <summary>
        /// The object on each board tile, row-major (index x + y * level.width).
        /// </summary>
        public List<GameObject> tileEntities = new List<GameObject>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void OpenTipsWindow(string title, string content)
        {
            OpenPopup<TipsPopUp>("Popups/TipsPopUp", popup =>
            {
                popup.ShowTips(title, content);
            });
        }
    }
}
