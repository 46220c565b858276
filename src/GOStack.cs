using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of a prefab under a parent. The copies wait inactive; Get hands out an
/// inactive one, or null when all are busy, and SetActive(false) returns it.
/// </summary>
public class GOStack
{
    private List<GameObject> _items = new List<GameObject>();

    public GOStack(GameObject prefab, int count, GameObject parent)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject item = Object.Instantiate(prefab, parent.transform);
            item.SetActive(false);
            _items.Add(item);
        }
    }

    public GameObject Get()
    {
        foreach (GameObject item in _items)
            if (!item.activeSelf)
                return item;
        return null;
    }
}
