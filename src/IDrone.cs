/*
 * Because it is an abstract MonoBehaviour, any drone component can be found by
 * GetComponentInParent<IDrone>, whatever its concrete class; the hit and game-area checks find it
 * this way.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's drone as the mission sees it: stats, damage, placement, aim and controls.
/// </summary>
public abstract class IDrone : MonoBehaviour
{
    /// <summary>
    /// Takes a stat dictionary, such as the one PlayerInfo.GetDroneInfo builds, and two PersMove
    /// touch areas.
    /// </summary>
    public abstract void InitDrone(Dictionary<DroneParam, float> info, PersMove bodyMove, PersMove rotateMove);
    public abstract void SetPosition(Vector3 position);
    public abstract void SetRotation(Vector3 eulerAngles);
    public abstract void OnMissionAreaLeaved();
    public abstract float MakeDamage(float value);
    public abstract Vector3 GetPosition();
    public abstract float GetParam(DroneParam p);
    public abstract void SetJoystick(IFightUI ui);
    public abstract WeaponController GetMachineGun();
    public abstract float GetVelocity();
    public abstract float GetDistance();
    public abstract Vector3 GetFirePosition();
    public abstract Vector3 GetForward();
    public abstract float GetShotSpeed();
    public abstract float GetSpecialShotSpeed();
}
