using System;
using UnityEngine;

/// <summary>
/// The trigger volume of the game area. Calls back once when the drone leaves it.
/// </summary>
public class GameAreaColliderController : MonoBehaviour
{
    private Action _onLeaved;

    public void SetOnMissionAreaLeaved(Action onLeaved)
    {
        _onLeaved = onLeaved;
    }

    void OnTriggerExit(Collider other)
    {
        if (_onLeaved == null || other.GetComponentInParent<IDrone>() == null || WorldManager.instance.GetDrone() == null)
            return;
        Action onLeaved = _onLeaved;
        _onLeaved = null;
        onLeaved();
    }
}
