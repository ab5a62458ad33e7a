namespace DalnoRa.Game.Common
{
    /// <summary>
    /// A block is a regular tile that can be destroyed by matches.
    /// </summary>
    public class Block : TileEntity
    {
        /// <summary>
        /// Public, so Unity serializes it and each prefab sets its own type.
        /// </summary>
        public BlockType type;    // The type of the block.
    }
}
