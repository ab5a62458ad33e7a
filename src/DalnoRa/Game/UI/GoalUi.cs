using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// Automatically animates the goals in the game depending on the current state.
    /// </summary>
    public class GoalUi : MonoBehaviour
    {
        [SerializeField]
        public GridLayoutGroup group;

        /// <summary>
        /// Updates the current goals according to the current state of the game
        /// </summary>
        /// <param name="state">The current state of the game.</param>
        public void UpdateGoals(GameState state)
        {
            foreach (var goalElement in group.GetComponentsInChildren<GoalUiElement>())
            {
                goalElement.UpdateGoal(state);
            }
        }

        /// <summary>
        /// Returns the first element, in hierarchy order, whose own check gives a non-null result.
        /// Returns null if none matches.
        /// </summary>
        public GoalUiElement CheckGoalElement(BlockType type)
        {
            foreach (var goalElement in group.GetComponentsInChildren<GoalUiElement>())
            {
                var checkResult = goalElement.CheckGoalElement(type);
                if(checkResult != null)
                {
                    return checkResult;
                }
            }
            return null;
        }

        /// <summary>
        /// Blocker counterpart of the block overload, with the same first-match and null rules.
        /// </summary>
        public GoalUiElement CheckGoalElement(BlockerType type)
        {
            foreach (var goalElement in group.GetComponentsInChildren<GoalUiElement>())
            {
                var checkResult = goalElement.CheckGoalElement(type);
                if (checkResult != null)
                {
                    return checkResult;
                }
            }
            return null;
        }
    }
}
