/*
 * Declares a popup that adds nothing to Popup's inherited Close and onClose behaviour.
 */
using DalnoRa.Core;

namespace DalnoRa.Game.Popups
{
    public class BuyLivesPopup : Popup
    {
    }
}
