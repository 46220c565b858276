using UnityEngine;

/// <summary>
/// A pooled bullet. Its layer says whose it is: 9 the player's, 10 an enemy's. It flies straight
/// or homes on a target, hits what its raycast meets and goes back to the pool.
/// </summary>
public class BulletController : MonoBehaviour
{
    public float lifeTime = 3f;

    private Vector3 _direction;
    private Transform _target;
    private float _damage;
    private float _speed;
    private bool _isExplosive;
    private float _time;

    public void Launch(Vector3 from, Vector3 to, float damage, bool small, bool isExplosive, float speed)
    {
        Launch(from, to - from, null, damage, isExplosive, speed);
    }

    /// <summary>
    /// Homes on target while it exists. Shotgun pellets keep their spread and fly straight.
    /// </summary>
    public void Launch(Vector3 from, Transform target, float damage, bool small, bool isExplosive, bool shotGun, float speed)
    {
        Vector3 direction = target.position - from;
        if (shotGun)
            direction = direction.normalized + new Vector3(Random.Range(-0.03f, 0.03f), Random.Range(-0.03f, 0.03f), Random.Range(-0.03f, 0.03f));
        Launch(from, direction, shotGun ? null : target, damage, isExplosive, speed);
    }

    private void Launch(Vector3 from, Vector3 direction, Transform target, float damage, bool isExplosive, float speed)
    {
        transform.position = from;
        _direction = direction.normalized;
        _target = target;
        _damage = damage;
        _isExplosive = isExplosive;
        _speed = speed;
        _time = 0;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (_target != null)
            _direction = (_target.position - transform.position).normalized;
        RaycastHit hit;
        if (Fly(transform, _direction, _speed * Time.fixedDeltaTime, out hit))
        {
            if (_isExplosive)
                WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Big, hit.point, Vector3.one * 0.5f);
            MapActiveObject.HitCollider(hit.collider, _damage, gameObject.layer);
            gameObject.SetActive(false);
            return;
        }
        _time += Time.fixedDeltaTime;
        if (_time > lifeTime)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves a shot by distance along direction and reports what it met on the way, if anything.
    /// The ray starts one step back, so a target that moved onto the shot is met too. A shot
    /// passes its own side: the player's shots the drone, enemy shots the enemies.
    /// </summary>
    public static bool Fly(Transform shot, Vector3 direction, float distance, out RaycastHit hit)
    {
        int mask = WorldManager.HitLayerMask & ~(1 << 9 | 1 << 10 | 1 << (shot.gameObject.layer == 10 ? 11 : 8));
        if (Physics.Raycast(shot.position - direction * distance, direction, out hit, distance * 2, mask))
        {
            shot.position = hit.point;
            return true;
        }
        shot.position += direction * distance;
        return false;
    }
}
