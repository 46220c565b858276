using UnityEngine;

/// <summary>
/// The missions of the map. Only completion is stored: the first mission and the one after a
/// completed mission are open, the rest locked.
/// </summary>
public static class MissionList
{
    public enum MissionState { Locked, Open, Completed }

    public static int LastComplete = -1;

    public static int GetCount()
    {
        return Constants.missionScenes.Length;
    }

    private static bool IsCompleted(int mission)
    {
        return PlayerPrefs.GetInt("mission_complete" + mission) == 1;
    }

    public static MissionState GetState(int mission)
    {
        if (IsCompleted(mission))
            return MissionState.Completed;
        return mission == 0 || IsCompleted(mission - 1) ? MissionState.Open : MissionState.Locked;
    }

    public static void SetComplete(int mission)
    {
        if (IsCompleted(mission))
            return;
        PlayerPrefs.SetInt("mission_complete" + mission, 1);
        LastComplete = mission;
    }

    /// <summary>
    /// The states follow from the stored completions, so there is nothing to fill in.
    /// </summary>
    public static void SetDefaults()
    {
    }

    public static int FirstNotDone()
    {
        for (int i = 0; i < GetCount(); i++)
            if (!IsCompleted(i))
                return i;
        return GetCount() - 1;
    }

    public static Sprite GetIcon(int mission)
    {
        return Resources.Load<Sprite>("Sprites/Missions/mission" + (mission + 1));
    }

    public static string GetName(int mission)
    {
        return Localizator.s("head_mission") + " " + (mission + 1);
    }

    public static string GetDescr(int mission)
    {
        return Localizator.s("mission_descr" + (mission + 1));
    }

    public static string GetObjective(int mission, int objective)
    {
        return Localizator.s("mission" + (mission + 1) + "_objective" + (objective + 1));
    }

    public static int GetObjectiveComplete(int mission, int objective)
    {
        return PlayerPrefs.GetInt("mission_objective" + mission + "_" + objective);
    }

    public static void SetObjectiveComplete(int mission, int objective)
    {
        PlayerPrefs.SetInt("mission_objective" + mission + "_" + objective, 1);
    }
}
