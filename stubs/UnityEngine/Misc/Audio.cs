// Stand-in for Unity's audio: AudioSource, AudioClip and AudioListener keep state; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip (missing art) lasts one second.
        protected AudioClip() { length = 1f; }
        public float length { get; internal set; }
    }

    public class AudioListener : Behaviour { }

    // Plays in real time: isPlaying holds from Play until the clip's length has passed, or until Stop.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        float _start = float.MaxValue;   // unscaled time the clip starts; MaxValue = stopped

        public bool isPlaying
        {
            get
            {
                if (_start == float.MaxValue || clip == null) return false;
                return loop || Time.unscaledTime < _start + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { _start = Time.unscaledTime + delay; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() { _start = float.MaxValue; }
        public void Pause() { Stop(); }
    }
}
