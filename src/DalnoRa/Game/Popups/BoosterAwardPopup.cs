using System.Collections;
using DalnoRa.Core;
using UnityEngine;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// This class shows a popup that reward the players with boosters.
    /// </summary>
    public class BoosterAwardPopup : Popup
    {

        /// <summary>
        /// Initialization.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // The popup closes itself 1.5 seconds after Start with no input. WaitForSeconds uses
            // scaled time, so a time scale of zero holds it open.
            StartCoroutine(AutoClose());
        }

        /// <summary>
        /// Closes the popup after a few seconds.
        /// </summary>
        /// <returns></returns>
        private IEnumerator AutoClose()
        {
            yield return new WaitForSeconds(1.5f);
            Close();
        }
    }
}
