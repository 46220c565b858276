using UnityEngine;

/// <summary>
/// An object on the map that can be aimed at and locked. The static helpers deal a shot's damage.
/// </summary>
public class MapActiveObject : MonoBehaviour
{
    public Vector3 position
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Damage from a shot of the given layer hitting the collider: an enemy shot (layer 10) hurts
    /// the drone and spares the enemies; a player shot hurts any destroyable object.
    /// </summary>
    public static void HitCollider(Collider collider, float damage, int layer)
    {
        if (collider.GetComponentInParent<IDrone>() != null)
        {
            if (layer == 10)
                WorldManager.instance.DroneHit(damage);
            return;
        }
        IDestroyableEnemy enemy = collider.GetComponentInParent<MapActiveObject>() as IDestroyableEnemy;
        if (enemy != null && !(layer == 10 && enemy.IsEnemy()))
            enemy.Hit(damage);
    }

    /// <summary>
    /// A player blast: the object of the directly hit collider and every destroyable object within
    /// radius take the damage once.
    /// </summary>
    public static void HitArea(Vector3 center, float radius, float damage, Collider direct = null)
    {
        IDestroyableEnemy first = direct == null ? null : direct.GetComponentInParent<MapActiveObject>() as IDestroyableEnemy;
        if (first != null)
            first.Hit(damage);
        foreach (MapActiveObject o in FindObjectsOfType<MapActiveObject>())
        {
            IDestroyableEnemy enemy = o as IDestroyableEnemy;
            if (enemy != null && enemy != first && Vector3.Distance(o.position, center) < radius)
                enemy.Hit(damage);
        }
    }
}
