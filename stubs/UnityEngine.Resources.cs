// Stand-in for UnityEngine.Resources and TextAsset: files in the Resources folder beside the game assembly.
// A view (Path.txt) loads as a prefab, the same object every time; missing art loads as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static void Reset() { cache.Clear(); }

        internal static string ReadText(string path) {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        public static Object Load(string path) => Load<GameObject>(path);

        public static T Load<T>(string path) where T : Object {
            Type type = typeof(T) == typeof(Object) || typeof(Component).IsAssignableFrom(typeof(T)) ? typeof(GameObject) : typeof(T);
            if (!cache.TryGetValue((path, type), out Object asset)) {
                string text = ReadText(path);
                if (type == typeof(GameObject)) asset = text == null ? null : ViewLoader.Build(text, path)[0];
                else if (type == typeof(TextAsset)) asset = text == null ? null : new TextAsset { text = text };
                else asset = (Object)Activator.CreateInstance(type, true);
                if (asset != null && !(asset is GameObject)) asset.name = path;
                cache[(path, type)] = asset;
            }
            return asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : asset as T;
        }
    }
}
