using UnityEngine;

/// <summary>
/// Marks the mission zone of a level.
/// </summary>
public class MissionAreaCollider : MonoBehaviour
{
}
