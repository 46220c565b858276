/*
 * Play-mode tests that load the Mission8 scene from real scene data and drive the in-flight HUD.
 * Load sets the menu statics, applies the player data from the test, loads the scene and advances
 * time so its start-up code runs. The tests then cover the HUD contents, joystick, autopilot and
 * accelerometer steering, weapon and camera switching, the pause and info popups, ammo bookkeeping
 * and drone damage. Weapon selection is checked through the inventory icon, compared by reference
 * with the icon stored for each weapon.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FightTests {
    /// <summary>Loads Mission8 as the menu does (scene 7, window Game) after the given player data.</summary>
    private static FightUIController Load(Action before = null) {
        // Scenes are read from their data so the mission is fully built, unlike the menu tests,
        // which load empty mission scenes.
        Host.Scenes = Scenes.Read;
        Constants.currentScene = 7;
        WindowsManager.currentWindow = Constants.Window.Game;
        // The callback runs after the statics are set but before the scene loads, so the ammo and
        // preferences it writes are in place when the HUD starts.
        before?.Invoke();
        SceneManager.LoadScene("Mission8");
        // A tenth of a second lets the scene's start-up code fill the HUD before it is looked up.
        Host.Run(0.1f);
        return Object.FindObjectOfType<FightUIController>();
    }

    private static Sprite Shown(FightUIController ui) {
        return ui.FightInventoryPanel.Icon.sprite;
    }

    private static Sprite Icon(FightUIController ui, Constants.Weapons w) {
        // The icon table is indexed by the weapon enum value, so the enum order has to match the
        // table order.
        return ui.FightInventoryPanel.WeaponIcons[(int)w];
    }

    [Fact]
    public void MissionStartFillsTheHudAndMarksTheTargets() {
        Host.Reset();
        var ui = Load();
        Assert.Equal(Localizator.s("mission_descr8").ToUpper(), ui.missionText.text);
        // Mission 8 has two targets, so the counter starts at "0/2" and there are two enemy labels
        // and two radar images.
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localizator.s("TARGETDESTROYED") + " : 0/2");
        Assert.Equal(2, Object.FindObjectsOfType<EnemyLabel>().Length);
        Assert.Equal(2, ui.radar.GetComponentsInChildren<Image>().Length);
        Assert.NotNull(Scenes.Find("Tank1").transform.GetChild(0).GetComponent<TargetLabel>());
        Assert.Equal(1f, ui.health.fillAmount);
        // With no saved "accel" preference the accelerometer control is shown and the joystick is
        // hidden; with no ammo the switch button stays hidden.
        Assert.True(ui.GetAccel().gameObject.activeSelf);
        Assert.False(ui.GetJoystick().gameObject.activeSelf);
        Assert.False(ui.switchWeapon.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void JoystickAndAutopilotSteerTheFlyingDrone() {
        Host.Reset();
        var ui = Load(() => PlayerPrefs.SetInt("accel", 0));
        IDrone drone = WorldManager.instance.GetDrone();
        string shown = ui.distanceText.text;
        GameObject stick = Scenes.Find("Joystick");
        // A press near the stick followed by a 100 px drag to the right, held for one second, must
        // turn the drone to a yaw of 45 to 75 degrees at a speed of 30 to 41.
        Host.Press(stick, new Vector2(203, 195));
        Host.Drag(stick, new Vector2(303, 195));
        Host.Run(1f);
        Host.Release(stick, new Vector2(303, 195));
        Assert.InRange(drone.transform.eulerAngles.y, 45f, 75f);
        Assert.InRange(drone.GetVelocity(), 30f, 41f);
        Assert.NotEqual(0f, ui.cabine.SpeedmeterPointer.transform.localEulerAngles.z);
        Assert.NotEqual(shown, ui.distanceText.text);
        // Distance is shown in kilometres to three decimals, so 1234 m reads "1.234" followed by
        // the localized unit.
        Assert.EndsWith((drone.GetDistance() / 1000f).ToString("0.000") + " " + Localizator.s("km"), ui.distanceText.text);

        Vector3 target = drone.GetPosition() + new Vector3(-200, -20, 0);
        // The autopilot target lies 200 units to the side and 20 below; after four seconds the
        // drone's forward must lie within 0.09 of the unit vector toward it.
        ui.GetJoystick().SetTarget(target);
        Host.Run(4f);
        Assert.InRange((drone.GetForward() - (target - drone.GetPosition()).normalized).magnitude, 0f, 0.09f);
    }

    [Fact]
    public void SwitchButtonAndSwipeSkipEmptyWeapons() {
        Host.Reset();
        var ui = Load(() => {
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 3);
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 2);
        });
        Assert.Same(Icon(ui, Constants.Weapons.RocketSimple), Shown(ui));
        Assert.Equal("3", ui.ammoCountText.text);
        Assert.True(ui.switchWeapon.activeSelf);
        // With rockets (3) and bombs (2) stocked, the button moves from rockets to bombs and the
        // counter follows.
        ui.SwitchWeapon();
        Assert.Same(Icon(ui, Constants.Weapons.Bomb), Shown(ui));
        Assert.Equal("2", ui.ammoCountText.text);
        GameObject swipe = Scenes.Find("Switch");
        // A 50 px leftward swipe goes back to rockets, while a press and release at the same point
        // moves forward to bombs again.
        Host.Press(swipe, new Vector2(1140, 305));
        Host.Release(swipe, new Vector2(1090, 305));
        Assert.Same(Icon(ui, Constants.Weapons.RocketSimple), Shown(ui));
        Host.Press(swipe, new Vector2(1140, 305));
        Host.Release(swipe, new Vector2(1140, 305));
        Assert.Same(Icon(ui, Constants.Weapons.Bomb), Shown(ui));
        // Stepping past the last weapon with ammo lands on None, which hides the ammo counter.
        ui.SwitchWeapon();
        Assert.Same(Icon(ui, Constants.Weapons.None), Shown(ui));
        Assert.False(ui.ammoCountText.gameObject.activeSelf);
    }

    [Fact]
    public void BottomCameraPicksTheBombAndFrontRestoresTheWeapon() {
        Host.Reset();
        var ui = Load(() => {
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 3);
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 2);
        });
        IDroneCamera cam = WorldManager.instance.droneCamera;
        // The bottom camera selects the bomb and looks straight down (forward.y between -1 and
        // -0.99); the front camera brings back the rocket and lines up with the drone's forward
        // within 0.02.
        ui.ChangeCam();
        Host.Run(0.1f);
        Assert.Equal(DroneCameraController.CamType.Bottom, cam.GetCurrentCam());
        Assert.Same(Icon(ui, Constants.Weapons.Bomb), Shown(ui));
        Assert.InRange(cam.GetCamera().transform.forward.y, -1f, -0.99f);
        ui.ChangeCam();
        Host.Run(0.1f);
        Assert.Equal(DroneCameraController.CamType.Front, cam.GetCurrentCam());
        Assert.Same(Icon(ui, Constants.Weapons.RocketSimple), Shown(ui));
        Assert.InRange((cam.GetCamera().transform.forward - WorldManager.instance.GetDrone().GetForward()).magnitude, 0f, 0.02f);
        // After SwitchWeapon(true) the bottom camera still shows the ammo counter, but returning
        // to the front shows the None icon instead of the rocket.
        ui.SwitchWeapon(true);
        ui.ChangeCam();
        Assert.True(ui.ammoCountText.gameObject.activeSelf);
        ui.ChangeCam();
        Assert.Same(Icon(ui, Constants.Weapons.None), Shown(ui));
    }

    [Fact]
    public void MissionInfoPopupPausesAndResumes() {
        Host.Reset();
        var ui = Load();
        // The info popup pauses time and shows mission index 7, which matches scene 7 loaded as
        // Mission8; its first button resumes time and removes the popup.
        ui.ShowMissionInfo();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(MissionList.GetName(7), Scenes.Find("Title").GetComponent<Text>().text);
        Assert.Equal(MissionList.GetDescr(7), Scenes.Find("Message").GetComponent<Text>().text);
        Host.Click(Scenes.Find("FirstButton"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<Dordevel.Popup>());
    }

    [Fact]
    public void PauseTogglesChangeTheLiveJoystickAndAccelerometer() {
        Host.Reset();
        var ui = Load(() => PlayerPrefs.SetInt("accel", 0));
        IDrone drone = WorldManager.instance.GetDrone();
        ui.ShowPause();
        Assert.Equal(0f, Time.timeScale);
        var pause = Object.FindObjectOfType<WindowPauseController>();
        // The pause toggle flips the live joystick from 1 to -1 right away and saves "inverse" as
        // 0.
        Assert.Equal(1, ui.GetJoystick().inverse);
        pause.OnToggleInverse();
        Assert.Equal(-1, ui.GetJoystick().inverse);
        Assert.Equal(0, PlayerPrefs.GetInt("inverse"));
        // Turning the accelerometer on saves "accel" as 1 and swaps the joystick for the
        // accelerometer control while the game is still paused.
        pause.OnToggleAccel();
        Assert.Equal(1, PlayerPrefs.GetInt("accel"));
        Assert.False(ui.GetJoystick().gameObject.activeSelf);
        Assert.True(ui.GetAccel().gameObject.activeSelf);
        pause.Hide();
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.1f);
        // After resuming, a device tilt of (0.3, 0, -0.95) held for one second must turn the drone
        // to a yaw of 35 to 65 degrees.
        Input.acceleration = new Vector3(0.3f, 0f, -0.95f);
        Host.Run(1f);
        Assert.InRange(drone.transform.eulerAngles.y, 35f, 65f);
    }

    [Fact]
    public void SpendAmmoSavesEachNewCount() {
        Host.Reset();
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.Shotgun, 2));
        // SpendAmmo returns whether any ammo is left: 2 to 1 gives true and 1 to 0 gives false. A
        // negative amount adds ammo, so -3 raises 0 to 3, and the new count is saved to PlayerInfo
        // and the HUD array each time.
        Assert.True(ui.SpendAmmo(Constants.Weapons.Shotgun));
        Assert.Equal(1, PlayerInfo.GetWeaponAmmo(Constants.Weapons.Shotgun));
        Assert.False(ui.SpendAmmo(Constants.Weapons.Shotgun));
        Assert.Equal(0, PlayerInfo.GetWeaponAmmo(Constants.Weapons.Shotgun));
        Assert.True(ui.SpendAmmo(Constants.Weapons.Shotgun, -3));
        Assert.Equal(3, PlayerInfo.GetWeaponAmmo(Constants.Weapons.Shotgun));
        Assert.Equal(3, ui.GetAmmo()[(int)Constants.Weapons.Shotgun]);
        // The HUD ammo array has one slot for each value of the weapon enum.
        Assert.Equal(Enum.GetValues(typeof(Constants.Weapons)).Length, ui.GetAmmo().Length);
    }

    [Fact]
    public void SwitchWeaponRealSkipsWeaponsWithNoStartingAmmo() {
        Host.Reset();
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.Electromagnet, 1));
        Assert.Same(Icon(ui, Constants.Weapons.Electromagnet), Shown(ui));
        // With only the electromagnet stocked, the cycle holds just the electromagnet and None.
        ui.SwitchWeaponReal();
        Assert.Same(Icon(ui, Constants.Weapons.None), Shown(ui));
        ui.SwitchWeaponReal(true);
        Assert.Same(Icon(ui, Constants.Weapons.Electromagnet), Shown(ui));
        ui.SpendAmmo(Constants.Weapons.Electromagnet);
        // Once its last round is spent, the electromagnet stays in the cycle and shows the refill
        // icon, because it had ammo when the mission started.
        ui.SwitchWeaponReal(true);
        ui.SwitchWeaponReal();
        Assert.Same(Icon(ui, Constants.Weapons.Electromagnet), Shown(ui));
        Assert.True(ui.refillIcon.activeSelf);
    }

    [Fact]
    public void MakeDamageReturnsTheHealthLeftAndExactlyZeroWhenDead() {
        Host.Reset();
        Load();
        IDrone drone = WorldManager.instance.GetDrone();
        // MakeDamage returns the health fraction left: 25 damage from 100 leaves 75, returned as
        // 0.75.
        Assert.Equal(0.75f, drone.MakeDamage(25f), 3);
        Assert.Equal(75f, drone.GetParam(DroneParam.Health));
        // Overkill clamps health to exactly 0, and further hits keep returning 0. A hit through
        // DroneHit after that removes the drone.
        Assert.Equal(0f, drone.MakeDamage(1000f));
        Assert.Equal(0f, drone.GetParam(DroneParam.Health));
        Assert.Equal(0f, drone.MakeDamage(1f));
        WorldManager.instance.DroneHit(1f);
        Assert.Null(WorldManager.instance.GetDrone());
    }
}
