using UnityEngine;

/// <summary>
/// A building (house, tower base) that takes damage and is destroyed for its price. While isDisabled
/// (set by the EMP) its guns stop.
/// </summary>
public class BuildingController : MapActiveObject, IDestroyableEnemy
{
    public bool isEnemy;
    public bool isDisabled;
    public float health = 60;
    public long price = 100;

    private float _maxHealth;

    void Awake()
    {
        _maxHealth = health;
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

    public float GetHealthProc()
    {
        return health / _maxHealth;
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
