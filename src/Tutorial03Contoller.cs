/*
 * Scripted tutorial for switching weapons. The drone first flies itself toward point1 with
 * controls off and no weapon. After 5 seconds the player gets rocket, explosive and shotgun ammo
 * and control back, and a highlight points at the switch button. Its callback shows a firing hint
 * and starts a poll every half second. Once any bullet or rocket object exists in the scene, the
 * drone moves again, the highlight hides and the kill-all message appears.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class Tutorial03Contoller : ITutorialContoller
{
    public GameObject tank;
    public GameObject helicopter;
    public GameObject house;
    public GameObject switchBtn;

    public TutorialHighlight tutorial { get; private set; }

    public Transform point1;
    WindowPauseController pauseWindow;

    public override void Init()
    {
        tutorial = WorldManager.instance.fightUI.GetTutorial();
        // Invoke counts scaled time, so a pause with timeScale 0 also delays this step.
        Invoke("ShowShot", 5);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);

        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();

        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.None);
        WorldManager.instance.fightUI.UpdateUI();
    }

    void ShowShot()
    {
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 100);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Explosive, 200);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Shotgun, 200);
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.RocketSimple);
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        // Movement stays stopped while the highlights are up and resumes only in CheckIsShooted.
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        tutorial.Show(new Vector2(1140, 305) , Vector2.one * 1, Localizator.s("tutorial_canswitch"), TutorialHighlight.Direction.FromLeft, switchBtn, () =>{ 
            Analytics.LogEvent("tutorial_addshot");
            tutorial.Show(new Vector2(1138, 226), Vector2.one * 1, Localizator.s("tutorial_addshot"), TutorialHighlight.Direction.FromLeft, null, null);
            InvokeRepeating("CheckIsShooted", 0.5f, 0.5f);
        });
        
    }

    void CheckIsShooted()
    {
        if(FindObjectOfType<BulletController>() != null || FindObjectOfType<RocketController>() != null)
        {
            Analytics.LogEvent("tutorial_AddWeaponShooted");
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            tutorial.Hide();
            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killall"));
            // CancelInvoke with no arguments stops every pending Invoke on this component,
            // including this repeating check.
            CancelInvoke();
        }
    }
}
