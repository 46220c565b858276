/*
 * Start runs the overridable Init, which finds the parent building or vehicle and sets the shot
 * and queue timers; GetActiveNearestTarget and the Shot coroutine are protected helpers for
 * derived classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy gun on a building or vehicle: it picks the nearest active target in attackRadius (the
/// drone or a friend) and fires enemy bullets at it. ShootingVechicle adds the turning and queues.
/// </summary>
public class MachineGunTower : MonoBehaviour
{
    public Transform gunPosition;
    public float attackRadius = 150f;
    public float reloadTime = 0.2f;
    public float fireDelay = 0.1f;
    public int queueCount = 5;
    public float queueDelay = 1.5f;
    public float damage = 2f;

    protected BuildingController building;
    protected VechicleController vechicle;
    protected float nextShot;
    protected float nextQueue;
    protected int _currentQueue;

    protected void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        // Either lookup is null when the gun has no parent of that kind.
        building = GetComponentInParent<BuildingController>();
        vechicle = GetComponentInParent<VechicleController>();
        nextShot = reloadTime;
        nextQueue = queueDelay;
    }

    protected KeyValuePair<GameObject, Vector3> GetActiveNearestTarget()
    {
        KeyValuePair<GameObject, Vector3> result = new KeyValuePair<GameObject, Vector3>(null, Vector3.zero);
        // Because the search starts at attackRadius, only targets strictly inside it count, and a
        // later candidate replaces the current one only when it is strictly closer. Example: with
        // radius 150, a drone at 120 and a friend at 90, the friend is chosen.
        float nearest = attackRadius;
        IDrone drone = WorldManager.instance.GetDrone();
        if (drone != null && drone.gameObject.activeInHierarchy)
        {
            float distance = Vector3.Distance(drone.GetPosition(), gunPosition.position);
            if (distance < nearest)
            {
                nearest = distance;
                result = new KeyValuePair<GameObject, Vector3>(drone.gameObject, drone.GetPosition());
            }
        }
        // Destroyed or inactive friends are skipped; with nothing in range the result stays (null,
        // Vector3.zero).
        foreach (GameObject friend in WorldManager.instance.friends)
        {
            if (friend == null || !friend.activeInHierarchy)
                continue;
            float distance = Vector3.Distance(friend.transform.position, gunPosition.position);
            if (distance < nearest)
            {
                nearest = distance;
                result = new KeyValuePair<GameObject, Vector3>(friend, friend.transform.position);
            }
        }
        return result;
    }

    protected IEnumerator Shot(Vector3 targetPosition, float delay)
    {
        // The target position is fixed when the coroutine starts, so the bullet goes to where the
        // target was, not to where it is after the delay.
        yield return new WaitForSeconds(delay);
        WorldManager.instance.ShotBullet(gunPosition.position, targetPosition - gunPosition.position, damage, 10, true, false, true);
    }
}
