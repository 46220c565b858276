/// <summary>
/// The drone values that PlayerInfo.GetDroneInfo hands to IDrone.InitDrone.
/// </summary>
public enum DroneParam { Health, MaxHealth, ShotSpeed, SpecialShotSpeed }
