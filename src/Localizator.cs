/*
 * Loads the file once, on the first call, into a static dictionary that all later lookups share.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization/en (`key=value` lines); a missing key gives the key itself.
/// </summary>
public static class Localizator
{
    private static Dictionary<string, string> texts;

    public static string s(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization/en");
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    // Lines with no '=', or that start with it, are skipped; the key is trimmed
                    // but the value keeps its spaces, so 'play = Go' maps play to ' Go'.
                    if (eq > 0)
                        texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
                }
            }
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
