/*
 * Pools five markers and two planes under this object; each landed marker starts a coroutine that
 * flies a plane in, blasts the landing point, then deactivates the plane and the marker to return
 * them to their pools.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Air support: shoots the pooled markers (Weapons/Marker) and, when one lands, flies a plane
/// (Weapons/Plane) over it and strikes the area.
/// </summary>
public class MarkerManager : MonoBehaviour
{
    public float planeHeight = 60f;
    public float planeSpeed = 100f;
    public float flyTime = 2f;
    public float radius = 30f;
    public float damage = 200f;

    private GOStack _markers;
    private GOStack _planes;

    void Awake()
    {
        _markers = new GOStack(Resources.Load("Weapons/Marker") as GameObject, 5, gameObject);
        _planes = new GOStack(Resources.Load("Weapons/Plane") as GameObject, 2, gameObject);
    }

    public void Shot(Vector3 from, Vector3 direction)
    {
        GameObject marker = _markers.Get();
        // When all five markers are out, the shot is dropped.
        if (marker != null)
            marker.GetComponent<MarkerController>().Launch(from, direction);
    }

    public void StartPlane(Vector3 to, GameObject marker)
    {
        StartCoroutine(Strike(to, marker));
    }

    private IEnumerator Strike(Vector3 to, GameObject marker)
    {
        GameObject plane = _planes.Get();
        if (plane == null)
        {
            // When both planes are busy, the marker is freed at once and no strike happens.
            marker.SetActive(false);
            yield break;
        }
        Vector3 over = to + Vector3.up * planeHeight;
        // The plane starts planeSpeed * flyTime to the left of the point above the target, so at
        // planeSpeed it arrives after flyTime: 100 * 2 = 200 units with the defaults.
        Vector3 start = over + Vector3.left * planeSpeed * flyTime;
        plane.transform.position = start;
        plane.transform.forward = Vector3.right;
        plane.SetActive(true);
        for (float t = 0; t < flyTime; t += Time.deltaTime)
        {
            plane.transform.position = Vector3.Lerp(start, over, t / flyTime);
            yield return null;
        }
        WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Big, to, Vector3.one * 3f);
        MapActiveObject.HitArea(to, radius, damage);
        marker.SetActive(false);
        plane.SetActive(false);
    }
}
