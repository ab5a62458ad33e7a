using RenteNor.Singleton;
using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// Plays sound effects from Resources "Sounds/&lt;name&gt;". The on/off switch is
    /// GameData.isOpenVoice; the music switch is GameData.isOpenMusic, applied by BackgroundMusic.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        private const string ButtonSound = "Button";

        public static SoundManager instance
        {
            get { return Instance; }
        }

        private AudioSource Source
        {
            get { return GetComponent<AudioSource>(); }
        }

        private static GameData Data
        {
            get { return SceneDataManager.Instance.GetGameData(); }
        }

        public void PlayButtonSound()
        {
            PlaySound(ButtonSound, false);
        }

        /// <summary>
        /// Plays the named sound once over whatever plays; callers only ask for single shots.
        /// </summary>
        public void PlaySound(string soundName, bool loop)
        {
            if (!Data.isOpenVoice)
            {
                return;
            }
            Source.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + soundName));
        }

        public void SetSoundEnabled(bool enabled)
        {
            Data.isOpenVoice = enabled;
            Source.mute = !enabled;
            if (!enabled)
            {
                Source.Stop();
            }
        }

        public void SetMusicEnabled(bool enabled)
        {
            Data.isOpenMusic = enabled;
            BackgroundMusic.instance.Refresh();
        }
    }
}
