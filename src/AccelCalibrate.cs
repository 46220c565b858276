/*
 * A pausing calibration panel: Show freezes game time and displays it, and Calibrate recalibrates
 * the fight UI's accelerometer before Hide restores normal time.
 */
using UnityEngine;

public class AccelCalibrate : MonoBehaviour
{
    void Start()
    {
        
    }

    public void Show()
    {
        Time.timeScale = 0;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    public void Calibrate()
    {
        WorldManager.instance.fightUI.GetAccel().Calibrate();
        Hide();
    }
}
