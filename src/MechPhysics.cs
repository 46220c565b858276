using UnityEngine;

/// <summary>
/// The mech's flight: the drone physics of the Drone/Mech view.
/// </summary>
public class MechPhysics : DronePhysics
{
}
