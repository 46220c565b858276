/*
 * Drives the menu flow. Awake initialises every stage and then every window, resets to the start
 * screen, and may jump straight to Constants.defaultWindow with stage index 2. Windows and stages
 * are matched to enum values when the lowercased enum name is a substring of the component's
 * lowercased ToString, which Unity forms from the GameObject name and the type name. Stage steps
 * run Fuel, Weapon, Hangar. Stepping past Hangar spends fuel and then either plays the mission
 * comic once or loads the fight; without enough fuel it logs fuel_end and shows EndFuelWindow.
 */
using UnityEngine;

using System.Collections.Generic;

using Dordevel;

public class WindowsManager : BaseManager
{
	public IWindow[] windows;
    public IWindow[] stages;

    /// <summary>
    /// The static fields are read by other classes, for example WindowPauseController.Show.
    /// currentStageId belongs to this instance.
    /// </summary>
    public static Constants.Window currentWindow = Constants.Window.MainMenu;

    public static Constants.Stage currentStage;
    private int currentStageId;

    /// <summary>
    /// Indices 0 to 2 select these stages in order; -1 means no stage is shown.
    /// </summary>
    private Constants.Stage[] stagesList = new[] {Constants.Stage.Fuel, Constants.Stage.Weapon, Constants.Stage.Hangar};
    public Comic[] MissionComics;

	void Awake()
    {
        // Stages are initialised before windows.
        foreach (IWindow window in stages)
            window.Init();

		foreach (IWindow window in windows)
			window.Init ();

        GoDefaultScreen();

        if (Constants.defaultWindow != Constants.Window.MainMenu)
        {
            ShowWindow(Constants.defaultWindow);
            // Index 2 is Hangar in stagesList.
            ShowStage(2);
            GameController.instance.ShowAd();
        }
        
        for (int i = 0; i < MissionComics.Length; i++)
            MissionComics[i].gameObject.SetActive(false);
    }

    public void GoDefaultScreen()
    {
        // The reset path sets the index to -1 and hides every stage, so the next forward step
        // lands on Fuel.
        ShowStage(false, true);
        ShowWindow(Constants.Window.Start);
    }

	public void ShowWindow(Constants.Window window, bool popup = false)
    {
        currentWindow = window;
		for (int i = 0; i < windows.Length; i++) 
        {
            if (popup)
            {
                // The match is by substring; for example Window.Start matches an object whose
                // ToString is "WindowStart (WindowStartController)". In popup mode only the first
                // match is shown and the other windows are left as they are.
                if (windows[i].ToString().ToLower().Contains(window.ToString().ToLower()))
				{
                    windows[i].Show();
                    break;
                }
            }
            else
            {
                // Otherwise every window is shown or hidden, so more than one window can show if
                // more than one name contains the enum name.
                if (windows[i].ToString().ToLower().Contains(window.ToString().ToLower()))
                    windows[i].Show();
                else
                    windows[i].Hide();
            }
        }
	}

	public void ShowStage(bool nextStage = true, bool reset = false)
    {
        if (!reset)
        {
            bool isLast = false;
            if (nextStage)
            {
                // At index 2 the index stays 2, isLast becomes true and the stage remains Hangar.
                if (currentStageId < stagesList.Length - 1)
                    currentStageId++;
                else
                    isLast = true;

                currentStage = stagesList[currentStageId];
            }

            else
                if (currentStageId > 0)
                {
                    currentStageId--;
                    currentStage = stagesList[currentStageId];
                }
                else
                {
                    // Stepping back from Fuel leaves the stages and returns to the start screen.
                    GoDefaultScreen();
                    return;
                }

            if (isLast)
            {
                // For example, with fuel 10 and a fuelToStart of 5, 10 − 5 ≥ 0 passes and fuel
                // drops to 5 before the fight starts.
                if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) - Constants.fuelToStart >= 0)
                {
                    PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, -Constants.fuelToStart);
                    // The comic is skipped when no comic exists for the scene index or when
                    // PlayerPrefs already marks it as shown.
                    if (MissionComics.Length <= Constants.currentScene || PlayerPrefs.GetInt("ComicMissionShowed" + Constants.currentScene, 0) == 1)
                    {
                        if (Constants.currentScene < MissionComics.Length)
                            MissionComics[Constants.currentScene].gameObject.SetActive(false);
                        currentWindow = Constants.Window.Game;
                        GoFight("LoadScene");
                    }
                    else
                    {
                        // The fight loads only when the comic calls this back, and the comic is
                        // marked as shown just before loading.
                        MissionComics[Constants.currentScene].Init(() =>
                        {
                            PlayerPrefs.SetInt("ComicMissionShowed"+Constants.currentScene, 1);
                            currentWindow = Constants.Window.Game;
                            GoFight("LoadScene");
                        });
                    }
                }
                else
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    for (int l = 0; l < MissionList.GetCount(); l++)
                        param.Add(Constants.missionScenes[l], MissionList.GetState(l).ToString());
                    Analytics.LogEvent("fuel_end", param);
                    EndFuelWindow.Show();
                    // Returning here leaves the stage views as they were.
                    return;
                }
            }
        }

        else
        {
            currentStageId = -1;
            for (int i = 0; i < stages.Length; i++)
                stages[i].Hide();
            return;
        }

        // Reached after every forward or back step, including the one that starts a fight.
        for (int i = 0; i < stages.Length; i++)
            if (stages[i].ToString().ToLower().Contains(currentStage.ToString().ToLower()))
                stages[i].Show();
            else
                stages[i].Hide();  
    }

    /// <summary>
    /// Jumps straight to a stage index. Any value of 3 or more is treated as a start attempt; a
    /// negative value would index outside stagesList.
    /// </summary>
    public void ShowStage(int stage)
    {
        bool isLast = false;
        if (stage < stagesList.Length)
        {
            currentStageId = stage;
            currentStage = stagesList[currentStageId];
        }
        else
            isLast = true;

        if (isLast)
        {
            // The same fuel rule as the other overload, written as a direct comparison.
            if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) >= Constants.fuelToStart)
            {
                PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, -Constants.fuelToStart);
                // Unlike the other overload, this one does not deactivate the mission comic before
                // loading the fight.
                if (MissionComics.Length <= Constants.currentScene || PlayerPrefs.GetInt("ComicMissionShowed" + Constants.currentScene, 0) == 1)
                {
                    currentWindow = Constants.Window.Game;
                    GoFight("LoadScene");
                }
                else
                {
                    MissionComics[Constants.currentScene].Init(() =>
                    {
                        PlayerPrefs.SetInt("ComicMissionShowed" + Constants.currentScene, 1);
                        currentWindow = Constants.Window.Game;
                        GoFight("LoadScene");
                    });
                }
            }
            else
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                for (int l = 0; l < MissionList.GetCount(); l++)
                    param.Add(Constants.missionScenes[l], MissionList.GetState(l).ToString());
                Analytics.LogEvent("fuel_end", param);
                EndFuelWindow.Show();
                return;
            }
        }
        else
        {
            // The stage views are refreshed only when no start was attempted.
            for (int i = 0; i < stages.Length; i++)
                if (stages[i].ToString().ToLower().Contains(currentStage.ToString().ToLower()))
                    stages[i].Show();
                else
                    stages[i].Hide();
        }
    }

    public Constants.Window GetCurrentWindow()
    {
        return currentWindow;
    }

    public Constants.Stage GetCurrentStage()
    {
        return currentStage;
    }

}
