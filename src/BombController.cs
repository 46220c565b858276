using UnityEngine;

/// <summary>
/// A pooled bomb. It drops from the launcher, falls and explodes on contact, hurting everything
/// within radius.
/// </summary>
public class BombController : MonoBehaviour
{
    public float damage = 150f;
    public float radius = 15f;
    public float lifeTime = 10f;

    private Vector3 _velocity;
    private float _time;

    public void Launch(Transform from)
    {
        transform.position = from.position;
        transform.rotation = from.rotation;
        _velocity = Vector3.zero;
        _time = 0;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        _velocity += Vector3.down * 9.81f * Time.fixedDeltaTime;
        RaycastHit hit;
        if (BulletController.Fly(transform, _velocity.normalized, _velocity.magnitude * Time.fixedDeltaTime, out hit))
        {
            WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Big, hit.point, Vector3.one * 2f);
            MapActiveObject.HitArea(hit.point, radius, damage, hit.collider);
            gameObject.SetActive(false);
            return;
        }
        _time += Time.fixedDeltaTime;
        if (_time > lifeTime)
            gameObject.SetActive(false);
    }
}
