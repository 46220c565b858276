/*
 * On first use a single object that survives scene loads is made, and it gathers a growing pool of
 * AudioSources. Two parallel lists hold, for each index, the source and the name of the last clip
 * played on it. Play reuses the first idle source or adds a new one, loads the clip each time and
 * sets its volume from the level for that name. Stop and IsPlaying match sources by exact name,
 * and changing a level rewrites the volume of every source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Plays named clips from Resources "Sounds/&lt;name&gt;" on one object that outlives scene loads.
    /// Names containing "music" follow the music level, the others the sound level; both levels are
    /// kept in PlayerPrefs (default 1).
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private const string MusicKey = "music_level";
        private const string SoundKey = "sound_level";

        /// <summary>
        /// Unity's == null is also true for a destroyed component, so Get would then build a new
        /// object.
        /// </summary>
        private static SoundManager instance;

        private readonly List<AudioSource> sources = new List<AudioSource>();
        /// <summary>
        /// names[i] goes with sources[i]; both lists only ever grow, and always together, so their
        /// indices stay aligned.
        /// </summary>
        private readonly List<string> names = new List<string>();

        private static SoundManager Get()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SoundManager>();
            }
            return instance;
        }

        /// <summary>
        /// With single set, the clip is not started again while one of that name still plays.
        /// </summary>
        public static void Play(string name, bool loop = false, bool single = false)
        {
            if (single && IsPlaying(name))
                return;
            SoundManager manager = Get();
            // A looping source reports isPlaying until it is stopped, so it is never picked for
            // reuse before that.
            int i = manager.sources.FindIndex(s => !s.isPlaying);
            if (i < 0)
            {
                manager.sources.Add(manager.gameObject.AddComponent<AudioSource>());
                // This entry is overwritten two lines later; it is added only so the lists keep
                // the same length.
                manager.names.Add(name);
                i = manager.sources.Count - 1;
            }
            AudioSource source = manager.sources[i];
            manager.names[i] = name;
            // The clip is loaded by path on every call, and a missing resource leaves the clip
            // null.
            source.clip = Resources.Load<AudioClip>("Sounds/" + name);
            source.loop = loop;
            source.volume = Level(name);
            source.Play();
        }

        /// <summary>
        /// World sounds play like the others: nothing here is heard from a place.
        /// </summary>
        public static void Play(string name, Vector3 position)
        {
            Play(name);
        }

        public static void Stop(string name)
        {
            SoundManager manager = Get();
            for (int i = 0; i < manager.sources.Count; i++)
                if (manager.names[i] == name)
                    manager.sources[i].Stop();
        }

        public static void StopAll()
        {
            foreach (AudioSource source in Get().sources)
                source.Stop();
        }

        public static bool IsPlaying(string name)
        {
            SoundManager manager = Get();
            for (int i = 0; i < manager.sources.Count; i++)
                if (manager.names[i] == name && manager.sources[i].isPlaying)
                    return true;
            return false;
        }

        public static float GetMusicLevel()
        {
            // Both levels read 1 until something is stored, and no clamping is done on get or set.
            return PlayerPrefs.GetFloat(MusicKey, 1f);
        }

        public static float GetSoundLevel()
        {
            return PlayerPrefs.GetFloat(SoundKey, 1f);
        }

        public static void SetMusicLevel(float level)
        {
            PlayerPrefs.SetFloat(MusicKey, level);
            Refresh();
        }

        public static void SetSoundLevel(float level)
        {
            PlayerPrefs.SetFloat(SoundKey, level);
            Refresh();
        }

        private static float Level(string name)
        {
            // The match is case-sensitive: "menu_music" follows the music level, while "Music"
            // follows the sound level.
            return name.Contains("music") ? GetMusicLevel() : GetSoundLevel();
        }

        private static void Refresh()
        {
            SoundManager manager = Get();
            // Idle sources are updated as well, and Play reads the level again anyway, so a new
            // level applies to every later sound.
            for (int i = 0; i < manager.sources.Count; i++)
                manager.sources[i].volume = Level(manager.names[i]);
        }
    }
}
