/*
 * Keeps ten inactive copies of each effect under this object; Explode takes a free copy, places,
 * scales and shows it, and a coroutine hides it after effectTime, which returns it to its pool.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the pooled explosion effects (Effects/ExplosionBig, Effects/ExplosionCloud). Effect only;
/// the damage stays with the caller.
/// </summary>
public class ExplosionManager : MonoBehaviour
{
    public enum Explosion { Big, Cloud }

    public float effectTime = 2f;

    private GOStack[] _effects;

    void Awake()
    {
        // The array order must match the Explosion values that index it: Big 0, Cloud 1.
        _effects = new GOStack[] {
            new GOStack(Resources.Load("Effects/ExplosionBig") as GameObject, 10, gameObject),
            new GOStack(Resources.Load("Effects/ExplosionCloud") as GameObject, 10, gameObject)
        };
    }

    public void Explode(Explosion explosion, Vector3 pos, Vector3 scale)
    {
        GameObject effect = _effects[(int)explosion].Get();
        // When all ten copies of that kind are showing, no effect is shown.
        if (effect == null)
            return;
        effect.transform.position = pos;
        effect.transform.localScale = scale;
        effect.SetActive(true);
        StartCoroutine(Hide(effect));
    }

    private IEnumerator Hide(GameObject effect)
    {
        yield return new WaitForSeconds(effectTime);
        effect.SetActive(false);
    }
}
