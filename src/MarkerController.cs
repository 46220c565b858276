using UnityEngine;

/// <summary>
/// The air-support marker. It is shot from the main gun, falls where it lands and calls in the
/// plane; it stays active until the strike is over.
/// </summary>
public class MarkerController : MonoBehaviour
{
    public float speed = 100f;
    public float lifeTime = 10f;

    private Vector3 _velocity;
    private bool _landed;
    private float _time;

    public void Launch(Vector3 from, Vector3 direction)
    {
        transform.position = from;
        _velocity = direction.normalized * speed;
        _landed = false;
        _time = 0;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (_landed)
            return;
        _velocity += Vector3.down * 9.81f * Time.fixedDeltaTime;
        RaycastHit hit;
        if (BulletController.Fly(transform, _velocity.normalized, _velocity.magnitude * Time.fixedDeltaTime, out hit))
        {
            _landed = true;
            WorldManager.instance.StartPlane(hit.point, gameObject);
            return;
        }
        _time += Time.fixedDeltaTime;
        if (_time > lifeTime)
            gameObject.SetActive(false);
    }
}
