using UnityEngine;

/// <summary>
/// The camera that follows the drone and gives the aim assist target.
/// </summary>
public abstract class IDroneCamera : MonoBehaviour
{
    public abstract void SetDrone(IDrone drone);
    public abstract void SetFollowing(bool follow);
    public abstract void SetPosition(Vector3 position);
    public abstract void SetRotation(Vector3 eulerAngles);
    public abstract MapActiveObject isTarget();
    public abstract void ToggleCam();
    public abstract DroneCameraController.CamType GetCurrentCam();
    public abstract Camera GetCamera();
    public abstract void SetMainCam();
}
