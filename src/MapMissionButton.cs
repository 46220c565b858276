/*
 * Map button for one mission. It takes its locked, available or completed look from MissionList
 * and forwards clicks to its StageMissionController. ReadyToShowComplete lifts the done flag, and
 * ShowComplete then drops it back into place. SetMissionNum must run first, since it supplies the
 * controller and records the flag's resting position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class MapMissionButton : MonoBehaviour
{
    public Image Field;
    public Image Icon;
    public Image Done;
    public Image Lock;
    public Transform TankPosition;

    int _missionNum;
    StageMissionController _stageMissionController;
    Vector2 _doneStartPos;

    /// <summary>
    /// num is counted from 1; MissionList and ClickMission are given num minus 1.
    /// </summary>
    public void SetMissionNum(StageMissionController stageMissionController, int num)
    {
        _stageMissionController = stageMissionController;
        _missionNum = num;
        _doneStartPos = Done.rectTransform.anchoredPosition;
    }

    public void Refresh()
    {
        MissionList.MissionState state = MissionList.GetState(_missionNum - 1);
        Icon.sprite = MissionList.GetIcon(_missionNum - 1);
        Field.sprite = (state == MissionList.MissionState.Locked) ? _stageMissionController.MissionLock : _stageMissionController.MissionAvable;

        Done.gameObject.SetActive(state == MissionList.MissionState.Completed);
        Lock.gameObject.SetActive(state == MissionList.MissionState.Locked);
    }

    public void ShowComplete()
    {
        StartCoroutine(DropDone());
    }

    public void ReadyToShowComplete()
    {
        Done.rectTransform.anchoredPosition = _doneStartPos + new Vector2(0, 400);
    }

    IEnumerator DropDone()
    {
        SoundManager.Play("flag_falling");
        WaitForFixedUpdate delay = new WaitForFixedUpdate();
        // The flag moves 600 units per second of fixed time, which is 12 units per step at a 0.02
        // s step, so a drop from 400 units up takes about 33 steps. The loop ends within 14 units
        // of rest, and the final assignment snaps the flag into place.
        while ((Done.rectTransform.anchoredPosition - _doneStartPos).magnitude > 14)
        {
            Done.rectTransform.anchoredPosition += (_doneStartPos - Done.rectTransform.anchoredPosition).normalized * 600 * Time.fixedDeltaTime;
            yield return delay;
        }

        SoundManager.Play("flag_on_map");
        Done.rectTransform.anchoredPosition = _doneStartPos;
        yield break;
    }
    
    public void ButtonClick()
    {
        _stageMissionController.ClickMission(_missionNum - 1);
    }
}
