using System.Collections.Generic;
using System.Linq;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Debug;
using LitJson;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// This group contains all game interface elements that are not buttons.
    /// </summary>
    public class GameUi : MonoBehaviour
    {
        public Text limitTitleText;
        public Text limitText;

        [SerializeField]
        private Text currLevel;

        /// <summary>
        /// Reference to the progress bar widget.
        /// </summary>
        public ProgressBar progressBar;

        /// <summary>
        /// Reference to the group that contains the target goals.
        /// </summary>
        public GoalUi goalUi;

        [SerializeField]
        private GameObject goalHeadline;

        private void Awake()
        {

        }


        private void Start()
        {

        }

        /// <summary>
        /// Initializes the list of target goals with the given list.
        /// </summary>
        /// <param name="goals">The list of goals to create the UI for.</param>
        public void SetGoals(List<Goal> goals, GameObject itemGoalPrefab)
        {
            // The list is copied before destroying. Destroy only takes effect at the end of the
            // frame, so lookups made in the same frame still see the old elements.
            foreach (var goalElement in goalUi.group.GetComponentsInChildren<GoalUiElement>().ToList())
            {
                Destroy(goalElement.gameObject);
            }

            for(int i = 0; i < goals.Count; i++)
            {
                var goal = goals[i];
                // Only collect-block and collect-blocker goals get an element; all other goal
                // types are shown nowhere in this group.
                if (goal is CollectBlockGoal || goal is CollectBlockerGoal)
                {
                    var element = Instantiate(itemGoalPrefab);
                    // Passing false drops the prefab's world position, so the grid layout places
                    // the element.
                    element.transform.SetParent(goalUi.group.transform, false);
                    element.GetComponent<GoalUiElement>().Fill(goal);
                }
            }
        }


        /// <summary>
        /// Shows the number exactly as passed, with no offset applied.
        /// </summary>
        public void SetCurrLevel(int _level)
        {
            currLevel.text = _level + "";
        }
    }
}
