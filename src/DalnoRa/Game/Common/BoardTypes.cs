using System.Collections.Generic;

namespace DalnoRa.Game.Common
{
    public enum BlockType
    {
        Empty,
        Collectable
    }

    public enum BlockerType
    {
        None
    }

    /// <summary>
    /// A level's board size; tiles are stored row-major, width tiles per row.
    /// </summary>
    public class Level
    {
        public int width;
        public int height;
    }

    /// <summary>
    /// The pools the level scene takes effect objects from.
    /// </summary>
    public class GamePools
    {
    }

    /// <summary>
    /// What the player has collected so far in the level.
    /// </summary>
    public class GameState
    {
        public Dictionary<BlockType, int> collectedBlocks = new Dictionary<BlockType, int>();
        public Dictionary<BlockerType, int> collectedBlockers = new Dictionary<BlockerType, int>();
    }

    /// <summary>
    /// A level goal: collect amount of something.
    /// </summary>
    public abstract class Goal
    {
        public int amount;

        /// <summary>
        /// How many of the goal's items the state has collected.
        /// </summary>
        public abstract int GetProgress(GameState state);
    }

    public class CollectBlockGoal : Goal
    {
        public BlockType blockType;

        public override int GetProgress(GameState state)
        {
            int collected;
            state.collectedBlocks.TryGetValue(blockType, out collected);
            return collected;
        }
    }

    public class CollectBlockerGoal : Goal
    {
        public BlockerType blockerType;

        public override int GetProgress(GameState state)
        {
            int collected;
            state.collectedBlockers.TryGetValue(blockerType, out collected);
            return collected;
        }
    }
}
