/*
 * Runs the second tutorial. It flies on autopilot toward point1 for 5 seconds with no weapon
 * selected. It then returns control, freezes the drone, and shows a shooting hint. A poll every
 * 0.5 seconds waits for any bullet in the scene; once one appears, it hides the hint, resumes
 * movement and asks the player to kill the tank.
 */
using UnityEngine;
using Dordevel;

public class Tutorial02Contoller : ITutorialContoller
{
    public TutorialHighlight tutorial { get; private set; }
    public GameObject tank;
    public Transform point1;

    private WindowPauseController pauseWindow;

    public override void Init()
    {
        this.tutorial = WorldManager.instance.fightUI.GetTutorial();
        base.Invoke("ShowShot", 5f);
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(this.point1.position);
        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.None);
        WorldManager.instance.fightUI.UpdateUI();
    }

    private void ShowShot()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);

        this.tutorial.Show(new Vector2(1050, 120),
            Vector2.one,
            Localizator.s("tutorial_canshot"),
            TutorialHighlight.Direction.FromLeft);

        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);

        this.InvokeRepeating("CheckIsShooted", 0.5f, 0.5f);
    }

    private void CheckIsShooted()
    {
        // Any BulletController found in the scene counts, whoever fired it. CancelInvoke then
        // stops the polling.
        if (FindObjectOfType<BulletController>() != null)
        {
            this.tutorial.Hide();
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            this.CancelInvoke();
            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killtank"));
            Analytics.LogEvent("tutorial_MachineGunShooted");
        }
    }
}
