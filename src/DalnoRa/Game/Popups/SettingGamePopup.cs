/*
 * A settings popup used during a level, with toggles for sound effects and music plus close,
 * resume and exit actions. Awake wires each toggle to SoundManager, Show syncs the toggles from
 * the saved game data, and exiting costs a life before leaving the scene.
 */
using DalnoRa.Core;
using RenteNor.ad;
using RenteNor.Data;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;
using UDebug = RenteNor.Core.UDebug;
using DalnoRa.Game.Common;
using RenteNor.Channel;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// 游戏设置界面
    /// </summary>
    public class SettingGamePopup : Popup
    {
        [SerializeField] private Toggle voiceToggle;
        [SerializeField] private Toggle musicToggle;

        protected override void Awake()
        {
            base.Awake();
            // A toggle that is on means the sound is off, so the state is negated before it
            // reaches SoundManager.
            voiceToggle.onValueChanged.AddListener(
                state =>
                {
                    SoundManager.instance.SetSoundEnabled(!state);
                });

            musicToggle.onValueChanged.AddListener(
                state =>
                {
                    SoundManager.instance.SetMusicEnabled(!state);
                });
        }
        public void Show()
        {
            // Negated to match the inverted toggles; assigning isOn fires the listener when the
            // value changes.
            voiceToggle.isOn = !SceneDataManager.Instance.GetGameData().isOpenVoice;
            musicToggle.isOn = !SceneDataManager.Instance.GetGameData().isOpenMusic;
        }

        public void OnCloseButtonPressed()
        {
            Close();
        }

        /// <summary>
        /// 退出关卡
        /// </summary>
        public void OnExitButtonPressed()
        {
            //退出游戏时生命值-1
            PuzzleMatchManager.Instance.livesSystem.RemoveLife();
            AdManager.Instance.hideBanner();
            GetComponent<SceneTransition>().PerformTransition();
        }

        public void OnResumeButtonPressed()
        {
            Close();
        }
    }
}
