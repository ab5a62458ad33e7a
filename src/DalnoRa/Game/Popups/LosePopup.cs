/*
 * Handles the ad step of the lose screen: ShowAD takes one life, reports the last selected level
 * under the level_Lose event, and then shows a native ad inside adRect, which this class inherits.
 */
using DG.Tweening;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.Storage;
using DalnoRa.Game.UI;
using RenteNor;
using RenteNor.Tracking;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// This class controls the lose popup.
    /// </summary>
    public class LosePopup : EndGamePopup
    {
        public void ShowAD()
        {
            PuzzleMatchManager.Instance.livesSystem.RemoveLife();
            DataTrackingManager.Instance.trackEvent("level_Lose",
                new System.Collections.Generic.Dictionary<string, string>()
                    {{"level_Lose", PuzzleMatchManager.Instance.lastSelectedFakerLevel.ToString()}});
            TopOnNativePlugin.GetInstance()
                .ShowNativeByRect(adRect, 0, 0, "LosePopup", null);
        }
    }
}
