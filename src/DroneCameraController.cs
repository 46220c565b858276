using UnityEngine;

/// <summary>
/// One camera moved between two mounts on the drone: behind it looking ahead (Front) or under it
/// looking down for bombing (Bottom). It also finds the enemy the drone is aiming at.
/// </summary>
public class DroneCameraController : IDroneCamera
{
    public enum CamType { Front, Bottom }

    public Camera cam;
    public Vector3 frontOffset = new Vector3(0f, 3f, -10f);
    public Vector3 bottomOffset = new Vector3(0f, -2f, 0f);
    public float targetDistance = 1000f;

    IDrone drone;
    bool following;
    CamType current = CamType.Front;
    MapActiveObject target;
    int targetFrame = -1;

    public override void SetDrone(IDrone drone)
    {
        this.drone = drone;
    }

    public override void SetFollowing(bool follow)
    {
        following = follow;
    }

    public override void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public override void SetRotation(Vector3 eulerAngles)
    {
        transform.eulerAngles = eulerAngles;
    }

    /// <summary>
    /// The enemy straight along the drone's aim, or null; worked out once a frame.
    /// </summary>
    public override MapActiveObject isTarget()
    {
        if (targetFrame != Time.frameCount)
        {
            targetFrame = Time.frameCount;
            target = null;
            RaycastHit hit;
            if (drone != null && Physics.Raycast(drone.GetFirePosition(), drone.GetForward(), out hit, targetDistance, WorldManager.TargetLayerMask))
            {
                MapActiveObject hitObject = hit.collider.GetComponentInParent<MapActiveObject>();
                if (hitObject != null && WorldManager.instance.IsEnemy(hitObject.gameObject))
                    target = hitObject;
            }
        }
        return target;
    }

    public override void ToggleCam()
    {
        current = current == CamType.Front ? CamType.Bottom : CamType.Front;
    }

    public override CamType GetCurrentCam()
    {
        return current;
    }

    public override Camera GetCamera()
    {
        return cam;
    }

    public override void SetMainCam()
    {
        current = CamType.Front;
    }

    void Update()
    {
        if (!following || drone == null)
            return;
        Transform d = drone.transform;
        if (current == CamType.Front)
        {
            transform.position = d.position + d.rotation * frontOffset;
            transform.rotation = d.rotation;
        }
        else
        {
            transform.position = d.position + bottomOffset;
            transform.rotation = Quaternion.Euler(90f, d.eulerAngles.y, 0f);
        }
    }
}
