/// <summary>
/// Decides when a mission is won or lost. WorldManager polls CheckMission and does the saving,
/// rewards and popups itself.
/// </summary>
public abstract class IMissionController
{
    protected MissionInfo info;

    protected IMissionController(MissionInfo info)
    {
        this.info = info;
    }

    /// <summary>
    /// Returns null for a mission kind that has no controller.
    /// </summary>
    public static IMissionController createInstance(MissionInfo info)
    {
        if (info.mission == BaseManager.Mission.Destroy)
            return new DestroyMissionController(info);
        return null;
    }

    public abstract MissionResult CheckMission();

    public virtual void LevelStarted()
    {
    }

    public virtual void LevelFail()
    {
    }

    public virtual void LevelComplete()
    {
    }
}
