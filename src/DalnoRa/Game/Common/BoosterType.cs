// The game's own booster enum, missing from the sources; the values are the GameData booster ids.
namespace DalnoRa.Game.Common
{
    public enum BoosterType
    {
        HorizontalBomb = 0,
        VerticalBomb = 1,
        Dynamite = 2,
        ColorBomb = 3
    }
}
