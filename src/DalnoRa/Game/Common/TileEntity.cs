using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// Base of everything that sits on a board tile: blocks, blockers and boosters.
    /// </summary>
    public class TileEntity : MonoBehaviour
    {
    }
}
