using RenteNor.Singleton;
using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// Loops one music track from Resources "Sounds/&lt;name&gt;", muted while GameData.isOpenMusic is
    /// off.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class BackgroundMusic : SingletonMonoBehaviour<BackgroundMusic>
    {
        public static BackgroundMusic instance
        {
            get { return Instance; }
        }

        private string currentMusic;

        /// <summary>
        /// Starts the named track; asking for the track already playing keeps it going.
        /// </summary>
        public void SwitchMusic(string musicName)
        {
            if (musicName == currentMusic)
            {
                return;
            }
            currentMusic = musicName;
            AudioSource source = GetComponent<AudioSource>();
            source.Stop();
            source.clip = Resources.Load<AudioClip>("Sounds/" + musicName);
            source.loop = true;
            Refresh();
            source.Play();
        }

        /// <summary>
        /// Applies the saved music switch.
        /// </summary>
        public void Refresh()
        {
            GetComponent<AudioSource>().mute = !SceneDataManager.Instance.GetGameData().isOpenMusic;
        }
    }
}
