// The game's own buy-lives popup, missing from the sources; opened when no life is left.
using DalnoRa.Core;

namespace DalnoRa.Game.Popups
{
    public class BuyLivesPopup : Popup
    {
    }
}
