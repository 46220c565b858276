/*
 * Loads Mission8, or another mission by its index, through the test host and checks weapons,
 * enemies, rewards and how the mission ends. Most tests start with Load. Load resets the host,
 * sets the scene index and window, stores the special-shot tutorial pref, runs the caller's setup
 * and loads the scene, then runs one frame. Helpers aim the drone, tap the fight UI's buttons and
 * step the host in 0.1 s frames until a condition holds. Player prefs, Time and the host are
 * static and shared between tests. Load's reset at the start, and the assembly setting that runs
 * tests one at a time, keep one test's state out of another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Weapons, enemies and the mission's outcome in Mission8 (jobs F3, F4, F7-F10, F13).</summary>
public class CombatTests {
    /// <summary>Loads the mission (Mission8 unless told) as the menu does, after the given player data.</summary>
    private static FightUIController Load(Action before = null, int scene = 7) {
        // The order matters. The reset comes first, and the prefs and the caller's setup follow
        // it, so the scene loaded at the end starts from exactly these values.
        Host.Reset();
        Host.Scenes = Scenes.Read;
        Constants.currentScene = scene;
        WindowsManager.currentWindow = Constants.Window.Game;
        PlayerPrefs.SetInt("SpecialShotTutorial", 1);
        before?.Invoke();
        SceneManager.LoadScene(Constants.missionScenes[scene]);
        // One 0.1 s frame lets the scene's objects start before the test looks them up.
        Host.Run(0.1f);
        // Gives null when the loaded mission has no FightUIController.
        // AMissionWithoutAGameAreaGoesBackToTheMenu ignores the result for that reason.
        return Object.FindObjectOfType<FightUIController>();
    }

    private static int Active<T>() where T : Component {
        return Object.FindObjectsOfType<T>().Length;
    }

    /// <summary>
    /// Matches on a name prefix, so clones such as "ExplosionBig(Clone)" count. Every transform
    /// with that prefix counts, children included.
    /// </summary>
    private static int Effects(string name) {
        return Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith(name));
    }

    /// <summary>The player turns the drone's nose to the point.</summary>
    private static void Aim(Vector3 at) {
        IDrone drone = WorldManager.instance.GetDrone();
        // The look direction starts at the fire position, not the drone's centre, so shots leave
        // straight toward the point.
        drone.SetRotation(Quaternion.LookRotation(at - drone.GetFirePosition()).eulerAngles);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    private static bool RunUntil(Func<bool> done, float seconds) {
        // Steps in 0.1 s frames, so 5 s gives about 50 frames at most. done is checked once more
        // after the loop, so a condition met in the last frame still counts.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
            Host.Run(0.1f);
        return done();
    }

    private static void Fire(FightUIController ui, Constants.Weapons weapon) {
        // No frame runs between press and release, so callers must run frames themselves to see
        // the shot.
        ui.SetWeapon(weapon);
        Host.Press(ui.otherWeaponButton, Vector2.zero);
        Host.Release(ui.otherWeaponButton, Vector2.zero);
    }

    [Fact]
    public void HoldingFireDestroysTheTargetAndPaysForIt() {
        // Tank1 is one of two targets, so the counter text reads "1/2" after the first kill.
        var ui = Load();
        GameObject tank = Scenes.Find("Tank1");
        float money = PlayerInfo.Get(PlayerInfo.Param.Money);
        Aim(tank.transform.position);
        Host.Press(ui.fireButton, Vector2.zero);
        Assert.True(RunUntil(() => tank == null, 5f));
        Host.Release(ui.fireButton, Vector2.zero);
        // One more frame after the release, so the reward and the texts are up to date before they
        // are read.
        Host.Run(0.1f);
        Assert.Equal(money + 100, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(Localizator.s("target_destroyed"), ui.msg.text);
        Assert.Contains(ui.KillTextParent.GetComponentsInChildren<Text>(), t => t.text == "+100");
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localizator.s("TARGETDESTROYED") + " : 1/2");
    }

    [Fact]
    public void EachSpecialWeaponSpendsAmmoAndDoesItsEffect() {
        // Each weapon gets a fresh mission with 2 rounds. One shot must leave exactly 1, and the
        // Explosive case has a second round for its follow-up shot.
        foreach (Constants.Weapons w in new[] { Constants.Weapons.RocketSimple, Constants.Weapons.Shotgun, Constants.Weapons.Explosive,
                     Constants.Weapons.AirSupport, Constants.Weapons.Bomb, Constants.Weapons.Electromagnet }) {
            var ui = Load(() => PlayerInfo.SetWeaponAmmo(w, 2));
            GameObject tank = Scenes.Find("Tank1");
            float health = tank.GetComponent<VechicleController>().health;
            Aim(tank.transform.position);
            // A frame passes after aiming, so the new rotation is in place before the shot.
            Host.Run(0.1f);
            Fire(ui, w);
            Host.Run(0.1f);
            Assert.Equal(1, PlayerInfo.GetWeaponAmmo(w));
            Assert.Equal("1", ui.ammoCountText.text);
            switch (w) {
                case Constants.Weapons.RocketSimple:
                    Assert.Equal(1, Active<RocketController>());
                    Assert.True(RunUntil(() => tank == null, 4f));
                    break;
                case Constants.Weapons.Shotgun:
                    Assert.Equal(5, Active<BulletController>());
                    break;
                case Constants.Weapons.Explosive:
                    // The first explosive shot only has to lower the tank's health. After a 2 s
                    // wait the second one must destroy it.
                    Assert.True(RunUntil(() => tank.GetComponent<VechicleController>().health < health, 4f));
                    Assert.Equal(1, Effects("ExplosionBig"));
                    Host.Run(2f);
                    Fire(ui, w);
                    Assert.True(RunUntil(() => tank == null, 4f));
                    break;
                case Constants.Weapons.AirSupport:
                    Assert.Equal(1, Active<MarkerController>());
                    // The air strike comes in order: first a marker, then a Plane within 4 s, then
                    // the tank is gone within 3 s and the marker is removed.
                    Assert.True(RunUntil(() => Effects("Plane") == 1, 4f));
                    Assert.True(RunUntil(() => tank == null, 3f));
                    Assert.Equal(0, Active<MarkerController>());
                    break;
                case Constants.Weapons.Bomb:
                    Assert.Equal(1, Active<BombController>());
                    Assert.True(RunUntil(() => Effects("ExplosionBig") == 1, 4f));
                    Assert.Equal(0, Active<BombController>());
                    break;
                case Constants.Weapons.Electromagnet:
                    Assert.True(Scenes.Find("Tower").GetComponent<BuildingController>().isDisabled);
                    break;
            }
        }
    }

    [Fact]
    public void TheAutoRocketLocksAfterTwoSecondsOnAVehicle() {
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketAuto, 2));
        GameObject tank = Scenes.Find("Tank1");
        Aim(tank.transform.position);
        ui.SetWeapon(Constants.Weapons.RocketAuto);
        // At 1 s the lock fill must be between 0.3 and 0.7. At 2.2 s it must be full, so locking
        // takes about two seconds.
        Host.Run(1f);
        Assert.True(ui.lockerCursor.gameObject.activeSelf);
        Assert.InRange(ui.lockerCursor.fillAmount, 0.3f, 0.7f);
        Host.Run(1.2f);
        Assert.Equal(1f, ui.lockerCursor.fillAmount);
        Fire(ui, Constants.Weapons.RocketAuto);
        Assert.Equal(1, PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketAuto));
        Assert.Equal(1, Active<RocketController>());
        Assert.True(RunUntil(() => tank == null, 4f));
    }

    [Fact]
    public void AutoRocketPressesDuringTheCooldownConvertNoAmmo() {
        var ui = Load(() => {
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketAuto, 5);
            PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 5);
        });
        ui.SetWeapon(Constants.Weapons.RocketAuto);
        // Three taps 0.1 s apart fall inside the cooldown. Only one auto rocket may be spent (5 to
        // 4), and simple rockets stay at 5.
        for (int i = 0; i < 3; i++) {
            Host.Press(ui.otherWeaponButton, Vector2.zero);
            Host.Release(ui.otherWeaponButton, Vector2.zero);
            Host.Run(0.1f);
        }
        Assert.Equal(4, PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketAuto));
        Assert.Equal(5, PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketSimple));
    }

    [Fact]
    public void AnEmptyWeaponWithRefillAllowedOpensTheRefillDialog() {
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 1));
        Fire(ui, Constants.Weapons.RocketSimple);
        // 2.5 s lets the only rocket's shot finish. After that the empty weapon shows the refill
        // icon, and a second tap must open the refill window and pause time.
        Host.Run(2.5f);
        Assert.Equal(0, PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketSimple));
        Assert.True(ui.refillIcon.activeSelf);
        Fire(ui, Constants.Weapons.RocketSimple);
        Assert.True(ui.RefillWindow.gameObject.activeSelf);
        Assert.EndsWith(".", ui.RefillWindow.Title.text.Split('\n')[0]);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AShotWithNoTargetFliesAtItsWeaponsSpeed() {
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.Explosive, 1));
        // A pitch of -45 on x tips the nose up in Unity's convention, so the shot has nothing in
        // its path.
        WorldManager.instance.GetDrone().SetRotation(new Vector3(-45, 0, 0));
        Host.Run(0.1f);
        Vector3 from = WorldManager.instance.GetDrone().GetFirePosition();
        Fire(ui, Constants.Weapons.Explosive);
        Host.Run(0.1f);
        // A bullet 8 to 20 units out after 0.1 s means a speed of about 80 to 200 units per
        // second.
        Assert.InRange(Vector3.Distance(from, Object.FindObjectOfType<BulletController>().transform.position), 8f, 20f);
    }

    [Fact]
    public void ATurretWithAFixedAxisKeepsItsStartAngleOnIt() {
        Load();
        ShootingVechicle turret = Object.FindObjectOfType<ShootingVechicle>();
        // With the x-axis rotation off, the test waits 0.5 s. Local y must still read 180 and z 0,
        // compared to one decimal place.
        turret.gunRotateX = false;
        Host.Run(0.5f);
        Assert.Equal(180f, turret.transform.localEulerAngles.y, 1);
        Assert.Equal(0f, turret.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void AMissionWithoutAGameAreaGoesBackToTheMenu() {
        // This runs after Load has set Host.Scenes, so this reader wins. It strips the
        // gameAreaColliderController setting from Mission8's text only.
        Load(() => Host.Scenes = name => name == "Mission8" ? Scenes.Read(name).Replace("gameAreaColliderController=GameArea; ", "") : Scenes.Read(name));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTurretShootsTheDroneDownAndTheMissionFails() {
        var ui = Load();
        // After 2.5 s the turret must have hurt the drone, leaving the health fill strictly
        // between empty and full.
        Host.Run(2.5f);
        Assert.InRange(ui.health.fillAmount, 0.01f, 0.99f);
        Assert.True(RunUntil(() => WorldManager.instance.GetDrone() == null, 4f));
        Assert.False(WorldManager.instance.droneObject.activeSelf);
        // The failure text may take up to 1.1 s after the drone is lost.
        Host.Run(1.1f);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localizator.s("mission_failed"));
    }

    [Fact]
    public void DestroyingAllTargetsCompletesTheMissionAndTheMapShowsIt() {
        var ui = Load();
        float money = PlayerInfo.Get(PlayerInfo.Param.Money), premium = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);
        // Fire stays held while the drone turns from Tank1 to Tank2, so both kills come from one
        // press.
        Host.Press(ui.fireButton, Vector2.zero);
        foreach (string name in new[] { "Tank1", "Tank2" }) {
            GameObject tank = Scenes.Find(name);
            Aim(tank.transform.position);
            Assert.True(RunUntil(() => tank == null, 5f));
        }
        Host.Release(ui.fireButton, Vector2.zero);
        Host.Run(2.2f);
        Assert.True(ui.missionCompletePopup.activeSelf);
        Assert.Equal(MissionList.MissionState.Completed, MissionList.GetState(7));
        // Both kills and the completion together must pay 250. The mission's state is read under
        // index 7, the same number as the scene.
        Assert.Equal(money + 250, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.True(PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) > premium);

        ui.GoHangar();
        Host.Run(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Object.FindObjectOfType<WindowsManager>().ShowStage(false);
        Object.FindObjectOfType<WindowsManager>().ShowStage(false);
        Host.Run(0.1f);
        // Back in the menu, the map button named mission8 must show its Done mark.
        Assert.True(Scenes.Find("mission8").GetComponent<MapMissionButton>().Done.gameObject.activeSelf);
    }

    [Fact]
    public void FlyingOutOfTheGameAreaFailsAtOnce() {
        var ui = Load();
        IDrone drone = WorldManager.instance.GetDrone();
        // Placed at z 790, the drone must be past z 800 by the time the shooting controls hide,
        // which is within 1 s.
        drone.SetPosition(new Vector3(0, 40, 790));
        Assert.True(RunUntil(() => !ui.shootings.activeSelf, 1f));
        Assert.True(drone.GetPosition().z > 800);
        Host.Run(1f);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == Localizator.s("mission_failed"));
    }

    [Fact]
    public void ATreeHitByTheDroneOrAShotBreaks() {
        var ui = Load();
        GameObject shot = Scenes.Find("Tree1"), flown = Scenes.Find("Tree3");
        Aim(shot.transform.position);
        Host.Press(ui.fireButton, Vector2.zero);
        Assert.True(RunUntil(() => !shot.activeSelf, 2f));
        Host.Release(ui.fireButton, Vector2.zero);
        IDrone drone = WorldManager.instance.GetDrone();
        // The drone is set 20 units short of Tree3 on z and 10 above it, with zero rotation, and
        // must break it within 1 s.
        drone.SetPosition(flown.transform.position + new Vector3(0, 10, -20));
        drone.SetRotation(Vector3.zero);
        Assert.True(RunUntil(() => !flown.activeSelf, 1f));
        // At least two TreeExplosion clones are expected, one for each broken tree.
        Assert.True(Effects("TreeExplosion(Clone)") >= 2);
    }

    [Fact]
    public void TheFightLogsItsAnalytics() {
        string log = MenuTests.Log(() => Load());
        Assert.Contains("LevelStarted_Mission8", log);
        // The substring leaves out its first letter, so it matches whether that letter is upper or
        // lower case.
        Assert.Contains("mplitude", log);
    }

    [Fact]
    public void ObjectDiedCreditsATargetOnceAndNotAsAnEnemyToo() {
        Load();
        float money = PlayerInfo.Get(PlayerInfo.Param.Money), total = PlayerInfo.Get(PlayerInfo.Param.DestroyedTotal);
        VechicleController tank = Scenes.Find("Tank1").GetComponent<VechicleController>();
        // One hit of 20 must pay nothing yet. After three hits and a frame the tank is gone and
        // credited exactly once: 100 money and one more destroyed. The whole 100 goes to the
        // target bonus and none to the enemy bonus.
        tank.Hit(20);
        Assert.Equal(money, PlayerInfo.Get(PlayerInfo.Param.Money));
        tank.Hit(20);
        tank.Hit(20);
        Host.Run(0.1f);
        Assert.True(tank == null);
        Assert.Equal(money + 100, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(total + 1, PlayerInfo.Get(PlayerInfo.Param.DestroyedTotal));
        Assert.Equal(100, WorldManager.instance.bonuses.GetBonus(BonusesManager.MissionBonus.TARGETDESTROYED).money);
        Assert.Equal(0, WorldManager.instance.bonuses.GetBonus(BonusesManager.MissionBonus.ENEMY).money);
    }

    [Fact]
    public void AnObjectivePays50PremiumOnlyTheFirstTime() {
        // Runs twice: once fresh, and once with objective 0 of mission 7 already done. The 200
        // money is paid both times, but the 50 premium only in the first run, and the message
        // differs.
        foreach (bool before in new[] { false, true }) {
            var ui = Load(() => { if (before) MissionList.SetObjectiveComplete(7, 0); });
            float premium = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney), money = PlayerInfo.Get(PlayerInfo.Param.Money);
            Scenes.Find("Tower").GetComponent<BuildingController>().Hit(100);
            Host.Run(0.1f);
            Assert.Equal(premium + (before ? 0 : 50), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
            Assert.Equal(money + 200, PlayerInfo.Get(PlayerInfo.Param.Money));
            Assert.Equal(before ? MissionList.GetObjective(7, 0) + " 1/1" : Localizator.s("objective_complete"), ui.msg.text);
        }
    }

    [Fact]
    public void TheMissionRunsUntilItsTargetsAreGoneAndFailsWhenAllFriendsAre() {
        Host.Reset();
        var none = new List<GameObject>();
        Func<List<GameObject>, List<GameObject>, IMissionController> create = (targets, friends) =>
            IMissionController.createInstance(MissionInfo.Create(BaseManager.Mission.Destroy, targets, friends, new List<string>(), null));
        // Built right after the reset with no lists and no scene loaded, a Destroy mission with
        // nothing to track reports Running.
        Assert.Equal(MissionResult.Running, create(none, none).CheckMission());

        Load();
        GameObject target = new GameObject("Target"), friend = new GameObject("Friend");
        IMissionController mission = create(new List<GameObject> { target }, new List<GameObject> { friend });
        IMissionController byEnemies = create(none, none);
        Assert.Equal(MissionResult.Running, mission.CheckMission());
        Object.Destroy(friend);
        Host.Run(0.1f);
        // Losing the only friend fails the mission while the target still stands.
        Assert.Equal(MissionResult.Fail, mission.CheckMission());
        Object.Destroy(target);
        Host.Run(0.1f);
        // With the target also gone, the result becomes Complete even though the friend is lost,
        // so targets decide first.
        Assert.Equal(MissionResult.Complete, mission.CheckMission());

        Assert.Equal(MissionResult.Running, byEnemies.CheckMission());
        // A mission built with empty lists must complete only after every MapActiveObject on layer
        // 11 is hit for 100.
        foreach (MapActiveObject enemy in Object.FindObjectsOfType<MapActiveObject>().Where(o => o.gameObject.layer == 11))
            ((IDestroyableEnemy)enemy).Hit(100);
        Host.Run(0.1f);
        Assert.Equal(MissionResult.Complete, byEnemies.CheckMission());
    }

    [Fact]
    public void ADestroyedObjectDropsACardOnlyOutsideTutorialsAndTheDronePicksItUp() {
        // Scene 5 must drop no card even after 30 deaths of one enemy; scene 7 must drop at least
        // one. The loop ends with scene 7 loaded, so a card exists for the pickup below.
        foreach (int scene in new[] { 5, 7 }) {
            Load(null, scene);
            IDestroyableEnemy enemy = Object.FindObjectOfType<VechicleController>();
            for (int i = 0; i < 30; i++)
                WorldManager.instance.ObjectDied(enemy);
            Assert.Equal(scene == 7, Active<AddCard>() > 0);
        }
        int found = CardsList.GetFoundCards();
        AddCard card = Object.FindObjectOfType<AddCard>();
        WorldManager.instance.GetDrone().SetPosition(card.transform.position);
        // One frame after the drone is moved onto the card, the card must be gone and the found
        // count raised.
        Host.Run(0.1f);
        Assert.True(card == null);
        Assert.True(CardsList.GetFoundCards() > found);
    }

    [Fact]
    public void AnEMPStopsTheTurretsFireForAWhile() {
        var ui = Load(() => PlayerInfo.SetWeaponAmmo(Constants.Weapons.Electromagnet, 1));
        BuildingController tower = Scenes.Find("Tower").GetComponent<BuildingController>();
        Fire(ui, Constants.Weapons.Electromagnet);
        // Fired at 0 s, the tower is still disabled at 5 s, and no bullets exist and health is
        // full. By 10.5 s it is active again, so the effect lasts more than 5 s and at most 10.5
        // s.
        Host.Run(5f);
        Assert.True(tower.isDisabled);
        Assert.Equal(1f, ui.health.fillAmount);
        Assert.Equal(0, Active<BulletController>());
        Host.Run(5.5f);
        Assert.False(tower.isDisabled);
    }
}
