using DalnoRa.Core;
using RenteNor.ad;
using UnityEngine;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// This class controls the exit level confirmation popup.
    /// </summary>
    public class ExitGamePopup : Popup
    {
        /// <summary>
        /// Closes the popup.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            Close();
        }
    
        /// <summary>
        /// Closes the popup, and exits the game.
        /// </summary>
        public void OnExitButtonPressed()
        {
            // The banner is hidden before leaving, so it does not stay over the next scene.
            AdManager.Instance.hideBanner();
            // Needs a SceneTransition component on this GameObject. The popup is not closed first.
            GetComponent<SceneTransition>().PerformTransition();
        }

        /// <summary>
        /// Closes the popup in order to resume playing the level.
        /// </summary>
        public void OnResumeButtonPressed()
        {
            Close();
        }
    }
}
