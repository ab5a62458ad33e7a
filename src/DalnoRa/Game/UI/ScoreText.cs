using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// This class controls the text animation when the player matches some bricks and gets score points.
    /// </summary>
    public class ScoreText : MonoBehaviour
    {
        private RectTransform rect;
        private Text text;
    
        /// <summary>
        /// Use this for initialization.
        /// </summary>
        private void Awake()
        {
            rect = GetComponent<RectTransform>();
            text = GetComponent<Text>();
        }

        private void OnEnable()
        {
            // Alpha goes back to opaque on every enable, because SmoothFade leaves the text fully
            // transparent after it runs.
            Color color = text.color;
            color.a = 1f;
            text.color = color;
        }

        /// <summary>
        /// Starts the animation of the score text.
        /// </summary>
        public void StartAnimation()
        {
            // The text rises 150 units over one second. The fade waits 0.5 s and then lasts 0.5 s,
            // so both end at about one second.
            StartCoroutine(SmoothMove(rect.anchoredPosition + new Vector2(0f, 150f), 1f));
            StartCoroutine(SmoothFade(0f, 0.5f));
        }

        /// <summary>
        /// Moves the score text smoothly.
        /// </summary>
        /// <param name="pos">The final position.</param>
        /// <param name="time">How long the animation should last.</param>
        /// <returns></returns>
        private IEnumerator SmoothMove(Vector3 pos, float time)
        {
            Vector2 startPos = rect.anchoredPosition;
            float t = 0f;
            while (t <= 1.0)
            {
                // With time 1 at 60 fps, t grows by about 0.0167 per frame. SmoothStep clamps t,
                // so the last frame lands on the target.
                t += Time.deltaTime / time;
                rect.anchoredPosition = Vector2.Lerp(startPos, pos, Mathf.SmoothStep(0.0f, 1.0f, t));
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Fades the score text.
        /// </summary>
        /// <param name="alpha">The final alpha value.</param>
        /// <param name="time">How long the animation should last.</param>
        /// <returns></returns>
        private IEnumerator SmoothFade(float alpha, float time)
        {
            // The text stays fully visible during the first half of the rise.
            yield return new WaitForSeconds(0.5f);
            // The fade starts from the current alpha, which OnEnable sets to 1.
            Color startColor = text.color;
            float t = 0f;
            while (t <= 1.0)
            {
                t += Time.deltaTime / time;
                Color color = startColor;
                color.a = Mathf.Lerp(startColor.a, alpha, Mathf.SmoothStep(0.0f, 1.0f, t));
                text.color = color;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
