// Stand-in for UnityEngine's audio: nothing is heard; clips are blank (0 s long), so a source plays only
// a looping clip, until stopped.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => playing && clip != null && loop;

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }
}
