using UnityEngine;

/// <summary>
/// Marks a live enemy; WorldManager adds it to the enemy vehicles and buildings at start.
/// </summary>
public class EnemyController : MonoBehaviour
{
}
