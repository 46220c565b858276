using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The radar: one blip a labelled target, placed around the centre by its offset from the drone and
/// turned with the drone's heading. A blip goes when its target is destroyed.
/// </summary>
public class RadarController : MonoBehaviour
{
    public Image blipTpl;
    public float range = 500f;
    public float radius = 100f;
    public Color enemyColor = new Color(1f, 0f, 0f);
    public Color friendColor = new Color(0f, 1f, 0f);
    public Color cardColor = new Color(1f, 1f, 0f);

    List<Transform> targets = new List<Transform>();
    List<Image> blips = new List<Image>();

    public void AddTarget(Transform target, bool isEnemy, bool isCard, bool autotarget)
    {
        if (targets.Contains(target))
            return;
        Image blip = Instantiate(blipTpl, transform);
        blip.color = isCard ? cardColor : isEnemy ? enemyColor : friendColor;
        blip.gameObject.SetActive(true);
        targets.Add(target);
        blips.Add(blip);
    }

    void Update()
    {
        IDrone drone = WorldManager.instance.GetDrone();
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (targets[i] == null)
            {
                Destroy(blips[i].gameObject);
                targets.RemoveAt(i);
                blips.RemoveAt(i);
            }
            else if (drone != null)
            {
                Vector3 offset = Quaternion.Euler(0f, -drone.transform.eulerAngles.y, 0f) * (targets[i].position - drone.GetPosition());
                Vector2 place = new Vector2(offset.x, offset.z) * radius / range;
                blips[i].rectTransform.anchoredPosition = place.magnitude > radius ? place.normalized * radius : place;
            }
        }
    }
}
