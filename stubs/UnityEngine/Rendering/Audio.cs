// Stand-in for the Unity engine's AudioSource and AudioClip (UnityEngine): playback state without sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool playing;
        private bool paused;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = playing;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Empty here. Unity plays the given clip once, alongside the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }
}
