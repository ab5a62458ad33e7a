using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// Shows how many items of one collect goal are still to be collected.
    /// </summary>
    public class GoalUiElement : MonoBehaviour
    {
        [SerializeField]
        private Text amountText;

        private Goal goal;

        public void Fill(Goal goal)
        {
            this.goal = goal;
            amountText.text = goal.amount.ToString();
        }

        public void UpdateGoal(GameState state)
        {
            amountText.text = Mathf.Max(goal.amount - goal.GetProgress(state), 0).ToString();
        }

        /// <summary>
        /// This element when its goal collects blocks of the type, else null.
        /// </summary>
        public GoalUiElement CheckGoalElement(BlockType type)
        {
            CollectBlockGoal blockGoal = goal as CollectBlockGoal;
            return blockGoal != null && blockGoal.blockType == type ? this : null;
        }

        public GoalUiElement CheckGoalElement(BlockerType type)
        {
            CollectBlockerGoal blockerGoal = goal as CollectBlockerGoal;
            return blockerGoal != null && blockerGoal.blockerType == type ? this : null;
        }
    }
}
