namespace DalnoRa.Game.Common
{
    /// <summary>
    /// A blocker is a static tile that interrupts the regular flow of the game.
    /// </summary>
    public class Blocker : TileEntity
    {
        /// <summary>
        /// Public, so Unity serializes it and each prefab sets its own type.
        /// </summary>
        public BlockerType type;    // The type of blocker.
    }
}
