using System;
using UnityEngine;

/// <summary>
/// Adds one fuel every 300 s of unscaled time while the fuel is under 120, then calls OnValueChange.
/// The next tick is kept in a static field for the run of the game, so time spent in a fight is
/// caught up on the way back.
/// </summary>
public class FuelTimer : MonoBehaviour
{
    private const float Period = 300f;
    private const float Cap = 120f;

    public Action OnValueChange;

    private static float next;

    void Start()
    {
        // Unset, or set against a clock that has since restarted: the countdown starts anew.
        if (next == 0 || next > Time.unscaledTime + Period)
            next = Time.unscaledTime + Period;
    }

    void Update()
    {
        while (Time.unscaledTime >= next)
        {
            next += Period;
            if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) < Cap)
            {
                PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, 1);
                if (OnValueChange != null)
                    OnValueChange();
            }
        }
    }
}
