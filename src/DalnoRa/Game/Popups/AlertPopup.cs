using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// This class controls the alert popup.
    /// </summary>
    public class AlertPopup : Popup
    {
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text bodyText;

        /// <summary>
        /// Initialization.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }
    
        /// <summary>
        /// Closes the alert popup.
        /// </summary>
        public void OnButtonPressed()
        {
            // Both button handlers only close the popup, so either can be wired to any dismiss
            // control.
            Close();
        }

        /// <summary>
        /// Closes the alert popup.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            Close();
        }

        /// <summary>
        /// SetTitle and SetText write to serialized texts, which must be assigned in the Inspector.
        /// </summary>
        public void SetTitle(string text)
        {
            titleText.text = text;
        }

        public void SetText(string text)
        {
            bodyText.text = text;
        }
    }
}
