// Stand-in for Unity's rendering, audio, particle and physics components (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();

        // First enabled camera in an active object (Unity also wants the MainCamera tag; there are no tags here).
        public static Camera main => enabledCameras.Find(c => c != null);

        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }

        // Nothing is drawn here.
        public void Render() { }

        void OnEnable() { enabledCameras.Add(this); }
        void OnDisable() { enabledCameras.Remove(this); }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position) { this.position = position; }
    }

    // Audio output is silent; only the state is kept.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
