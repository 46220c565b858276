/*
 * Turns the speedometer and tachometer needles by rotating them about z in proportion to the
 * value.
 */
using UnityEngine;

public class TrainCabine : MonoBehaviour {

    public GameObject SpeedmeterPointer;
    public GameObject TahometrPointer;

    /// <summary>
    /// Example: speed 80 gives -127.5 degrees and distance 1000 gives -148 degrees.
    /// </summary>
    private const float _SPEEDTOANG = -1.59375f;
    private const float _DISTTOANG = -0.148f;

    public void SetSpeed(float speed)
    {
        SpeedmeterPointer.transform.localEulerAngles = new Vector3(0f, 0f, speed * _SPEEDTOANG);
    }

    public void SetDistance(float distance)
    {
        TahometrPointer.transform.localEulerAngles = new Vector3(0f, 0f, distance * _DISTTOANG);
    }

}
