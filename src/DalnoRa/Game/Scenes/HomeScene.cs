/*
 * Home scene controller: on Start it runs the game configuration manager's Init, and its two
 * public methods swap the music and voice icon sprites, where true selects the "no" sprite and
 * false the "have" sprite.
 */
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Scenes
{
    public class HomeScene : BaseScene
    {

        [SerializeField]
        private Sprite noVoice;
        [SerializeField]
        private Sprite haveVoice;

        [SerializeField]
        private Sprite noMusic;
        [SerializeField]
        private Sprite haveMuisc;

        [SerializeField]
        private Image musicIcon;
        [SerializeField]
        private Image voiceIcon;

        private void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            GameConfigManager.Instance.Init();
        }

        /// <summary>
        /// Passing true shows the noMusic sprite and returns early; any other value falls through
        /// to haveMuisc, so exactly one sprite is assigned per call.
        /// </summary>
        public void UpdateMusic(bool state)
        {
            if (state)
            {
                musicIcon.sprite = noMusic;
                return;
            }
            musicIcon.sprite = haveMuisc;
        }

        /// <summary>
        /// Same pattern as UpdateMusic: true shows noVoice, false shows haveVoice.
        /// </summary>
        public void UpdateVoice(bool state)
        {
            if (state)
            {
                voiceIcon.sprite = noVoice;
                return;
            }
            voiceIcon.sprite = haveVoice;
        }
    }
}
