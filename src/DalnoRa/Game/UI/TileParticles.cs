using UnityEngine;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// This class controls the particle system that is invoked when the player matches some bricks.
    /// </summary>
    public class TileParticles : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector. This component runs no logic of its own.
        /// </summary>
        public ParticleSystem fragmentParticles;

        /// <summary>
        /// Use this for initialization.
        /// </summary>
        private void Awake()
        {
        }
    }
}
