using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The example's scene files, copied beside the tests, and the objects of the loaded scene.</summary>
internal static class Scenes {
    internal static string Read(string name) {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes", name + ".txt"));
    }

    /// <summary>The active object of that name.</summary>
    internal static GameObject Find(string name) {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().First(g => g.name == name);
    }
}
