/*
 * Runs the first tutorial as a chain of timed steps. After 5 seconds of autopilot toward point1,
 * it shows a flight-control hint and freezes the drone until the joystick moves. It then polls
 * every 0.5 seconds until no pause window is open, and starts a waypoint count that completes the
 * mission when none remain. Each stage ends with CancelInvoke, which stops every pending Invoke on
 * this behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Dordevel;

public class Tutorial01Contoller : ITutorialContoller
{
    public TutorialHighlight tutorial { get; private set; }
    public GameObject pauseBtn;
    public Transform point1;

    WindowPauseController pauseWindow;
    public List<GameObject> tutorialList;

    public override void Init()
    {
        this.tutorial = WorldManager.instance.fightUI.GetTutorial();
        // EnableControls is started by name through Invoke, so renaming that method breaks this
        // step.
        base.Invoke("EnableControls", 5f);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(this.point1.position);
        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();
    }

    void EnableControls()
    {
        this.tutorial.Show(new Vector2(203, 195),
            Vector2.one * 1.5f,
            Localizator.s("tutorial_flight_control"),
            TutorialHighlight.Direction.FromRight);
        Analytics.LogEvent("tutorial_flight_control");
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        // The handler clears itself first, so only the first joystick change ends the hint.
        WorldManager.instance.fightUI.GetJoystick().SetOnChanged(delegate()
        {
            WorldManager.instance.fightUI.GetJoystick().SetOnChanged(null);
            this.tutorial.Hide();
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            // pauseWindow is still null on this path, so the first check, after 4 seconds, passes
            // at once and moves on to the waypoint stage.
            this.InvokeRepeating("CheckIsPauseClosed", 4f, 0.5f);
        });
    }

    void ShowPauseHint()
    {
        Analytics.LogEvent("tutorial_settings");
        this.tutorial.Show(new Vector2(1217, 662),
            Vector2.one,
            Localizator.s("tutorial_settings"),
            TutorialHighlight.Direction.FromLeft,
            pauseBtn,
            delegate()
            {
                // Runs after the pause button is pressed. The pause window's buttons are hidden
                // while the inverse-setting hint is shown, and polling starts to catch the window
                // closing.
                this.tutorial.Show(new Vector2(732, 317), Vector2.one * 0.8f,
                    Localizator.s("tutorial_setinverse"), TutorialHighlight.Direction.FromTop);
                Analytics.LogEvent("tutorial_setinverse");
                this.pauseWindow = FindObjectOfType<WindowPauseController>();
                this.pauseWindow.HideButtons();
                this.InvokeRepeating("CheckIsPauseClosed", 0.5f, 0.5f);
            });
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
    }

    void CheckIsPauseClosed()
    {
        // This passes when no pause window was found or once it has been deactivated.
        if (this.pauseWindow == null || !this.pauseWindow.gameObject.activeSelf)
        {
            if (this.pauseWindow != null)
            {
                this.pauseWindow.ShowButtons();
            }

            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            this.tutorial.Hide();
            this.CancelInvoke();
            var waypoints = FindObjectsOfType<TutorialWaypoint>();
            // The starting count is taken now, so the first message reads 0/N.
            this.initialWaypointCount = waypoints.Length;
            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_flightall") + ": " +
                                                     (this.initialWaypointCount - waypoints.Length) + "/" + this.initialWaypointCount);
            Analytics.LogEvent("tutorial_IsPauseClosed");
            this.InvokeRepeating("CheckWaypoints", 1f, 1f);
        }
    }

    int initialWaypointCount;

    /// <summary>
    /// The display counts the waypoints already collected. For example, with 5 at the start and 2
    /// still in the scene, it shows 3/5. When none are left, it completes the mission and stops
    /// polling. If there were none at the start, that happens on the first tick.
    /// </summary>
    void CheckWaypoints()
    {
        var waypoints = FindObjectsOfType<TutorialWaypoint>();
        WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_flightall") + ": " +
                                                 (this.initialWaypointCount - waypoints.Length) + "/" + this.initialWaypointCount);
        if (waypoints.Length == 0)
        {
            WorldManager.instance.MissionComplete();
            this.CancelInvoke();
        }
    }
}
