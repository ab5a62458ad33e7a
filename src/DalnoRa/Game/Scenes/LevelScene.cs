/*
 * Level-select scene controller that keeps itself in the static Instance field and fills the
 * player's money, avatar and wheel badge from the login data on SceneDataManager. Start registers
 * three EventManager handlers and applies each refresh once; OnDestroy removes the same three
 * handlers. The audit flag from the puzzle config hides the avatar group and clears its click
 * handler. The buttons play a sound, may send a tracking event, then open a popup. Closing the
 * wheel popup re-checks the badge.
 */
using System.Collections.Generic;
using DalnoRa.Core;
using DalnoRa.Game.UI;
using RenteNor.Debug;
using RenteNor.Singleton;
using RenteNor.Tracking;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DalnoRa.Game.Scenes
{
    public class LevelScene : BaseScene
    {
        /// <summary>
        /// Points at the scene that ran Awake most recently, so other code can reach the live
        /// scene.
        /// </summary>
        public static LevelScene Instance;

        [SerializeField]
        private Button getCashButton;

        [SerializeField]
        private Text playerMoney;


        [SerializeField]
        private HeadIconItem playerIcon;

        [SerializeField]
        private Image wheelRedTips;


        void Awake()
        {
            // An older instance is destroyed along with its GameObject before this one takes over,
            // leaving only one live scene controller.
            if (Instance != null)
            {
                Destroy(Instance);
                Destroy(Instance.gameObject);
            }
            Instance = this;
            // The listener is added here rather than in Start, so the button works as soon as the
            // object wakes.
            getCashButton.onClick.AddListener(OnGetNewCashButtonPressed);
        }

        /// <summary>
        /// Removes the same three handlers Start added, so EventManager keeps no callbacks to a
        /// destroyed scene.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.Instance.RemoveEvent(EventManager.EventType.TotalMoney, RefreshMoney);
            EventManager.Instance.RemoveEvent(EventManager.EventType.WXUserInfo, UpdateWXUserInfo);
            EventManager.Instance.RemoveEvent(EventManager.EventType.InAudit, RefreshIsAuditPage);
        }

        private void RefreshIsAuditPage()
        {
            bool isAudit = RenteNor.Config.ConfigManager<PuzzleConfig>.Instance.GetConfig().isInAudit;

            // The parent is toggled rather than the icon, so the whole avatar group disappears
            // while in audit.
            playerIcon.transform.parent.gameObject.SetActive(!isAudit);
            if (isAudit)
            {
                // In audit the click handler is cleared, so the icon does nothing even if it is
                // clicked.
                playerIcon.SetClickEvent(null);
            }
            else
            {
                playerIcon.SetClickEvent(() =>
                {
                    SoundManager.instance.PlayButtonSound();
                    DataTrackingManager.Instance.trackEvent("UIClick_level_headIconBtn", new Dictionary<string, string>()
                        {
                            {"UIClick_level_headIconBtn", ""},
                        });
                    // The callback runs with the opened window and calls Show on it.
                    OpenPopup<PlayerInfoPopup>("Popups/PlayerInfoPopup", (window) =>
                    {
                        window.Show();
                    });
                });
            }
        }

        private void RefreshMoney()
        {
            // Appending an empty string converts the money value to text.
            playerMoney.text = SceneDataManager.Instance.loginData.GetCurrMoney()+"";
        }

        /// <summary>
        /// Handlers are registered first, then audit state, money, avatar and wheel badge are applied
        /// once, so the screen is filled before any event arrives.
        /// </summary>
        void Start()
        {
            EventManager.Instance.AddEvent(EventManager.EventType.TotalMoney, RefreshMoney);
            EventManager.Instance.AddEvent(EventManager.EventType.WXUserInfo, UpdateWXUserInfo);
            EventManager.Instance.AddEvent(EventManager.EventType.InAudit, RefreshIsAuditPage);
            RefreshIsAuditPage();
            UpdateHeadIcon();
            RefreshMoney();
            BackgroundMusic.instance.SwitchMusic("Bgm_LevelScene2");
            RefreshWheelRedTips();
            PuzzleTransition.Instance.SetSuccessShow();
        }

        /// <summary>
        /// Runs on the WXUserInfo event; it redraws both money and avatar because the user data may
        /// have changed.
        /// </summary>
        void UpdateWXUserInfo()
        {
            RefreshMoney();
            UpdateHeadIcon();
        }

        void UpdateHeadIcon()
        {
            playerIcon.SetUrl(SceneDataManager.Instance.loginData.user.icon);
        }

        public void OnBackButton()
        {
            PuzzleTransition.OpenScene("HomeScene", 0, Color.black);
        }

        public void OnCashButtonPressed()
        {
            OpenPopup<GetCashPopup>("Popups/GetCashPopup");
        }

        public void OnGetNewCashButtonPressed()
        {
            SoundManager.instance.PlayButtonSound();
            OpenPopup<PlayerInfoPopup>("Popups/PlayerInfoPopup", (window) =>
            {
                window.Show();
            });
        }

        public void OpenWheelPopup()
        {
            SoundManager.instance.PlayButtonSound();
            DataTrackingManager.Instance.trackEvent("UIClick_levelScene_OpenWheelBtn", new Dictionary<string, string>()
            {
                ["UIClick_levelScene_OpenWheelBtn_PlayerMoney"] = SceneDataManager.Instance.loginData.GetCurrMoney().ToString(),
                ["UIClick_levelScene_OpenWheelBtn_PlayerADCount"] = SceneDataManager.Instance.loginData.user.totalAdCount.ToString(),
            });
            // Tracking is sent before the popup opens; the callback shows the popup and hooks its
            // close event.
            OpenPopup<WheelPopUp>("Popups/WheelPopUp", (popup) =>
            {
                popup.OnShow();
                // The wheel badge is re-evaluated when the popup closes, since spinning may use up
                // the remaining turns.
                popup.onClose.AddListener(() =>
                {
                    RefreshWheelRedTips();
                });
            });

        }

        public void RefreshWheelRedTips()
        {
            // The badge shows only while at least one turntable spin remains; zero or a negative
            // count hides it.
            wheelRedTips.enabled = SceneDataManager.Instance.loginData.user.surplusTurntableNum > 0;
        }
    }
}
