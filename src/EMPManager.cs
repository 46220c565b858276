using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The electromagnetic pulse: the enemy vehicles and buildings within radius are disabled for
/// duration seconds, so their guns stop.
/// </summary>
public class EMPManager : MonoBehaviour
{
    public float radius = 250f;
    public float duration = 10f;

    public void Shot(Vector3 from)
    {
        StartCoroutine(Pulse(from));
    }

    private IEnumerator Pulse(Vector3 from)
    {
        List<VechicleController> vechicles = new List<VechicleController>();
        foreach (VechicleController v in WorldManager.instance.GetVechicles())
            if (v != null && v.isEnemy && Vector3.Distance(v.position, from) < radius)
                vechicles.Add(v);
        List<BuildingController> buildings = new List<BuildingController>();
        foreach (BuildingController b in WorldManager.instance.GetBuildings())
            if (b != null && b.isEnemy && Vector3.Distance(b.position, from) < radius)
                buildings.Add(b);

        vechicles.ForEach(v => v.isDisabled = true);
        buildings.ForEach(b => b.isDisabled = true);
        yield return new WaitForSeconds(duration);
        vechicles.ForEach(v => { if (v != null) v.isDisabled = false; });
        buildings.ForEach(b => { if (b != null) b.isDisabled = false; });
    }
}
