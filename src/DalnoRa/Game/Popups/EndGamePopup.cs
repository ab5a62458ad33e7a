using DalnoRa.Core;
using UnityEngine;

namespace DalnoRa.Game.Popups
{
    public class EndGamePopup : Popup
    {
        /// <summary>
        /// Where the native ad is shown on this popup.
        /// </summary>
        [SerializeField]
        protected RectTransform adRect;

        /// <summary>
        /// Plays the level again: the level scene "GameScene" is loaded anew.
        /// </summary>
        public virtual void OnReplayButtonPressed()
        {
            SceneTransition.Open("GameScene", 1.0f);
        }
    }
}
