/*
 * Sets up a rocket with a start point, optional target and damage, then steers, moves and times it
 * each physics step until it hits something or runs out of life. Either way it ends by
 * deactivating itself.
 */
using UnityEngine;

/// <summary>
/// A pooled rocket. It flies straight, or turns toward its target while the target exists, and
/// explodes on impact, hurting what it hit and everything within radius.
/// </summary>
public class RocketController : MonoBehaviour
{
    public float speed = 100f;
    public float turnSpeed = 3f;
    public float radius = 8f;
    public float lifeTime = 6f;

    private Vector3 _direction;
    private Transform _target;
    private float _damage;
    private float _time;

    public void Launch(Vector3 from, Vector3 target, float damage)
    {
        Launch(from, null, target - from, damage);
    }

    public void Launch(Vector3 from, Transform target, Vector3 direction, float damage)
    {
        transform.position = from;
        _direction = direction.normalized;
        _target = target;
        _damage = damage;
        // Resetting the clock lets a reused rocket get its full lifeTime again.
        _time = 0;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (_target != null)
            _direction = Vector3.RotateTowards(_direction, (_target.position - transform.position).normalized, turnSpeed * Time.fixedDeltaTime, 0f);
        RaycastHit hit;
        if (BulletController.Fly(transform, _direction, speed * Time.fixedDeltaTime, out hit))
        {
            WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Big, hit.point, Vector3.one);
            // hit.collider is passed along with the area damage.
            MapActiveObject.HitArea(hit.point, radius, _damage, hit.collider);
            gameObject.SetActive(false);
            return;
        }
        _time += Time.fixedDeltaTime;
        if (_time > lifeTime)
            gameObject.SetActive(false);
    }
}
