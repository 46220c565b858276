using System;
using UnityEngine;

/// <summary>
/// Adds one fuel every 300 s of unscaled time while the fuel is under 120, then calls OnValueChange.
/// The next tick is kept in PlayerPrefs, so time spent in a fight is caught up on the way back.
/// </summary>
public class FuelTimer : MonoBehaviour {
    private const float Period = 300f;
    private const float Cap = 120f;
    private const string NextKey = "fuel_next";

    public Action OnValueChange;

    private float next;

    void Start() {
        next = PlayerPrefs.GetFloat(NextKey, Time.unscaledTime + Period);
        PlayerPrefs.SetFloat(NextKey, next);
    }

    void Update() {
        while (Time.unscaledTime >= next) {
            next += Period;
            PlayerPrefs.SetFloat(NextKey, next);
            if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) < Cap) {
                PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, 1);
                if (OnValueChange != null)
                    OnValueChange();
            }
        }
    }
}
