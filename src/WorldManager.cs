/*
 * Runs one mission scene from setup to end. Awake registers the static instance, resets player
 * defaults and game speed, builds the static hit and target layer masks and takes the starting
 * fuel. Start then finds or creates the camera, UI and drone, adds the weapon managers, places the
 * drone and builds the mission controller. It also gathers enemy vehicles and buildings, labels
 * targets and finally sets isReady. A coroutine asks the mission controller each second whether
 * the level is won or lost and routes to MissionComplete or MissionFail, which show UI after a
 * delay and log analytics. Scene objects report kills through ObjectDied, drone damage through
 * DroneHit and weapon fire through the Shot methods, which do nothing until Start has added their
 * managers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Dordevel;

public class WorldManager : BaseManager {

    /// <summary>
    /// Static, so it outlives the scene; Start sets it from whether an ITutorialContoller sits on
    /// this object, and while it is true ObjectDied drops no cards.
    /// </summary>
    public static bool isTutorial;

    public Transform startPosition;
    public MeshCollider terrainCollider;
    public GameAreaColliderController gameAreaColliderController;
    /// <summary>
    /// The drone, camera and UI may be left empty in the inspector; CheckMissionDrone, CheckCamera
    /// and CheckUI then find one in the scene or instantiate a prefab.
    /// </summary>
    public IDrone drone;
    public IDroneCamera droneCamera;
    public IFightUI fightUI;

    /// <summary>
    /// When set, Start points the tutorial highlight at the radar and HideHint removes it five
    /// seconds later.
    /// </summary>
    public bool needTargetHint;

    public Mission mission;
    /// <summary>
    /// When non-empty, only these objects get target labels and count as destroyed targets in
    /// ObjectDied; when empty, every enemy found in Start is labelled instead.
    /// </summary>
    public List<GameObject> targets;
    public List<GameObject> friends;
    /// <summary>
    /// Card pickups spawned this level; cards destroyed elsewhere stay in the list and compare
    /// equal to null in Unity, so loops over it skip null entries.
    /// </summary>
    public List<GameObject> cards;
    /// <summary>
    /// Parallel lists indexed the same way: objectives[i] is a substring matched against object
    /// names, objectivesCount[i] the kills needed and objectivesCompletedCount[i] the kills so far,
    /// so all three must be the same length.
    /// </summary>
    public List<string> objectives;
    public List<int> objectivesCount;
    public List<int> objectivesCompletedCount;

    public MissionAreaCollider missionZoneCollider;

    public float healthBonus;
    /// <summary>
    /// Counts targets killed in this scene only; TrackEvent reports it as "Destroyed" when the
    /// lifetime total is not asked for.
    /// </summary>
    private int targetsDestroyedAtLevel;

    ExplosionManager explosions;
    BulletsManager bullets;
    RocketManager rockets;
    BombManager bombs;
    EMPManager emps;
    MarkerManager markers;

    /// <summary>
    /// Filled once in Start from enemy vehicles and buildings; enemies holds the EnemyController
    /// components and enemiesGO their GameObjects, sorted nearest first.
    /// </summary>
    private List<EnemyController> enemies = new List<EnemyController>();
    private List<GameObject> enemiesGO = new List<GameObject>();

    VechicleController[] vechicles;
    BuildingController[] buildings;

    /// <summary>
    /// Built by OR-ing bits in Awake; because the same bits are OR-ed each time, reloading the
    /// scene leaves the static masks unchanged.
    /// </summary>
    public static int HitLayerMask;
    public static int TargetLayerMask;

    private bool isReady;

    /// <summary>
    /// Set in Awake, so the most recently awakened WorldManager is the one other objects reach.
    /// </summary>
    public static WorldManager instance { get; private set; }
    private FightUIController _fightUiController;

    /// <summary>
    /// Stays false until Start reaches its end, so it is also false when Start left early for the
    /// main window.
    /// </summary>
    public static bool IsReady()
    {
        if (instance == null)
            return false;
        return instance.isReady;
    }

    public GameObject droneObject { get; private set; }
    public GameObject cameraObject { get; private set; }
    public GameObject uiObject { get; private set; }
    public GameObject cardObject { get; private set; }
    public bool isMissionComplete { get; private set; }
    public IMissionController missionController { get; private set; }
    public ITutorialContoller tutorial { get; private set; }
    public BonusesManager bonuses { get; private set; }

    /// <summary>
    /// Cleared by the rewarded-video restart just before the reload and set back to true at the top
    /// of Start.
    /// </summary>
    public static bool resetAmmo     = true;
    public static bool pauseGameAtPopups = true;

    private void Awake()
    {
        instance = this;

        // Runs first so the fuel step below and Start read defaulted player data.
        PlayerInfo.SetDefaults();
        pauseGameAtPopups = true;
        // Restores normal game speed in case the time scale was changed when this scene loaded.
        Time.timeScale = 1;
        // Each "1 << n" adds layer n to the mask and the bare 1 adds layer 0; Physics calls given
        // these masks hit only those layers.
        HitLayerMask |= 1 << 12;
        HitLayerMask |= 1 << 9;
        HitLayerMask |= 1<<8;
        HitLayerMask |= 1 << 10;
        HitLayerMask |= 1 << 11;
        HitLayerMask |= 1 << 16;
        HitLayerMask |= 1;
        TargetLayerMask |= 1 << 8;	
        TargetLayerMask |= 1 << 11;
        TargetLayerMask |= 1;


		// Fuel is charged only on scenes past index 5; Mathf.Min keeps it from going negative,
		// e.g. fuelToStart 10 with 4 fuel left subtracts 4 and leaves 0.
		if (Constants.currentScene > 5) {
			float shouldAdd = Mathf.Min (Constants.fuelToStart, PlayerInfo.Get (PlayerInfo.Param.CurrentFuel));
			PlayerInfo.Add (PlayerInfo.Param.CurrentFuel,  -shouldAdd );
		}


        // Initialised here so it is ready before Start logs the level-start event.
        Analytics.Init();
    }

    /// <summary>
    /// Turns the UI's ammo array into "Ammo_" plus the Constants.Weapons name of each index, so the
    /// array order must match the enum order; index 0 takes the name of enum value 0.
    /// </summary>
    public Dictionary<string, object> GetAmmos()
    {
        int[] result = fightUI.GetAmmo();
        Dictionary<string, object> ammo = new Dictionary<string, object>();
        for (int i = 0; i < result.Length; ++i)
            ammo.Add("Ammo_" + ((Constants.Weapons)i).ToString(), result[i]);
        return ammo;
    }
    // Use this for initialization
    void Start()
    {
        resetAmmo = true;

        SoundManager.Play("fight_music", true, true);
        SoundManager.Play("drone", true, true);

        // The checks short-circuit, so the first failure skips the rest; the later code
        // dereferences the camera, UI and drone, so any failure sends the player back to the main
        // window's mission stage.
        if (!CheckCamera() || !CheckUI() || !CheckTerrain() || !CheckMissionArea() || !CheckMissionDrone())
        {
            GoToScene(Constants.Window.Main, Constants.Stage.Mission);
            return;
        }
        // Until these managers exist, ShotBullet, ShotRocket, MakeBomb, MakeEMP, ShotMarker and
        // StartPlane return without doing anything.
        bullets = this.transform.GetOrAddComponent<BulletsManager>();
        explosions = this.transform.GetOrAddComponent<ExplosionManager>();
        rockets = this.transform.GetOrAddComponent<RocketManager>();
        bombs = this.transform.GetOrAddComponent<BombManager>();
        emps = this.transform.GetOrAddComponent<EMPManager>();
        markers = this.transform.GetOrAddComponent<MarkerManager>();
        bonuses = new BonusesManager();
        // Loaded once here and reused as the prefab for every card that ObjectDied spawns.
        cardObject = Resources.Load("UI/Card") as GameObject;

        // Whether this is non-null changes the drone info passed below and sets isTutorial further
        // down.
        tutorial = this.GetComponent<ITutorialContoller>();

        // Layer 8 is in both HitLayerMask and TargetLayerMask as built in Awake.
        droneObject.layer = 8;

        _fightUiController = fightUI.GetComponent<FightUIController>();
        drone.InitDrone(PlayerInfo.GetDroneInfo(tutorial!=null),_fightUiController.BodyMove,_fightUiController.RotateMove);
        droneCamera.SetDrone(drone);
        droneCamera.SetFollowing(true);

        // Without a start position the drone and camera both sit at the world origin with no
        // rotation.
        if (startPosition == null)
        {
            drone.SetPosition(Vector3.zero);
            drone.SetRotation(Vector3.zero);
            droneCamera.SetPosition(Vector3.zero);
            droneCamera.SetRotation(Vector3.zero);
        }
        else
        {
            drone.SetPosition(startPosition.position);
            drone.SetRotation(startPosition.eulerAngles);
            droneCamera.SetPosition(startPosition.position);
            droneCamera.SetRotation(startPosition.eulerAngles);
        }

        // The mission controller is built from the inspector's targets, friends, objectives and
        // mission zone.
        missionController = IMissionController.createInstance(MissionInfo.Create(mission, targets, friends, objectives, missionZoneCollider));
        // Leaving the game area before the mission is complete ends it as a failure right away,
        // without waiting for the one-second CheckMission poll.
        gameAreaColliderController.SetOnMissionAreaLeaved(() =>
            {
                // Once the mission is complete, leaving the area does nothing.
                if (isMissionComplete)
                    return;
                drone.OnMissionAreaLeaved();
                SetFollowing(false);
                
                missionController.LevelFail();
                MissionFail();

            });

        // The area-leave callback reads the missionController field when it fires, so registering
        // it before this null check is harmless; a null controller sends the player back to the
        // menu.
        if (missionController != null)
        {
            missionController.LevelStarted();
            StartCoroutine("CheckMission");
        }
        else
        {
            GoToScene(Constants.Window.Main, Constants.Stage.Mission);
            return;
        }

        // Records a mission that already counts as complete, so MissionComplete returns early and
        // leaving the area is ignored.
        isMissionComplete = missionController.CheckMission() == MissionResult.Complete;

        // Enemy vehicles and buildings are moved to layer 11, which both layer masks include.
        vechicles = FindObjectsOfType<VechicleController>();

        foreach (var v in vechicles)
        {
            if (v.isEnemy)
            {
                enemies.Add(v.GetOrAddComponent<EnemyController>());
                v.gameObject.layer = 11;
                enemiesGO.Add(v.gameObject);
            }
        }

        buildings = FindObjectsOfType<BuildingController>();

        foreach (var v in buildings)
        {
            if (v.isEnemy)
            {
                enemies.Add(v.GetOrAddComponent<EnemyController>());
                v.gameObject.layer = 11;
                enemiesGO.Add(v.gameObject);
            }
        }



        // Sorts ascending by distance from this manager's transform, e.g. enemies 30 and 12 units
        // away end up in the order 12, 30.
        enemiesGO.Sort(delegate(GameObject c1, GameObject c2) { return Vector3.Distance(this.transform.position, c1.transform.position).CompareTo(Vector3.Distance(this.transform.position, c2.transform.position)); });

        SetTargetsLabels();

        fightUI.SetDrone(drone);

        // Passing true logs the lifetime destroyed total rather than this level's count.
        TrackEvent("LevelStarted_" + SceneManager.GetActiveScene().name, true);

        // The static flag is set on every scene start so a value left over from a tutorial scene
        // does not carry into a normal level.
        if (tutorial != null)
        {
            tutorial.Init();
            isTutorial = true;
        } else
            isTutorial = false;
        if (needTargetHint)
        {
            fightUI.GetTutorial().Show(fightUI.GetComponent<FightUIController>().radar.gameObject, Vector2.one * 1.5f, Localizator.s("tutorial_targets"), TutorialHighlight.Direction.FromRight);
            StartCoroutine("HideHint");
        }

       
        SetControl();

        isReady = true;
    }

    public void SetControl()
    {
        // The "accel" preference defaults to 1, so tilt control is used unless 0 was stored;
        // exactly one of the joystick and the accelerometer control is shown.
        bool useAccel = !(PlayerPrefs.GetInt("accel", 1) == 0);
        fightUI.GetJoystick().gameObject.SetActive(!useAccel);
        fightUI.GetAccel().gameObject.SetActive(useAccel);
    }

    /// <summary>
    /// Started by name in Start when needTargetHint is set; hides the radar highlight after five
    /// seconds.
    /// </summary>
    private IEnumerator HideHint() 
    {
       
        yield return new WaitForSeconds(5f);
        fightUI.GetTutorial().Hide();

    }

    private void OnDestroy()
    {

    }

    public void GoHangar()
    {
        // The health bonus is only for a rewarded restart; going to the hangar clears it so the
        // next level starts without it.
        restartHealthBonus = false;
        GoToScene(Constants.Window.Main, Constants.Stage.Hangar);
    }

    /// <summary>
    /// Static so it survives the scene reload that RestoreRestart triggers.
    /// </summary>
    public static bool restartHealthBonus;

    /// <summary>
    /// The scene reloads only inside the ad's completion callback; with no ad ready the player sees
    /// a notice and nothing else changes.
    /// </summary>
    public void RestoreRestart() 
    {
        if (AdData.isVideoAdReady)
        {
            AdData.ShowVideoAd("restart_level", item =>
                {
                    restartHealthBonus = true;
                    resetAmmo = false;
                    RestartScene();
                });
        }
        else
        {
            VideoAdNotReady.Show();
            Debug.Log("Not ready");
        }
    }

    IEnumerator CheckMission()
    {
        // Polls once a second. A completed mission clears uncollected cards before
        // MissionComplete; a failed one calls LevelFail before MissionFail. Either ends the loop
        // after the final wait.
        bool isMissionEnds = false;
        while (!isMissionEnds)
        {
            if (missionController != null && missionController.CheckMission() == MissionResult.Complete)
            {
                AddCard[] cards = FindObjectsOfType<AddCard>();
                foreach (AddCard card in cards)
                    Destroy(card.gameObject);

                MissionComplete();
                isMissionEnds = true;
            }
            if (missionController != null && missionController.CheckMission() == MissionResult.Fail)
            {
                missionController.LevelFail();
                isMissionEnds = true;

                MissionFail();
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Builds the analytics payload from level id, money, premium money and fuel, then either the
    /// lifetime or the per-level destroyed count, then the ammo entries.
    /// </summary>
    private void TrackEvent(string name, bool destroyedTotal = false)
    {
        Dictionary<string, object> levelInfo = new Dictionary<string, object>();
        levelInfo.Add("Id", Constants.currentScene);
        levelInfo.Add("Money", PlayerInfo.Get(PlayerInfo.Param.Money));
        levelInfo.Add("Premium", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        levelInfo.Add("Fuel", PlayerInfo.Get(PlayerInfo.Param.CurrentFuel));
        if (destroyedTotal)
            levelInfo.Add("DestroyedTotal", PlayerInfo.Get(PlayerInfo.Param.DestroyedTotal));
        else
            levelInfo.Add("Destroyed", targetsDestroyedAtLevel);

        // Ammo keys all start with "Ammo_", so Dictionary.Add here does not collide with the keys
        // added above.
        foreach (KeyValuePair<string, object> pair in GetAmmos())
        {
            levelInfo.Add(pair.Key, pair.Value);
        }
        Analytics.LogEvent(name, levelInfo);

    }
    /// <summary>
    /// Waits before showing the win screen, then saves the mission as complete and every objective
    /// whose kill count exactly equals its target, e.g. 3 of 3 is saved but 2 of 3 is not.
    /// </summary>
    IEnumerator ShowMissionComplete(float time = 1)
    {
        yield return new WaitForSeconds(time);
        fightUI.ShowMissionComplete();

        MissionList.SetComplete(Constants.currentScene);

        for (int i = 0; i < objectivesCount.Count; ++i)
        {
            if (objectivesCompletedCount[i] == objectivesCount[i])
                MissionList.SetObjectiveComplete(Constants.currentScene, i);
        }

        TrackEvent("MissionComplete_" + SceneManager.GetActiveScene().name);

    }
    IEnumerator ShowMissionFail()
    {
        yield return new WaitForSeconds(1);
        fightUI.ShowMissionFail();
        TrackEvent("MissionFail_" + SceneManager.GetActiveScene().name);
    }
    

    public void MissionFail()
    {
        // Stops any pending ShowMissionFail by name before starting a new one, so a second failure
        // restarts the one-second delay instead of showing the fail screen twice.
        this.StopCoroutine("ShowMissionFail");
        this.StartCoroutine("ShowMissionFail");
        
    }

    /// <summary>
    /// The isMissionComplete guard means LevelComplete and the bonus calculation run once per
    /// level; forceImmediately shortens the delay before the win screen from 1 to 0.1 seconds.
    /// </summary>
    public void MissionComplete(bool forceImmediately = false)
    {
        if (isMissionComplete)
            return;
        
            
        isMissionComplete = true;

        missionController.LevelComplete();

        bonuses.Calculate();

        if (forceImmediately)
        {
            StopCoroutine(ShowMissionComplete());
            StartCoroutine(ShowMissionComplete(0.1f));
        }
        else
        {
            StopCoroutine(ShowMissionComplete());
            StartCoroutine(ShowMissionComplete());
        }
    }


    public IDrone GetDrone()
    {
        return drone;
    }

    public List<EnemyController> GetEnemies()
    {
        return enemies;
    }

    public List<GameObject> GetEnemiesGO()
    {
        return enemiesGO;
    }

    public VechicleController[] GetVechicles()
    {
        return vechicles;
    }

    public BuildingController[] GetBuildings()
    {
        return buildings;
    }

    /// <summary>
    /// Compares object references, so only the exact objects in targets count, not copies or
    /// children.
    /// </summary>
    public bool IsTarget(GameObject go)
    {
        foreach (var g in targets)
            if (go == g)
                return true;
        return false;
    }

    /// <summary>
    /// Returns the index of the first objective whose text appears in the object's name, or -1;
    /// with objectives "Truck" and "Tank", an object named "Tank_03" gives 1. string.Contains is
    /// case-sensitive.
    /// </summary>
    public int IsObjective(GameObject go)
    {
        for(int i = 0; i < objectives.Count; ++i)
        {
            if (go.name.Contains(objectives[i]))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Destroyed entries are skipped, so an object whose controller was destroyed no longer counts
    /// as an enemy.
    /// </summary>
    public bool IsEnemy(GameObject go)
    {
        foreach (var g in enemies)
            if (null != g && go == g.gameObject)
                return true;
        return false;
    }

    /// <summary>
    /// A destroyed target adds to the totals, pays its price and shows a message; anything else may
    /// advance an objective and, if it is an enemy, pays its price. Outside tutorials both targets
    /// and enemies can drop a card.
    /// </summary>
    public void ObjectDied(IDestroyableEnemy v)
    {
        if (IsTarget(v.GetGameObject()))
        {
            if (!isTutorial)
            {
                Vector3 pos = v.GetGameObject().transform.position;
                // Cards from vehicles spawn 10 units higher.
                if (v.GetGameObject().GetComponent<VechicleController>())
                    pos.y += 10;

                // CreateCard signals "no card" with -1 in either part of the pair, and then
                // nothing is spawned.
                KeyValuePair < int , int > card = CardsWindow.CreateCard(false, false);
                if (card.Key != -1 && card.Value != -1)
                {
                    GameObject card_Obj = Instantiate(cardObject, pos, Quaternion.identity);
                    card_Obj.GetComponent<AddCard>().Init(card);
                    cards.Add(card_Obj);
                    // Every card still alive is labelled again after each spawn, not only the new
                    // one.
                    if (cards.Count > 0)
                    {
                        foreach (GameObject g in cards)
                            if (g != null)
                                fightUI.AddLabel(g, false, true, false);
                    }
                }
            }
            PlayerInfo.Add(PlayerInfo.Param.DestroyedTotal, 1);
            targetsDestroyedAtLevel++;
            bonuses.AddBonus(BonusesManager.MissionBonus.TARGETDESTROYED, PlayerInfo.Param.Money, v.GetPrice());
            fightUI.SetKill("+" + v.GetPrice(), PlayerInfo.Param.Money, v.GetGameObject().transform.position);
            SoundManager.Play("target_destroyed", false, true);
            fightUI.SetMessage(Localizator.s("target_destroyed"));
             Invoke("HideUIMessage", 2);
        }
        else
        {
            int objective = IsObjective(v.GetGameObject());
            if (objective >= 0)
            {
                ++objectivesCompletedCount[objective];
                // The 50 premium-currency bonus fires only on the kill that brings the count
                // exactly to the target, and only if the saved record does not already mark this
                // objective complete. With a target of 3, the third kill pays; other kills show
                // progress such as "2/3".
                if (MissionList.GetObjectiveComplete(Constants.currentScene, objective) <= 0 && 
                    objectivesCompletedCount[objective] == objectivesCount[objective])
                {
                    bonuses.AddBonus(BonusesManager.MissionBonus.GOLDENWINGS, PlayerInfo.Param.PremiumMoney, 50);
                    fightUI.SetKill("+50", PlayerInfo.Param.PremiumMoney, v.GetGameObject().transform.position);
                    fightUI.SetMessage(Localizator.s("objective_complete"));
                    Invoke("HideUIMessage", 2);
                }
                else
                {
                    fightUI.SetMessage(MissionList.GetObjective(Constants.currentScene, objective) + " " + instance.objectivesCompletedCount[objective] + "/" + instance.objectivesCount[objective]);
                     Invoke("HideUIMessage", 1);
                }
                    
                fightUI.UpdateUI();
            }

            // A non-target enemy pays its price whether or not it also counted toward an
            // objective; towers also raise their card by 10 units.
            if (v.IsEnemy())
            {

                if (!isTutorial)
                {
                    Vector3 pos = v.GetGameObject().transform.position;
                    if (v.GetGameObject().GetComponent<VechicleController>() || v.GetGameObject().GetComponent<MachineGunTower>())
                        pos.y += 10;
                    KeyValuePair<int, int> card = CardsWindow.CreateCard(false, false);
                    if (card.Key != -1 && card.Value != -1)
                    {
                        GameObject card_Obj = Instantiate(cardObject, pos, Quaternion.identity);
                        card_Obj.GetComponent<AddCard>().Init(card);
                        cards.Add(card_Obj);
                        if (cards.Count > 0)
                        {
                            foreach (GameObject g in cards)
                                if (g != null)
                                    fightUI.AddLabel(g, false, true, false);
                        }
                    }
                }
                bonuses.AddBonus(BonusesManager.MissionBonus.ENEMY, PlayerInfo.Param.Money, v.GetPrice());
                fightUI.SetKill("+" + v.GetPrice(), PlayerInfo.Param.Money, v.GetGameObject().transform.position);

            }

        }
    }
    /// <summary>
    /// Called through Invoke by name from several places to clear the on-screen message.
    /// </summary>
    private void HideUIMessage()
    {
        fightUI.SetMessage(null);
    }

    /// <summary>
    /// Unity's null check is true for destroyed objects, so this counts only enemies still alive.
    /// </summary>
    public int GetLiveEnemiesCount()
    {
        int result = 0;
        foreach (var c in enemies)
            if (c != null)
                ++result;
        return result;
    }

    /// <summary>
    /// Targets get the default label style; with no targets every enemy is labelled, and friends
    /// get labels with the second argument false.
    /// </summary>
    public void SetTargetsLabels()
    {
        if (targets.Count > 0)
        {
            foreach (var target in targets)
                fightUI.AddLabel(target);
        }
        else
        {
            foreach (var target in enemies)
                fightUI.AddLabel(target.gameObject);
        }

        if (friends.Count > 0)
            foreach (var friend in friends)
                fightUI.AddLabel(friend, false);

    }

  

    private bool CheckTerrain()
    {
        bool result = true;
        if (terrainCollider == null)
        {
            Debug.LogError("There are no terrain!");
            result = false;
        }
        return result;
    }

    private bool CheckMissionArea()
    {
        bool result = true;
        if (gameAreaColliderController == null)
        {
            Debug.LogError("There are no level area in scene!");
            result = false;
        }
        else
        {
            // A game area that exists is moved onto layer 14.
            gameAreaColliderController.gameObject.layer = 14;
        }
        return result;
    }

    /// <summary>
    /// Uses the inspector drone, else one in the scene, else spawns the mech prefab and colours it
    /// from the "currentdrone" value: 7 picks the red material, 8 the gold one, anything else the
    /// normal one.
    /// </summary>
    private bool CheckMissionDrone()
    {
        bool result = true;
        if (drone == null)
        {
            drone = FindObjectOfType<IDrone>();
            if (drone == null)
            {
                droneObject = Instantiate(Resources.Load("Drone/Mech") as GameObject);
                drone = droneObject.transform.GetOrAddComponent<IDrone>();
                DroneController droneController = droneObject.GetComponent<DroneController>();
                // Equals on 7f needs the stored float to be exactly 7.
                if (PlayerInfo.Get("currentdrone").Equals(7f))
                {
                    foreach (var mesh in droneController.MechRenderers)
                    {
                        mesh.material = droneController.RedMaterial;
                    }
                }
                else if (PlayerInfo.Get("currentdrone").Equals(8f))
                {
                    foreach (var mesh in droneController.MechRenderers)
                    {
                        mesh.material = droneController.GoldMaterial;
                    }
                }
                else
                {
                    foreach (var mesh in droneController.MechRenderers)
                    {
                        mesh.material = droneController.NormalMaterial;
                    }
                }

                if (droneObject == null)
                {
                    Debug.LogError("There are no dron in scene!");
                    result = false;
                }
            }
        }
        // Whichever path found the drone, droneObject is taken from it here.
        droneObject = drone.gameObject;
        return result;
    }

    /// <summary>
    /// With no camera assigned, every camera in the scene is destroyed before the drone camera
    /// prefab is spawned, so only the new camera renders.
    /// </summary>
    private bool CheckCamera()
    {
        bool result = true;
        if (droneCamera == null)
        {
            Camera[] cameras = FindObjectsOfType<Camera>();
            foreach (Camera c in cameras)
                Destroy(c.gameObject);
            cameraObject = Instantiate(Resources.Load("Drone/DroneCamera") as GameObject);
            droneCamera = cameraObject.transform.GetOrAddComponent<IDroneCamera>();
            if (cameraObject == null)
            {
                Debug.LogError("There are no camera in scene!");
                result = false;
            }
        }
        cameraObject = droneCamera.gameObject;
        return result;
    }


    /// <summary>
    /// Same lookup order as the drone: the inspector, then the scene, then the prefab.
    /// </summary>
    private bool CheckUI()
    {
        bool result = true;
        if (fightUI == null)
        {
            fightUI = FindObjectOfType<IFightUI>();
            if (fightUI == null)
            {
                uiObject = Instantiate(Resources.Load("Drone/FightUI") as GameObject);
                fightUI = uiObject.transform.GetOrAddComponent<IFightUI>();
                if (uiObject == null)
                {
                    Debug.LogError("There are no UI in scene!");
                    result = false;
                }
            }
        }
        uiObject = fightUI.gameObject;
        return result;
    }

    public void MakeExplosion(ExplosionManager.Explosion explosion, Vector3 pos, Vector3 scale)
    {
        explosions.Explode(explosion, pos, scale);
    }

    /// <summary>
    /// MakeDamage returns the health left; exactly 0 crashes the drone at its current position, and
    /// the UI is refreshed either way.
    /// </summary>
    public void DroneHit(float value)
    {
        if (drone != null)
        {
            float healthLeft = drone.MakeDamage(value);
            SoundManager.Play("tank_damage", false, true);
            if (healthLeft == 0)
                DroneCrashed(drone.GetPosition());
            fightUI.UpdateUI();
        }
    }

    /// <summary>
    /// With inTarget the cloud appears within 1 unit sideways and 2 units ahead of the drone;
    /// otherwise within 5 units sideways, 2 up or down, and 5 units ahead.
    /// </summary>
    public void DroneCloudExplosion(bool inTarget = false)
    {
        if (GetDrone() != null)
        {
            if (inTarget)
                MakeExplosion(ExplosionManager.Explosion.Cloud, GetDrone().GetPosition() + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)) + GetDrone().transform.forward * 2, Vector3.one);
            else
                MakeExplosion(ExplosionManager.Explosion.Cloud, GetDrone().GetPosition() 
                              + new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-5f, 5f)) 
                              + GetDrone().transform.forward * 5, 
                              Vector3.one);
        }
    }

    /// <summary>
    /// Setting drone to null makes later hits and crashes do nothing. A crash while the mission is
    /// still running fails it; a crash after the mission ended clears the uncollected cards.
    /// </summary>
    public void DroneCrashed(Vector3 pos)
    {
        if (drone != null)
        {
            SetFollowing(false);
            droneObject.SetActive(false);
            drone = null;
            MakeExplosion(ExplosionManager.Explosion.Big, pos, Vector3.one);
            if (missionController != null && missionController.CheckMission() == MissionResult.Running)
            {
                missionController.LevelFail();
                MissionFail();
            }
            else
            {
                AddCard[] cards = FindObjectsOfType<AddCard>();
                foreach (AddCard card in cards)
                    Destroy(card.gameObject);
            }
        }
    }

    /// <summary>
    /// Camera following and player controls are always switched together.
    /// </summary>
    public void SetFollowing(bool follow)
    {
        if (!follow)
        {
            droneCamera.SetFollowing(false);
            fightUI.SetControlEnabled(false);
        }
        else
        {
            droneCamera.SetFollowing(true);
            fightUI.SetControlEnabled(true);
        }
    }

    /* Guns */

    public void ShotBullet(Vector3 from, Vector3 direction, float damage, int layer = 9, bool small = true, bool isExplosive = false, bool isTower = false, bool shotGun = false, float speed = 300f)
    {
        // Returns before Start has added the bullet manager; the homing shot passes the shotGun
        // flag, the straight shot does not.
        if (bullets == null) return;
        // Bullets home on the camera's locked target unless a tower fired or the rotate control is
        // in use. A free-flight shotgun pellet keeps the spread its caller gave its direction.
        if (droneCamera.isTarget() != null && !isTower && !_fightUiController.RotateMove.isUse) //если прицелились во что то
            bullets.Shot(from, droneCamera.isTarget().transform, damage, layer, small, isExplosive, shotGun, speed);
        else
            bullets.Shot(from, direction, damage, layer, small, isExplosive, speed);
    }

    /* Rockets */
    public void ShotRocket(Vector3 from, Vector3 direction, float damage, int layer = 9)
    {
        if (rockets == null) return;
        // With a locked target the rocket homes on it and is also given the launch direction;
        // otherwise it flies straight.
        if (droneCamera.isTarget() != null)
            rockets.Shot(from, droneCamera.isTarget().transform, direction, damage, layer);
        else
            rockets.Shot(from, direction, damage, layer);
    }

    /// <summary>
    /// Lets a caller pick the rocket's target directly instead of using the camera's locked one.
    /// </summary>
    public void ShotRocket(Vector3 from, Transform targetGO, Vector3 direction, float damage, int layer = 9)
    {
        if (rockets == null) return;
        rockets.Shot(from, targetGO, direction, damage, layer);
    }

    public void MakeBomb(Transform from)
    {
        if (bombs == null) return;
        // The bomb manager receives the transform itself rather than a position.
        bombs.Shot(from);
    }

    public void MakeEMP(Vector3 from)
    {
        if (emps == null) return;
        emps.Shot(from);
    }

    public void ShotMarker(Vector3 from, Vector3 direction)
    {
        if (markers == null) return;
        markers.Shot(from, direction);
    }

    /// <summary>
    /// Hands the marker manager a destination and a marker object; like the shots, it does nothing
    /// before Start.
    /// </summary>
    public void StartPlane(Vector3 to, GameObject marker)
    {
        if (markers == null) return;
        markers.StartPlane(to, marker);
    }

    /// <summary>
    /// Shows a message and schedules HideUIMessage after timeout seconds.
    /// </summary>
    public void SetMessage(string message, int timeout = 2)
    {
        fightUI.SetMessage(message);
        Invoke("HideUIMessage", timeout);
    }
}
