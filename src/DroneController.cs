using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's mech: its stats from the hangar, health, aim, the distance flown and the machine gun.
/// </summary>
public class DroneController : IDrone
{
    public Renderer[] MechRenderers;
    public Material RedMaterial;
    public Material GoldMaterial;
    public Material NormalMaterial;

    Dictionary<DroneParam, float> info;
    WeaponController gun;
    DronePhysics physics;
    Rigidbody body;
    float distance;
    Vector3 lastPosition;

    void Awake()
    {
        gun = GetComponent<WeaponController>();
        physics = GetComponent<DronePhysics>();
        body = GetComponent<Rigidbody>();
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        distance += Vector3.Distance(lastPosition, transform.position);
        lastPosition = transform.position;
    }

    public override void InitDrone(Dictionary<DroneParam, float> info, PersMove bodyMove, PersMove rotateMove)
    {
        this.info = new Dictionary<DroneParam, float>(info);
        this.info[DroneParam.Health] = info[DroneParam.MaxHealth];
        physics.bodyMove = bodyMove;
        physics.rotateMove = rotateMove;
    }

    public override void SetPosition(Vector3 position)
    {
        transform.position = position;
        lastPosition = position;
    }

    public override void SetRotation(Vector3 eulerAngles)
    {
        transform.eulerAngles = eulerAngles;
    }

    public override void OnMissionAreaLeaved()
    {
        physics.controlled = false;
    }

    /// <summary>
    /// Returns the health left as a fraction of the maximum: exactly 0 once the drone is dead.
    /// </summary>
    public override float MakeDamage(float value)
    {
        info[DroneParam.Health] = Mathf.Max(0f, info[DroneParam.Health] - value);
        return info[DroneParam.Health] / info[DroneParam.MaxHealth];
    }

    public override Vector3 GetPosition()
    {
        return transform.position;
    }

    public override float GetParam(DroneParam p)
    {
        return info[p];
    }

    public override void SetJoystick(IFightUI ui)
    {
        physics.joystick = ui.GetJoystick();
    }

    public override WeaponController GetMachineGun()
    {
        return gun;
    }

    public override float GetVelocity()
    {
        return body.velocity.magnitude;
    }

    public override float GetDistance()
    {
        return distance;
    }

    public override Vector3 GetFirePosition()
    {
        return gun.MainGunTransform.position;
    }

    public override Vector3 GetForward()
    {
        return transform.forward;
    }

    public override float GetShotSpeed()
    {
        return info[DroneParam.ShotSpeed];
    }

    public override float GetSpecialShotSpeed()
    {
        return info[DroneParam.SpecialShotSpeed];
    }
}
