/*
 * A tree that counts as an enemy worth 0 and is destroyed by one hit. Any collision with an object
 * outside layer 0 hits it with damage 1. A hit deactivates the tree and asks the TreeController
 * for an explosion at the impact point. Init must run first, or _treeController stays unset.
 */
using UnityEngine;

public class TreeObject : MapActiveObject, IDestroyableEnemy
{
    private bool _active;
    private TreeController _treeController;

    public void Init(TreeController treeController)
    {
        this._active = true;
        this._treeController = treeController;
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer != 0)
        {
            this.Hit(1, collision.contacts[0].point);
        }
    }

    public long GetPrice()
    {
        return 0;
    }

    public bool IsEnemy()
    {
        return true;
    }

    /// <summary>
    /// Reports 1 while standing and 0 once destroyed.
    /// </summary>
    public float GetHealthProc()
    {
        return this._active ? 1 : 0;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }
    
    public void Hit(float damage)
    {
        // Zero or negative damage is ignored; any positive damage destroys the tree outright.
        if (damage <= 0)
            return;
        this.gameObject.SetActive(false);
        this._active = false;
        this._treeController.ShowExplosion(position);
    }

    public void Hit(float damage, Vector3 point)
    {
        if (damage <= 0)
            return;
        this.gameObject.SetActive(false);
        this._active = false;
        this._treeController.ShowExplosion(point);
    }
}
