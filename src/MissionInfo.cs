using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a mission is made of, handed to IMissionController.createInstance. The lists are the
/// WorldManager's own, so their entries turn null as the objects are destroyed.
/// </summary>
public class MissionInfo
{
    public BaseManager.Mission mission;
    public List<GameObject> targets;
    public List<GameObject> friends;

    public static MissionInfo Create(BaseManager.Mission mission, List<GameObject> targets, List<GameObject> friends, List<string> objectives, MissionAreaCollider missionZoneCollider)
    {
        MissionInfo info = new MissionInfo();
        info.mission = mission;
        info.targets = targets;
        info.friends = friends;
        return info;
    }
}
