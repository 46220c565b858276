using UnityEngine;

/// <summary>
/// An object that can be destroyed for a reward. On death it calls WorldManager.ObjectDied once
/// and then destroys its GameObject.
/// </summary>
public interface IDestroyableEnemy
{
    GameObject GetGameObject();
    long GetPrice();
    bool IsEnemy();
    void Hit(float damage);
}
