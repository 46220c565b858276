using UnityEngine;

/// <summary>
/// The air-support marker. Shot from the main gun, it flies straight, sticks where it lands and
/// calls in the plane; it stays active until the strike is over.
/// </summary>
public class MarkerController : MonoBehaviour
{
    public float speed = 100f;
    public float lifeTime = 10f;

    private Vector3 _direction;
    private bool _landed;
    private float _time;

    public void Launch(Vector3 from, Vector3 direction)
    {
        transform.position = from;
        _direction = direction.normalized;
        _landed = false;
        _time = 0;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (_landed)
            return;
        RaycastHit hit;
        if (BulletController.Fly(transform, _direction, speed * Time.fixedDeltaTime, out hit))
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
