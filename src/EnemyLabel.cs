using UnityEngine;

/// <summary>
/// A screen label that sits over its target and goes away once the target is destroyed.
/// </summary>
public class EnemyLabel : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        GetComponent<RectTransform>().anchoredPosition = WorldManager.instance.fightUI.GetScreenPosition(target.position);
    }
}
