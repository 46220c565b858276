/*
 * Manages the destructible trees under this object. On Start, it hands each child TreeObject a
 * back-reference and builds a pool of 10 explosions, which trees use through ShowExplosion when
 * destroyed. ReplaceTrees is a context-menu tool that swaps in prefab copies by mesh name.
 */
using System.Collections.Generic;
using Dordevel;
using UnityEngine;

public class TreeController : MonoBehaviour
{
    public GameObject ExplosionParent;
    public GameObject ExplosionExample;
    public GameObject[] TreePrefabs;
    private TreeObject[] _trees;
    private GOStack _explosions;

    void Start()
    {
        this._trees = this.GetComponentsInChildren<TreeObject>();
        foreach (var tree in this._trees)
        {
            tree.Init(this);
        }

        this._explosions = new GOStack(this.ExplosionExample, 10, this.ExplosionParent);
    }

    public void ShowExplosion(Vector3 position)
    {
        var exp = this._explosions.Get();
        exp.transform.position = position;
        exp.gameObject.SetActive(true);
        // Picks one of two crack sounds with roughly equal odds.
        SoundManager.Play(Random.value > 0.5 ? "crack01" : "crack02", position);
    }

    [ContextMenu("Replace Trees")]
    public void ReplaceTrees()
    {
        // Prefab copies are keyed by mesh name; two prefabs sharing a mesh name make Add throw.
        var clonesByMeshName = new Dictionary<string, GameObject>();
        foreach (var prefab in TreePrefabs)
        {
            var clone = Instantiate(prefab);
            clonesByMeshName.Add(clone.GetComponent<MeshFilter>().sharedMesh.name, clone);
        }

        var newMeshes = new List<GameObject>();
        for (int k = 0; k < transform.childCount; k++)
        {
            var meshFilter = transform.GetChild(k).GetComponent<MeshFilter>();
            // Child mesh names are cut at the first space, so "Pine (Instance)" matches the key
            // "Pine".
            if (meshFilter == null || !clonesByMeshName.ContainsKey(meshFilter.sharedMesh.name.Split(' ')[0]))
            {
                continue;
            }

            var replacement = Instantiate(clonesByMeshName[meshFilter.sharedMesh.name.Split(' ')[0]]);
            replacement.transform.position = meshFilter.transform.position;
            replacement.transform.eulerAngles = meshFilter.transform.eulerAngles;
            replacement.transform.localScale = meshFilter.transform.localScale;
            replacement.transform.parent = null;
            newMeshes.Add(replacement);
        }

        // The temporary template copies are destroyed only after every replacement has been cloned
        // from them.
        foreach (var clone in clonesByMeshName.Values)
        {
            DestroyImmediate(clone);
        }

        // Parenting is deferred so that the childCount loop above visits only the original
        // children.
        foreach (var replacement in newMeshes)
        {
            replacement.transform.parent = transform;
        }
    }
}
