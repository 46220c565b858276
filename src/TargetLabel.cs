using UnityEngine;

/// <summary>
/// The world-space marker on a friendly target; it keeps facing the drone camera.
/// </summary>
public class TargetLabel : MonoBehaviour
{
    Transform cam;

    public void Init()
    {
        cam = WorldManager.instance.droneCamera.GetCamera().transform;
    }

    void Update()
    {
        if (cam != null)
            transform.rotation = cam.rotation;
    }
}
