namespace DalnoRa.Game.Common
{
    /// <summary>
    /// The values are the GameData booster ids.
    /// </summary>
    public enum BoosterType
    {
        HorizontalBomb = 0,
        VerticalBomb = 1,
        Dynamite = 2,
        ColorBomb = 3
    }
}
