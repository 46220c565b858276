using System.Globalization;
using UnityEngine;

/// <summary>
/// Small shared helpers for views and texts.
/// </summary>
public static class SFun
{
    public static GameObject getChildGameObject(GameObject parent, string name)
    {
        Transform t = parent.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject child = t.GetChild(i).gameObject;
            if (child.name == name)
                return child;
            GameObject found = getChildGameObject(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Detaches each child before destroying it, so a rebuilt child of the same name is the one found.
    /// </summary>
    public static void DestroyChildren(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    public static string FirstLetterToUpper(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static string SetPrice(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        T found = c.GetComponent<T>();
        return found != null ? found : c.gameObject.AddComponent<T>();
    }
}
