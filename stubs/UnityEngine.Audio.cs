// Stand-in for UnityEngine's audio: nothing is heard; a source plays its clip for the clip's length
// (blank clips are 0 s long) or until stopped when it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length;
    }

    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime < startedAt + clip.length);

        public void Play() {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { playing = false; }
    }
}
