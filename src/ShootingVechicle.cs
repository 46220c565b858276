/*
 * A machine-gun tower whose gun turns toward its nearest target and fires in bursts. Each physics
 * step, while the game runs and the parent building or vehicle is not disabled, it counts down the
 * timers, aims, and fires a shot once the burst delay and reload have both run out and a raycast
 * from the gun reaches the target itself.
 */
using UnityEngine;

public class ShootingVechicle : MachineGunTower 
{
    [Tooltip("Вращающееся орудие")]
    public Transform gunRotatePoint;
    [Tooltip("Ось вращающееся орудия X")]
    public bool gunRotateX;
    [Tooltip("Ось вращающееся орудия Y")]
    public bool gunRotateY;
    private Vector3 _aimDirection;
    private Vector3 _startRotateAngle;
    private bool _onTarget;
    private const float _ROTATESPEEDHORIZONTAL = 30.000002f;
    private const float _ROTATESPEEDVERTICAL = 90f / 7f;
    
    protected override void Init()
    {
        base.Init();

        // Start angles are kept so that locked axes can be reset to them every frame.
        _aimDirection = gunRotatePoint.forward;
        _startRotateAngle = gunRotatePoint.localEulerAngles;
        _onTarget = false;
    }

    private void FixedUpdate()
    {
        // While the game is paused with timeScale 0, nothing aims or counts down.
        if (Time.timeScale == 0f)
        {
            return;
        }

        if (building != null)
        {
            if(building.isDisabled)
            {
                return;
            }
        }

        if (vechicle != null)
        {
            if (vechicle.isDisabled)
            {
                return;
            }
        }

        // The reload timer counts down every step, including while a new burst is waiting.
        nextShot -= Time.fixedDeltaTime;
        var nearest = GetActiveNearestTarget();
        var target = nearest.Key;
        var newTargetPosition = nearest.Value;
        RotateToTarget(target, newTargetPosition);
   
        // An empty burst is refilled and starts its queueDelay wait; shots in the burst are then
        // spaced by reloadTime.
        if (_currentQueue <= 0)
        {
            _currentQueue = queueCount;
            nextQueue = queueDelay;
        }
        else
        {
            nextQueue -= Time.fixedDeltaTime;
            RaycastHit hit;
            // The raycast must hit the target object itself, so a target behind cover is not fired
            // at.
            if(nextQueue <= 0f && nextShot <= 0f && target != null && Physics.Raycast(gunPosition.position, newTargetPosition - gunPosition.position, out hit, attackRadius, WorldManager.TargetLayerMask) && hit.collider.gameObject == target)
            {
                StartCoroutine(Shot(newTargetPosition, fireDelay));
                nextShot = reloadTime;
                _currentQueue--;
            }
        }
    }

    /// <summary>
    /// Turns the gun toward the target at PI/2 radians (90 degrees) per second. With no target it
    /// turns back toward the vehicle's forward direction.
    /// </summary>
    private void RotateToTarget(GameObject target, Vector3 targetPosition)
    {     
        _onTarget = false; 

        Vector3 direction;

        if (target == null)
        {
            direction = transform.forward;
        }
        else
        {
            direction = (targetPosition - gunRotatePoint.transform.position).normalized;

            // gunRotateX governs the local y part of the error (turning sideways) and gunRotateY
            // the local x part (tilting up or down). _onTarget is set when the remaining error on
            // the free axes is under 0.1.
            Vector3 rotateInLocal = gunRotatePoint.transform.InverseTransformDirection(direction - gunRotatePoint.transform.forward);
            if(!gunRotateX)
            {
                rotateInLocal.y = 0;
            }

            if(!gunRotateY)
            {
                rotateInLocal.x = 0;
            }

            rotateInLocal.z = 0;
            _onTarget = rotateInLocal.magnitude < 0.1f;
        }

        _aimDirection = Vector3.RotateTowards(_aimDirection, direction, Mathf.PI / 2f * Time.fixedDeltaTime, 1f);
        gunRotatePoint.transform.forward = _aimDirection;

        // Locked axes and roll are copied back from the start angles after rotating.
        Vector3 localAngle = gunRotatePoint.transform.localEulerAngles;

        if(!gunRotateX)
        {
            localAngle.y = _startRotateAngle.y;
        }

        if(!gunRotateY)
        {
            localAngle.x = _startRotateAngle.x;
        }

        localAngle.z = _startRotateAngle.z;
        gunRotatePoint.transform.localEulerAngles = localAngle;
    }
}
