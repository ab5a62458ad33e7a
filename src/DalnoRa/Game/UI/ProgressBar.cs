// The game's own level-score progress bar, missing from the sources (only a field type in the unreached HUD).
using UnityEngine;

namespace DalnoRa.Game.UI
{
    public class ProgressBar : MonoBehaviour
    {
    }
}
