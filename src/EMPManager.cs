using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        List<DestroyableObject> disabled = new List<DestroyableObject>();
        foreach (DestroyableObject o in WorldManager.instance.GetVechicles().Concat<DestroyableObject>(WorldManager.instance.GetBuildings()))
            if (o != null && o.isEnemy && Vector3.Distance(o.position, from) < radius)
                disabled.Add(o);

        disabled.ForEach(o => o.isDisabled = true);
        yield return new WaitForSeconds(duration);
        disabled.ForEach(o => { if (o != null) o.isDisabled = false; });
    }
}
