using System;
using UnityEngine;

/// <summary>
/// Adds one fuel every 300 s of unscaled time while the fuel is under 120, then calls OnValueChange.
/// </summary>
public class FuelTimer : MonoBehaviour {
    private const float Period = 300f;
    private const float Cap = 120f;

    public Action OnValueChange;

    private float next;

    void Start() {
        next = Time.unscaledTime + Period;
    }

    void Update() {
        if (Time.unscaledTime < next)
            return;
        next += Period;
        if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) < Cap) {
            PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, 1);
            if (OnValueChange != null)
                OnValueChange();
        }
    }
}
