/*
 * Air strike tutorial. The drone flies on autopilot toward point1 with no weapon for 5 seconds. It
 * then gets rockets and 30 air support charges, control comes back and the drone stops. A
 * highlight on the switch button leads, through its callback, to a marker hint and a poll every
 * half second. When a MarkerController object appears, the drone moves again, every pending Invoke
 * is cancelled and the tutorial_killall message is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class Tutorial05Contoller : ITutorialContoller
{
    public GameObject switchBtn;

    public TutorialHighlight tutorial { get; private set; }

    public Transform point1;
    WindowPauseController pauseWindow;

    public override void Init()
    {
        tutorial = WorldManager.instance.fightUI.GetTutorial();
        Invoke("ShowShot", 5);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);

        // Ammo is cleared first so that only what ShowShot grants is available; ReadAmmo then
        // shows the emptied counts.
        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();

        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.None);
        WorldManager.instance.fightUI.UpdateUI();
    }

    void ShowShot()
    {
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 100);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.AirSupport, 30);

        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.RocketSimple);
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        tutorial.Show(new Vector2(1140, 305) , Vector2.one * 1, Localizator.s("tutorial_chooseair"), TutorialHighlight.Direction.FromLeft, switchBtn, () =>{
            Analytics.LogEvent("tutorial_setmarker");
            tutorial.Show(new Vector2(1138, 226), Vector2.one * 1, Localizator.s("tutorial_setmarker"), TutorialHighlight.Direction.FromLeft, null, null);
            // Polling starts only from the first highlight's callback, so a marker placed earlier
            // isn't noticed until then.
            InvokeRepeating("CheckIsShooted", 0.5f, 0.5f);
        });   
        
    }

    void CheckIsShooted()
    {
        if(FindObjectOfType<MarkerController>() != null)
        {
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            tutorial.Hide();
            CancelInvoke();

            Analytics.LogEvent("tutorial_airstrikemade");
            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killall"));
        }
    }
}
