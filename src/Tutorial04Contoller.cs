/*
 * Camera and bomb tutorial. The drone flies itself toward point1 for 7 seconds with only bomb ammo
 * loaded and selected. ShowShot then returns control, stops the drone and chains three highlights:
 * two on the camera button, then a bomb hint. Once a BombController exists in the scene, movement
 * resumes and the tutorial_killhouse message replaces the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class Tutorial04Contoller : ITutorialContoller
{
    public GameObject camBtn;

    public TutorialHighlight tutorial { get; private set; }

    public Transform point1;
    WindowPauseController pauseWindow;

    public override void Init()
    {
        tutorial = WorldManager.instance.fightUI.GetTutorial();
        Invoke("ShowShot", 7);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);

        PlayerInfo.ResetAmmo();

        // The bombs are granted before ReadAmmo, so the fight UI has their count when the weapon
        // is selected.
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 100);

        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.Bomb);
        WorldManager.instance.fightUI.UpdateUI();
    }

    void ShowShot()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        // Each callback shows the next step, so the order is fixed: camera1, then camera2, then
        // the bomb hint with the half-second poll.
        tutorial.Show(new Vector2(1127, 665), Vector2.one * 1, Localizator.s("tutorial_camera1"), TutorialHighlight.Direction.FromLeft, camBtn, () => {
            Analytics.LogEvent("tutorial_camera2");
            tutorial.Show(new Vector2(1127, 665), Vector2.one * 1, Localizator.s("tutorial_camera2"), TutorialHighlight.Direction.FromLeft, camBtn, () => {
                Analytics.LogEvent("tutorial_bombshot");
                tutorial.Show(new Vector2(1138, 226), Vector2.one * 1, Localizator.s("tutorial_bombshot"), TutorialHighlight.Direction.FromLeft, null, null);
                InvokeRepeating("CheckIsShooted", 0.5f, 0.5f);
            });
        });
    }

    void CheckIsShooted()
    {
        if(FindObjectOfType<BombController>() != null)
        {
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            tutorial.Hide();
            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killhouse"));
            CancelInvoke();

            Analytics.LogEvent("tutorial_bombdropped");
        }
    }
}
