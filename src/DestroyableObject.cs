using UnityEngine;

/// <summary>
/// A vehicle or a building of the map: it takes damage and is destroyed for its price. While
/// isDisabled (set by the EMP) its guns stop.
/// </summary>
public abstract class DestroyableObject : MapActiveObject, IDestroyableEnemy
{
    public bool isEnemy;
    public bool isDisabled;
    public float health;
    public long price = 100;

    protected DestroyableObject(float health)
    {
        this.health = health;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public long GetPrice()
    {
        return price;
    }

    public bool IsEnemy()
    {
        return isEnemy;
    }

    public void Hit(float damage)
    {
        if (health <= 0)
            return;
        health -= damage;
        if (health > 0)
            return;
        WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Big, transform.position, Vector3.one);
        WorldManager.instance.ObjectDied(this);
        Destroy(gameObject);
    }
}
