/*
 * First fight tutorial, run as a timed chain of Invoke calls that alternate autopilot legs with
 * player turns. Init starts autopilot toward point1, and after 5 seconds the player steers. The
 * first joystick change leads to more autopilot via point1 and point2. The player then has to
 * destroy tank, is flown on past point3 and point4, and has to destroy helicopter with the bomb
 * weapon selected. The drone then heads for point5. Each player turn stops the drone until its
 * goal is met, with half-second polls that CancelInvoke ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TutorialContoller : ITutorialContoller
{
    public TutorialHighlight tutorial { get; private set; }

    /// <summary>
    /// Autopilot waypoints, visited in the order 1, 1 again, 2, 3, 4 and 5.
    /// </summary>
    public Transform point1;
    public Transform point2;
    public Transform point3;
    public Transform point4;
    public Transform point5;
    public GameObject tank;
    public GameObject helicopter;
    public GameObject switchBtn;

    public override void Init()
    {
        tutorial = WorldManager.instance.fightUI.GetTutorial();
        // The delays chain as follows: 5 s of autopilot, then the player's joystick move, then 2
        // s, 12 s toward point1 and 10 s toward point2 before the tank step. After the tank, 10 s
        // and 7 s pass before the helicopter step. All of them use scaled time.
        Invoke("EnableControls", 5);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);

        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();
    }


    void EnableControls()
    {
        tutorial.Show(new Vector2(203, 195), Vector2.one * 1.5f, Localizator.s("tutorial_fight_1"), TutorialHighlight.Direction.FromRight, null, null);
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        WorldManager.instance.fightUI.GetJoystick().SetOnChanged(() =>
        {
            // The handler clears itself first, so it fires only for the first joystick change.
            WorldManager.instance.fightUI.GetJoystick().SetOnChanged(null);
            tutorial.Hide();
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            Invoke("CorrectCourse", 2);
        });

        Analytics.LogEvent("tutorial_6");
    }

    void CorrectCourse()
    {
        WorldManager.instance.GetDrone().GetMachineGun().OnFireUp();


        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);
        Invoke("CorrectCourse2", 12);
    }

    void CorrectCourse2()
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point2.position);
        Invoke("ShowShot", 10);
    }

    void ShowShot()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        tutorial.Show(new Vector2(1050, 120) , Vector2.one, Localizator.s("tutorial_fight_2"), TutorialHighlight.Direction.FromLeft, null, null);
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        InvokeRepeating("CheckIsTarget1Died", 0.5f, 0.5f);

        Analytics.LogEvent("tutorial_7");
    }

    void CheckIsTarget1Died()
    {
        // Unity's == reports a destroyed object as null, so this becomes true once tank is
        // destroyed; an unassigned field passes at the first check.
        if(tank == null)
        {
            tutorial.Hide();
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            CancelInvoke();

            WorldManager.instance.fightUI.GetJoystick().SetTarget(point3.position);
            WorldManager.instance.fightUI.SetControlEnabled(false);
            WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
            WorldManager.instance.GetDrone().GetMachineGun().OnFireUp();
            Invoke("CorrectCourse3", 10);
        }
    }

    void CorrectCourse3()
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point4.position);
        Invoke("ShowShot2", 7);
    }

    void ShowShot2()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);

        // Ten simple rockets are granted here, and ReadAmmo follows so the UI reflects them.
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 10);
        WorldManager.instance.fightUI.ReadAmmo();

        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.Bomb);
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        InvokeRepeating("CheckIsTarget2Died", 0.5f, 0.5f);

        // The switch-button highlight's callback replaces it with the second hint; the poll for
        // helicopter is already running from just before.
        tutorial.Show(new Vector2(1140, 305) , Vector2.one * 1, Localizator.s("tutorial_fight_3"), TutorialHighlight.Direction.FromLeft, switchBtn, () =>{
            tutorial.Show(new Vector2(1138, 226), Vector2.one * 1, Localizator.s("tutorial_fight_4"), TutorialHighlight.Direction.FromLeft, null, null);
            Analytics.LogEvent("tutorial_9");
        });   
        
        

        Analytics.LogEvent("tutorial_8");
    }

    void CheckIsTarget2Died()
    {
        if(helicopter == null)
        {
            tutorial.Hide();
            WorldManager.instance.fightUI.GetJoystick().SetTarget(point5.position);
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            
            // No further Invoke follows, so the drone keeps flying toward point5 with the player's
            // controls still enabled as ShowShot2 left them.
            CancelInvoke();

            Analytics.LogEvent("tutorial_finished");
        }
    }

    void SetDirectionTarget(Vector3 dir)
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(dir);
    }
}
