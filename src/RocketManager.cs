/*
 * Fires rockets from a pool of 50 instances, loaded from Resources and parented to this object.
 * Each shot takes a rocket from the pool, sets its layer, and launches it either toward a fixed
 * point or toward a Transform. A shot is skipped when the pool returns null.
 */
using UnityEngine;

public class RocketManager : MonoBehaviour
{
    GOStack rockets;


    // Use this for initialization
    void Start()
    {
        rockets = new GOStack(Resources.Load("Weapons/Rocket") as GameObject, 50, this.gameObject);
    }

    public void Shot(Vector3 from, Vector3 direction, float damage, int layer)
    {
        var rocket = rockets.Get();
        if (rocket != null)
        {
            // The target is a world point one direction vector away from the origin.
            var target = from + direction;
            rocket.gameObject.layer = layer;
            rocket.GetComponent<RocketController>().Launch(from, target, damage);
        }
    }

    public void Shot(Vector3 from, Transform target, Vector3 direction, float damage, int layer)
    {
        var rocket = rockets.Get();
        if (rocket != null)
        {
            rocket.gameObject.layer = layer;
            rocket.GetComponent<RocketController>().Launch(from, target, direction, damage);
        }
    }
}
