/*
 * A component with no fields and no behaviour of its own.
 */
using UnityEngine;

namespace DalnoRa.Game.UI
{
    public class ProgressBar : MonoBehaviour
    {
    }
}
