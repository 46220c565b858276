using UnityEngine;

/// <summary>
/// Complete when every target is destroyed (without targets: when no enemy is left alive); failed
/// when the mission had friends and all of them are gone. Running until WorldManager is ready,
/// because the enemies are gathered after the first check.
/// </summary>
public class DestroyMissionController : IMissionController
{
    public DestroyMissionController(MissionInfo info) : base(info)
    {
    }

    public override MissionResult CheckMission()
    {
        if (!WorldManager.IsReady())
            return MissionResult.Running;
        if (info.targets.Count > 0 ? info.targets.TrueForAll(t => t == null) : WorldManager.instance.GetLiveEnemiesCount() == 0)
            return MissionResult.Complete;
        if (info.friends.Count > 0 && info.friends.TrueForAll(f => f == null))
            return MissionResult.Fail;
        return MissionResult.Running;
    }
}
