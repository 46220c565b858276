using UnityEngine;

/// <summary>
/// A point the drone must fly through in the flight tutorial; it switches itself off when reached.
/// </summary>
public class TutorialWaypoint : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
            gameObject.SetActive(false);
    }
}
