/*
 * The end-of-level popup shown on a win. Awake caches its SceneTransition. SetStars records the
 * star count, sends a level_Win tracking event with the last selected level, shows a native ad in
 * adRect, and reveals up to three star images. Replay sets a scene flag after the base handling,
 * and Next runs the cached transition.
 */
using System.Collections.Generic;
using RenteNor.ad;
using RenteNor.Singleton;
using DalnoRa.Core;
using RenteNor.Tracking;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DalnoRa.Game.Common;

namespace DalnoRa.Game.Popups
{
    public class WinPopup : EndGamePopup
    {
        [SerializeField] private Image star1;
        [SerializeField] private Image star2;
        [SerializeField] private Image star3;

        [SerializeField] private ParticleSystem star1Particles;
        [SerializeField] private ParticleSystem star1WhiteParticles;
        [SerializeField] private ParticleSystem star2Particles;
        [SerializeField] private ParticleSystem star2WhiteParticles;
        [SerializeField] private ParticleSystem star3Particles;
        [SerializeField] private ParticleSystem star3WhiteParticles;

        /// <summary>
        /// Cached in Awake so OnNextButtonPressed doesn't look it up on each press.
        /// </summary>
        private SceneTransition _sceneTransition;

        private int starNum = 0;

        protected override void Awake()
        {
            base.Awake();
            _sceneTransition = GetComponent<SceneTransition>();
        }

        public override void OnReplayButtonPressed()
        {
            base.OnReplayButtonPressed();
            
            // Set after the base replay handling; it marks in the shared SceneDataManager that the
            // level is being replayed.
            SceneDataManager.Instance.isRePlayGame = true;
        }

        public void SetStars(int stars)
        {
            starNum = stars;
            DataTrackingManager.Instance.trackEvent("level_Win", new Dictionary<string,string>{["level_Win"] = PuzzleMatchManager.Instance.lastSelectedFakerLevel.ToString()});
            TopOnNativePlugin.GetInstance().ShowNativeByRect(adRect, 0, 0, "WinPop", null);
            // All three images start hidden and each branch enables only the earned ones, so stars
            // = 2 shows star1 and star2 and hides star3's particles.
            this.star1.enabled = false;
            this.star2.enabled = false;
            this.star3.enabled = false;
            // Particles for unearned stars are deactivated, and those for earned stars keep their
            // state. A count outside 0 to 3 leaves all images hidden and no particles changed.
            if (stars == 0)
            {
                this.star1Particles.gameObject.SetActive(false);
                this.star1WhiteParticles.gameObject.SetActive(false);
                this.star2Particles.gameObject.SetActive(false);
                this.star2WhiteParticles.gameObject.SetActive(false);
                this.star3Particles.gameObject.SetActive(false);
                this.star3WhiteParticles.gameObject.SetActive(false);
            }
            else if (stars == 1)
            {
                this.star1.enabled = true;
                this.star2Particles.gameObject.SetActive(false);
                this.star2WhiteParticles.gameObject.SetActive(false);
                this.star3Particles.gameObject.SetActive(false);
                this.star3WhiteParticles.gameObject.SetActive(false);
            }
            else if (stars == 2)
            {
                this.star1.enabled = true;
                this.star2.enabled = true;
                this.star3Particles.gameObject.SetActive(false);
                this.star3WhiteParticles.gameObject.SetActive(false);                
            }
            else if (stars == 3)
            {
                this.star1.enabled = true;
                this.star2.enabled = true;
                this.star3.enabled = true;
            }
        }

        public void OnNextButtonPressed()
        {
            _sceneTransition.PerformTransition();
        }
    }
}
