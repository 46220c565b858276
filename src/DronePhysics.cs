using UnityEngine;
using CnControls;

/// <summary>
/// Flies the drone forward at a fixed speed while it is moving. The Horizontal and Vertical axes and
/// the rotate drag turn it, the body drag shifts it sideways and up; while the joystick has an
/// autopilot target the drone turns toward that point instead.
/// </summary>
public class DronePhysics : MonoBehaviour
{
    public float speed = 40f;
    public float turnSpeed = 60f;
    public float maxPitch = 60f;
    public float dragRange = 100f;
    public float strafeSpeed = 10f;
    public float response = 5f;

    public PersMove bodyMove;
    public PersMove rotateMove;
    public SimpleJoystick joystick;
    public bool controlled = true;

    bool moving = true;
    Rigidbody body;

    public void SetMoving(bool moving)
    {
        this.moving = moving;
    }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        Vector3 shift = Vector3.zero;
        if (joystick != null && joystick.hasTarget)
        {
            Vector3 to = joystick.target - transform.position;
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, to, turnSpeed * Mathf.Deg2Rad * dt, 0f));
        }
        else if (controlled)
        {
            float h = CnInputManager.GetAxis("Horizontal");
            float v = CnInputManager.GetAxis("Vertical");
            if (rotateMove != null && rotateMove.isUse)
            {
                h += rotateMove.value.x / dragRange;
                v += rotateMove.value.y / dragRange;
            }
            Vector3 angles = transform.eulerAngles;
            float pitch = angles.x > 180f ? angles.x - 360f : angles.x;
            pitch = Mathf.Clamp(pitch + Mathf.Clamp(v, -1f, 1f) * turnSpeed * dt, -maxPitch, maxPitch);
            transform.eulerAngles = new Vector3(pitch, angles.y + Mathf.Clamp(h, -1f, 1f) * turnSpeed * dt, 0f);
            if (bodyMove != null && bodyMove.isUse)
                shift = (transform.right * bodyMove.value.x + Vector3.up * bodyMove.value.y) / dragRange * strafeSpeed;
        }
        // The velocity eases toward the wanted one, so a weapon's recoil push fades out.
        Vector3 wanted = (moving ? transform.forward * speed : Vector3.zero) + shift;
        body.velocity = Vector3.Lerp(body.velocity, wanted, response * dt);
    }
}
