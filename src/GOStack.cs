using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of a prefab under a parent. The copies wait inactive; Get hands out an
/// inactive one (the oldest in turn when all are busy), and SetActive(false) returns it.
/// </summary>
public class GOStack
{
    private List<GameObject> _items = new List<GameObject>();
    private int _index;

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
        for (int i = 0; i < _items.Count; i++)
        {
            _index = (_index + 1) % _items.Count;
            if (!_items[_index].activeSelf)
                return _items[_index];
        }
        _index = (_index + 1) % _items.Count;
        return _items[_index];
    }
}
