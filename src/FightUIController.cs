/*
 * Runs the in-fight touch HUD for the drone: the fire buttons, weapon cycling, ammo counts and
 * refills, the aiming cross, auto-rocket target locking, the mission and objective texts, labels
 * on tracked objects and kill rewards. SetDrone must run first, because it caches components,
 * reads the stored ammo, wires pointer events on both fire buttons to the drone's WeaponController
 * and builds the mission text rows. After that, Update moves the cross and runs the lock timer
 * every frame, and FixedUpdate refreshes the mission counters. SpendAmmo, SetWeapon and
 * SwitchWeaponReal keep choosenWeaponId, choosenWeapon and the two ammo arrays in step, and each
 * ends in UpdateAmmo or UpdateUI to redraw. Pausing works by setting Time.timeScale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CnControls;
using Dordevel;
using UnityStandardAssets.ImageEffects;

	public class FightUIController : IFightUI
	{
		[Tooltip("Джойстик управления")]
		public SimpleJoystick joystick;
		[Tooltip("Управление акселерометром")]
		public AccelerometerControl accel;
		[Tooltip("Кнопка выстрела из пулемета")]
		public GameObject fireButton;
		[Tooltip("Кнопка выстрела из супер-оружия")]
		public GameObject otherWeaponButton;
		[Tooltip("Кнопка смены оружия")]
		public GameObject switchWeapon;
		[Tooltip("Покупка патронов за премиум")]
		public GameObject refillIcon;
		/// <summary>
		/// Shows the current weapon's weaponCursors sprite beside the special button while that
		/// weapon can fire, and is hidden whenever the refill icon is shown.
		/// </summary>
		public Image shotAddIcon;
		[Tooltip("Можно ли на этом уровне докупать патроны")]
		public bool canRefillAtLevel;
		[Tooltip("Иконка оружия")]
		public Image switchWeaponIcon;
		[Tooltip("Кол-во патронов")]
		public Text ammoCountText;
		[Tooltip("Progress здоровья")]
		public Image health;
		[Tooltip("Прицел самолета")]
		public RectTransform cross;
		private Image crossImage;
		[Tooltip("Кнопка смены камеры")]
		public GameObject toggleCam;
		public TrainCabine cabine;
		[Tooltip("Расстояние")]
		public Text distanceText;
		[Tooltip("Миссия")]
		public Text missionText;
		[Tooltip("Текстовое поле, куда выводится сообщение")]
		public Text msg;
		[Tooltip("Экран туториала")]
		public TutorialHighlight tutorial;
		public GameObject missionCompletePopup;
		
		/// <summary>
		/// Both arrays are indexed by weapon id. A null weaponCursors entry makes the cross fall
		/// back to entry 0 and hides shotAddIcon.
		/// </summary>
		public Sprite[] weaponButtons;
		public Sprite[] weaponCursors;
		public GameObject shootings;
		public GameObject healthAll;
		public GameObject missionInfo;

		/// <summary>
		/// These two fields are always set together, as the int and enum forms of the same weapon.
		/// Id 0 counts as usable even with no ammo.
		/// </summary>
		private int choosenWeaponId;
		private Constants.Weapons choosenWeapon;
		private EventTrigger triggerMachineGun;
		private EventTrigger triggerOtherWeapon;
		/// <summary>
		/// There is one slot per enum value, indexed by the (int) cast, so the enum values must run
		/// from 0 without gaps. ammoCount holds the live count. initAmmoCount holds the count read
		/// by ReadAmmo, and it decides which weapons stay in the switch cycle and whether refills
		/// are offered, even after the ammo runs out.
		/// </summary>
		private int[] ammoCount = new int[System.Enum.GetValues(typeof(Constants.Weapons)).Length];
		private int[] initAmmoCount = new int[System.Enum.GetValues(typeof(Constants.Weapons)).Length];
		private IDrone drone;
		private WeaponController droneFire;

		private List<GameObject> targets;
		public GameObject enemyLabelTpl;
		public GameObject friendLabelTpl;
		public GameObject autotargetLabelTpl;
		public RadarController radar;

		/// <summary>
		/// Squared so the lock search can compare sqrMagnitude values with no square root. It is
		/// filled in SetDrone from maxLockDistance.
		/// </summary>
		private float maxLockDistanceSqr;
		public float maxLockDistance;
		/// <summary>
		/// Holds the Time.time at which the lock on `locked` completes. A value of 0 means no lock
		/// is in progress.
		/// </summary>
		private float unlockTime;
		private GameObject locked;
		public Image lockerCursor;
		RectTransform lockerCursorRT;

		private Text MissionTargetsText;
		private List<Text> ObjectivesText;

		public AccelCalibrate AccelCalibrate;

		public FightInventoryPanel FightInventoryPanel;
		public PersMove BodyMove;
		public PersMove RotateMove;

		public Image SpecialShootShadow;
		
		public RefillWindow RefillWindow;
		public Transform KillTextParent;
		/// <summary>
		/// A ring of reusable kill popups. _moneyKillIndex is the slot where SetKill starts its
		/// next search.
		/// </summary>
		private KillTextObject[] _moneyKillObjects;
		private int _moneyKillIndex = 0;

		/// <summary>
		/// True until the special-shot hint has been finished, which is stored in PlayerPrefs.
		/// _specialShotCounter counts special shots only while this is true.
		/// </summary>
		private bool _specialShotTutorial;
		private int _specialShotCounter;
		private MechPhysics _mechPhysics;
		private Vector2 CENTER_SCREEN;
		private Constants.Weapons? weaponBeforeBottomCam;

		/// <summary>
		/// Reloads both arrays from PlayerInfo and shows the switch button if any weapon has stock;
		/// this method never hides that button. The special button stays hidden until UpdateAmmo
		/// shows it again.
		/// </summary>
		public override void ReadAmmo() {
			otherWeaponButton.SetActive(false);
			for (int i = 0; i < initAmmoCount.Length; i++) {
				initAmmoCount[i] = PlayerInfo.GetWeaponAmmo((Constants.Weapons)i, false);
				ammoCount[i] = initAmmoCount[i];
				if (initAmmoCount[i] > 0) {
					switchWeapon.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Order matters here. The cursor and cross components are cached before anything calls
		/// UpdateUI. droneFire is set before the listeners are added, because they read it at press
		/// time. ReadAmmo runs before SwitchWeaponReal so the cycle sees the stock.
		/// </summary>
		public override void SetDrone(IDrone drone) {
			
			maxLockDistanceSqr = maxLockDistance * maxLockDistance;
			
			lockerCursorRT = lockerCursor.GetComponent<RectTransform>();
			crossImage = cross.GetComponent<Image>();
			
			_specialShotTutorial = PlayerPrefs.GetInt("SpecialShotTutorial", 0) != 1;
			
			SetMessage(null);
			tutorial.Hide();
			missionCompletePopup.SetActive(false);

			// Converts the screen centre into canvas units. For example, 1920x1080 at canvas scale
			// 2 gives (480, 270).
			CENTER_SCREEN = new Vector2(Screen.width / 2 / transform.localScale.x, Screen.height / 2 / transform.localScale.y);
			
			this.drone = drone;
			drone.SetJoystick(this);
			_mechPhysics = drone.GetComponent<MechPhysics>();
			
			droneFire = drone.GetMachineGun();
			droneFire.SetUI(this);
			ReadAmmo();

			// GetOrAddComponent reuses an existing EventTrigger, and triggers.Add appends to it,
			// so each SetDrone call adds another pair of entries.
			triggerMachineGun = fireButton.transform.GetOrAddComponent<EventTrigger>();
			var pointerDown = new EventTrigger.Entry();
			pointerDown.eventID = EventTriggerType.PointerDown;
			pointerDown.callback.AddListener((eventData) => { droneFire.OnFireDown();  return;});
			triggerMachineGun.triggers.Add(pointerDown);
			var pointerUp = new EventTrigger.Entry();
			pointerUp.eventID = EventTriggerType.PointerUp;
			pointerUp.callback.AddListener((eventData) => { droneFire.OnFireUp(); return;});
			triggerMachineGun.triggers.Add(pointerUp);

			triggerOtherWeapon = otherWeaponButton.transform.GetOrAddComponent<EventTrigger>();
			var specialPointerDown = new EventTrigger.Entry();
			specialPointerDown.eventID = EventTriggerType.PointerDown;
			specialPointerDown.callback.AddListener((eventData) => {
				// A press fires when the current weapon has ammo or is weapon 0. RocketAuto fires
				// only once unlockTime is set and reached, meaning the same vehicle stayed under
				// the cross for the 2 seconds that Update counts. The locked transform is passed
				// for every weapon and may be null.
				if (ammoCount[choosenWeaponId] > 0 || choosenWeaponId == 0) {
					// автонаведение ракет
					if (choosenWeapon != Constants.Weapons.RocketAuto || ((Time.time >= unlockTime) && unlockTime > 0)) {
						droneFire.OnFireDownSpec(choosenWeapon, (locked != null) ? locked.transform : null);
						// On the third special shot while the hint is pending, the game pauses and
						// points at the switch button. SwitchWeaponReal closes this step.
						if (_specialShotTutorial) {
							_specialShotCounter++;

							if (_specialShotCounter == 3) {
								PauseGame();

								WorldManager.instance.StopCoroutine("HideHint");
								tutorial.Hide();
								tutorial.Show(switchWeapon, new Vector2(0.6f, 0.6f), Localizator.s("tutor_special_shot"), TutorialHighlight.Direction.FromTop);
							} 
						}
					} else if (choosenWeapon == Constants.Weapons.RocketAuto && droneFire.SpecialShotReady <= 0) {
						// если ракета не готова - обычный выстрел
						droneFire.OnFireDownSpec(Constants.Weapons.RocketSimple);
						// Runs when there is no finished lock and SpecialShotReady <= 0: a simple
						// rocket is fired. Because SpendAmmo subtracts its count, -1 raises
						// RocketSimple by one and +1 lowers RocketAuto by one.
						WorldManager.instance.fightUI.SpendAmmo(Constants.Weapons.RocketSimple, -1);
						WorldManager.instance.fightUI.SpendAmmo(Constants.Weapons.RocketAuto, +1);
					}
				} else if (ammoCount[choosenWeaponId] <= 0 && canRefillAtLevel) {
					// An empty weapon opens the paid refill only on levels that allow it.
					// Otherwise the press does nothing.
					ShowRefillDialog();
				} 
				return;
			});
			triggerOtherWeapon.triggers.Add(specialPointerDown);
			var specialPointerUp = new EventTrigger.Entry();
			specialPointerUp.eventID = EventTriggerType.PointerUp;
			// Release passes the weapon that is chosen at release time.
			specialPointerUp.callback.AddListener((eventData) => { droneFire.OnFireUpSpec(choosenWeapon); return; });
			triggerOtherWeapon.triggers.Add(specialPointerUp);

			// The key is built from currentScene + 1, so scene 0 reads "mission_descr1".
			missionText.text = Localizator.s("mission_descr" + (Constants.currentScene + 1)).ToUpper();
			var missionDescr = string.Empty;

			// In a Destroy mission with no friends, destroyed targets are the null entries in
			// targets; 5 targets with 2 gone gives "2/5". With friends, the count of live allies
			// is shown instead.
			if ( WorldManager.instance.mission == WorldManager.Mission.Destroy && WorldManager.instance.friends.Count == 0 ) {
				missionDescr += Localizator.s("TARGETDESTROYED") + " : ";
				missionDescr += WorldManager.instance.targets.Count(x => x == null) + "/" + WorldManager.instance.targets.Count;
			}

			if ( WorldManager.instance.mission == WorldManager.Mission.Destroy && WorldManager.instance.friends.Count != 0 ) {
				if (missionDescr != string.Empty) {
					missionDescr += '\n';
				}

				missionDescr += Localizator.s("allies_remain") + " : ";
				missionDescr += WorldManager.instance.friends.Count(x => x != null) + "/" + WorldManager.instance.friends.Count;
			}

			// The counter line gets its own copy of missionText only if there is text for it.
			// FixedUpdate refreshes it while that copy exists.
			if (missionDescr != string.Empty) {
				MissionTargetsText = Instantiate(missionText, missionText.transform.parent);
				MissionTargetsText.text = missionDescr;
			}

			// Row 0 is a header and row i + 1 holds objective i. This is why FixedUpdate writes to
			// i + 1 and checks Count > 1.
			if (WorldManager.instance.objectives.Count > 0) {
				ObjectivesText = new List<Text>();
				ObjectivesText.Add(Instantiate(missionText, missionText.transform.parent));
				ObjectivesText[0].text = (Localizator.s("mission_objective") + ":").ToUpper();
			}

			for(int i = 0; i < WorldManager.instance.objectives.Count; i++) {
				// An objective counts as done when its completed count equals its required count.
				// It then shows the completed text instead of "n/m".
				if(WorldManager.instance.objectivesCompletedCount[i] == WorldManager.instance.objectivesCount[i]) {
					missionDescr = MissionList.GetObjective(Constants.currentScene, i) + " " + Localizator.s("mission_completed");
				} else {
					missionDescr = MissionList.GetObjective(Constants.currentScene, i) + " " + WorldManager.instance.objectivesCompletedCount[i] + "/" + WorldManager.instance.objectivesCount[i];
				}
				ObjectivesText.Add(Instantiate(missionText, missionText.transform.parent));
				ObjectivesText[i + 1].text = missionDescr;
			}

			// On the first call choosenWeaponId is 0, so this picks the first stocked weapon after
			// 0, or stays on 0 if none has stock.
			SwitchWeaponReal();
			
			AccelCalibrate.Calibrate();
			
			// Collects the popups from the children of KillTextParent and restarts the ring at
			// slot 0.
			_moneyKillObjects = KillTextParent.GetComponentsInChildren<KillTextObject>();
			_moneyKillIndex = 0;
			foreach (var killTextObject in _moneyKillObjects) {
				killTextObject.Init(this);
			}
		}

		private void OnShopClosed() {
			ShowRefillDialog();
		}

		/// <summary>
		/// Logs the scene, the weapon and the last bought item, then reopens the refill dialog so
		/// the purchase can be spent on ammo.
		/// </summary>
		private void OnBuySuccess() {
			var eventName = "RefillBuyPremium";
			var eventParams = new Dictionary<string, object>();
			eventParams.Add("Id", Constants.currentScene);
			eventParams.Add("Weapon", choosenWeapon.ToString());
			eventParams.Add("Buyed", ShopWindow.lastBuyedItem);
			Analytics.LogEvent(eventName, eventParams);
			ShowRefillDialog();
		}

		/// <summary>
		/// Pauses the game and opens the refill window with the current weapon's price and pack
		/// size. Accepting deducts premium money and adds the pack to ammoCount, so 0 ammo with a
		/// pack of 5 becomes 5. PlayerInfo receives that count at the next SpendAmmo, which writes
		/// the whole count. Both buttons hide the top panel and resume.
		/// </summary>
		private void ShowRefillDialog() {
			PauseGame();
			TopPanel.Show();
			var price = WeaponList.GetFlightPrice(choosenWeapon);
			var refillCnt = WeaponList.GetFlightCount(choosenWeapon);
			RefillWindow.Show(PlayerInfo.Param.PremiumMoney, price, () => {
				PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -price);
				ammoCount[choosenWeaponId] += refillCnt;
				UpdateAmmo();
				ResumeGame();
				TopPanel.Hide();
			}, () => {
				TopPanel.Hide();
				ResumeGame();
			});
		}

		/// <summary>
		/// Pauses the game for the mission popup. Both the OK button and the close button resume
		/// it.
		/// </summary>
		public void ShowMissionInfo() {
			PauseGame();
			Popup.Show(PopupBuilder.Create()
	           .SetTitle(MissionList.GetName(Constants.currentScene))
	           .SetText(MissionList.GetDescr(Constants.currentScene))
	           .SetFirstButton(Localizator.s("button_ok"), () => {
					ResumeGame();
				})
	           .SetCloseButton(true, () => {
					ResumeGame();
				})
	           .SetCanBackgroundClose(true));
		}

		/// <summary>
		/// With timeScale 0, Time.time stops and FixedUpdate is not called, so the lock timer and
		/// mission counters freeze until ResumeGame sets the scale back to 1.
		/// </summary>
		public override void PauseGame() {
			Time.timeScale = 0;
		}

		public override void ResumeGame() {
			Time.timeScale = 1;
		}

		/// <summary>
		/// Pauses only when WorldManager.pauseGameAtPopups is set, but the window's close callback
		/// always resumes.
		/// </summary>
		public void ShowPause() {
			SoundManager.Play("click");
			WindowPauseController.Show(() => {
				ResumeGame();
				TopPanel.Hide();
			});
			if( WorldManager.pauseGameAtPopups )
			PauseGame();
		}

		/// <summary>
		/// Subtracts cnt, so a negative cnt adds ammo, then stores the new count through PlayerInfo
		/// and redraws. It returns true while ammo stays above zero: spending 1 of 1 leaves 0 and
		/// returns false.
		/// </summary>
		public override bool SpendAmmo(Constants.Weapons ofType, int cnt = 1) {
			ammoCount[(int)ofType] -= cnt;
			PlayerInfo.SetWeaponAmmo(ofType, ammoCount[(int)ofType]);
			UpdateAmmo();
			return ammoCount[(int)ofType] > 0;
		}

		/// <summary>
		/// Returns the live array itself, so any change a caller makes alters the HUD's counts.
		/// </summary>
		public override int[] GetAmmo() {
			return ammoCount;
		}

		/// <summary>
		/// Switching to the bottom camera selects the bomb if the fight started with bombs, and
		/// leaving it restores the saved weapon. SetWeapon redraws only the ammo, so UpdateUI is
		/// called afterwards to refresh the weapon icon and cross sprite.
		/// </summary>
		public void ChangeCam() {
			WorldManager.instance.droneCamera.ToggleCam();
			if (WorldManager.instance.droneCamera.GetCurrentCam() == DroneCameraController.CamType.Bottom) {
				// если бомба есть, то выкидываем ее
				if (initAmmoCount[(int)Constants.Weapons.Bomb] > 0) {
					// Saves the current weapon so that leaving the bottom camera can restore it.
					// null means nothing is saved.
					weaponBeforeBottomCam = choosenWeapon;
					SetWeapon(Constants.Weapons.Bomb);
				}
			}
			else {
				if (weaponBeforeBottomCam != null) {
					SetWeapon(weaponBeforeBottomCam.Value);
					weaponBeforeBottomCam = null;
				}
			}
			// The cabin is visible only with the front camera.
			if (cabine != null) {
				cabine.gameObject.SetActive(WorldManager.instance.droneCamera.GetCurrentCam() == DroneCameraController.CamType.Front); 
			}
			UpdateUI();
		}

		/// <summary>
		/// Switches the fire triggers, the joystick, the camera button and the HUD groups together,
		/// so they never disagree.
		/// </summary>
		public override void SetControlEnabled(bool isEnabled) {
			if (!isEnabled) {
				triggerMachineGun.enabled = false;
				triggerOtherWeapon.enabled = false;
				joystick.enabled = false;
				joystick.gameObject.SetActive(false);
				toggleCam.SetActive(false);
				shootings.SetActive(false);
				healthAll.SetActive(false);
				missionInfo.SetActive(false);
			} else {
				triggerMachineGun.enabled = true;
				triggerOtherWeapon.enabled = true;
				joystick.enabled = true;
				joystick.gameObject.SetActive(true);
				toggleCam.SetActive(true);
				shootings.SetActive(true);
				healthAll.SetActive(true);
				missionInfo.SetActive(true);
			}
		}

		public override SimpleJoystick GetJoystick() {
			return joystick;
		}

		public override AccelerometerControl GetAccel() {
			return accel;
		}

		public override GameObject GetFire() {
			return fireButton;
		}

		/// <summary>
		/// There are three cases. A usable weapon hides the refill icon and shows its cursor in
		/// shotAddIcon. An empty weapon on a refill level that started with ammo shows the refill
		/// icon. Anything else switches onward. SwitchWeapon ends in UpdateUI and then here again,
		/// so this repeats until a usable or refillable weapon is reached, which is weapon 0 at
		/// worst, since it always passes the first case.
		/// </summary>
		private void UpdateAmmo() {
			ammoCountText.text = ammoCount[choosenWeaponId].ToString();
			otherWeaponButton.SetActive(true);
			if (ammoCount[choosenWeaponId] > 0 || choosenWeaponId == 0) {
				refillIcon.SetActive(false);
				shotAddIcon.gameObject.SetActive(true);
				if (weaponCursors[choosenWeaponId] != null) {
					shotAddIcon.gameObject.SetActive(true);
					shotAddIcon.sprite = weaponCursors[choosenWeaponId];
				} else {
					shotAddIcon.gameObject.SetActive(false);
				}
			} else if (canRefillAtLevel && initAmmoCount[choosenWeaponId] > 0) {
				refillIcon.SetActive(true);
				shotAddIcon.gameObject.SetActive(false);
			} else {
				SwitchWeapon(false);
			}
		}
		
		/// <summary>
		/// Returns early until SetDrone assigns the drone. The health bar is the ratio Health /
		/// MaxHealth, so 30 of 120 fills it to 0.25.
		/// </summary>
		public override void UpdateUI()
		{
			if (drone == null)
				return;
			health.fillAmount = drone.GetParam(DroneParam.Health) / drone.GetParam(DroneParam.MaxHealth);
			switchWeaponIcon.sprite = weaponButtons[choosenWeaponId];
			if (weaponCursors[choosenWeaponId] != null) {
				crossImage.sprite = weaponCursors[choosenWeaponId];
			} else {
				crossImage.sprite = weaponCursors[0];
			}
			UpdateAmmo();
		}

		/// <summary>
		/// Selects a weapon directly, with no cycling and no sound. It does not update the weapon
		/// icon or the cross sprite; ChangeCam calls UpdateUI for that.
		/// </summary>
		public override void SetWeapon(Constants.Weapons w) {
			choosenWeaponId = (int) w;
			choosenWeapon = w;
			ammoCountText.gameObject.SetActive(choosenWeapon != Constants.Weapons.None);
			UpdateAmmo();
			FightInventoryPanel.Show(choosenWeaponId);
		}

		/// <summary>
		/// Steps forward or back with wraparound to the next eligible weapon. With 4 weapons, the
		/// current one at 1 and only weapon 3 stocked, forward goes 2 (skipped), then 3 (taken).
		/// Forward from 3 wraps to 0, which is taken.
		/// </summary>
		public void SwitchWeaponReal(bool back = false) {
			var was = choosenWeaponId;
			var next = was;
			while (was == choosenWeaponId) {
				if (!back) {
					next++;
				} else {
					next--;
				}
				if (next >= ammoCount.Length) {
					next = 0;
				} else if (next < 0) {
					next = ammoCount.Length - 1;
				}
				// Coming full circle back to the current weapon ends the loop with the weapon
				// unchanged.
				if (next == choosenWeaponId) {
					break;
				}
				// Eligibility uses initAmmoCount, so a weapon emptied during the fight stays in
				// the cycle, and UpdateAmmo then offers a refill or moves on.
				if (initAmmoCount[next] > 0 || next == 0) {
					was = next;
				}
			}
			choosenWeaponId = was;
			choosenWeapon = (Constants.Weapons)choosenWeaponId;
			ammoCountText.gameObject.SetActive(choosenWeapon != Constants.Weapons.None);
			FightInventoryPanel.Show(choosenWeaponId);
			// The lock sound belongs to the auto rocket, so it is stopped on every switch.
			SoundManager.Stop("locker");
			UpdateUI();
			
			// Finishes the hint started on the third special shot: it hides the hint, records it
			// in PlayerPrefs so it never shows again, and resumes the time paused there.
			if (_specialShotTutorial && _specialShotCounter == 3) {
				tutorial.Hide();
				_specialShotTutorial = false;
				PlayerPrefs.SetInt("SpecialShotTutorial", 1);
				ResumeGame();
			} 
		}

		public override void SwitchWeapon(bool back = false) {
			SoundManager.Play("switch");
			SwitchWeaponReal(back);
		}

		/// <summary>
		/// Rebuilds the counter line and the objective rows every physics step. Both are skipped
		/// until SetDrone has created their Text copies.
		/// </summary>
		public void FixedUpdate() {
			if (MissionTargetsText != null) {
				string missionDescr = string.Empty;
				
				if ( WorldManager.instance.mission == WorldManager.Mission.Destroy && WorldManager.instance.friends.Count == 0 ) {
					missionDescr += Localizator.s("TARGETDESTROYED") + " : ";
					missionDescr += WorldManager.instance.targets.Count(x => x == null) + "/" + WorldManager.instance.targets.Count;
				} else if ( WorldManager.instance.mission == WorldManager.Mission.Destroy && WorldManager.instance.friends.Count != 0 ) {
					missionDescr += Localizator.s("allies_remain") + " : ";
					missionDescr += WorldManager.instance.friends.Count(x => x != null) + "/" + WorldManager.instance.friends.Count;
				}

				if (missionDescr != string.Empty) {
					MissionTargetsText.text = missionDescr;
				}
			}
			
			if (ObjectivesText != null && ObjectivesText.Count > 1) {
				var missionDescr = string.Empty;
				for (int i = 0; i < WorldManager.instance.objectives.Count; i++) {
					if (WorldManager.instance.objectivesCompletedCount[i] == WorldManager.instance.objectivesCount[i]) {
						missionDescr = MissionList.GetObjective(Constants.currentScene, i) + " " + Localizator.s("mission_completed");
					} else {
						missionDescr = MissionList.GetObjective(Constants.currentScene, i) + " " + WorldManager.instance.objectivesCompletedCount[i] + "/" + WorldManager.instance.objectivesCount[i];
					}
					ObjectivesText[i + 1].text = missionDescr;
				}
			}
		}

		/// <summary>
		/// Does nothing until WorldManager has a drone. The texts show velocity / 8 with one
		/// decimal and distance / 1000 with three, so velocity 100 and distance 2500 show "12.5"
		/// and "2.500".
		/// </summary>
		public void Update() {
			if (WorldManager.instance.GetDrone() != null)
			{
				SpecialShootShadow.fillAmount = droneFire.SpecialShotReady;
				distanceText.text = (WorldManager.instance.GetDrone().GetVelocity() / 8f).ToString("0.0") + " " + Localizator.s("km_h") + "\n" + (WorldManager.instance.GetDrone().GetDistance() / 1000f).ToString("0.000") + " " + Localizator.s("km");
				if (cabine != null) {
					cabine.SetSpeed(WorldManager.instance.GetDrone().GetVelocity() / 8f);
					cabine.SetDistance(WorldManager.instance.GetDrone().GetDistance() * 3);
				}
				// On the bottom camera the cross is not moved and keeps its last position.
				if (WorldManager.instance.droneCamera.GetCurrentCam() != DroneCameraController.CamType.Bottom)
				{
					Vector3 fireTarget;
					MapActiveObject cameraTarget = WorldManager.instance.droneCamera.isTarget();
					// With a camera target and RotateMove not in use, the aim is the point where a
					// ray from the fire position toward the target first hits TargetLayerMask
					// within 1000 units. If nothing is hit, the aim is the target's own position.
					if (cameraTarget != null && !RotateMove.isUse)
					{
						RaycastHit hit;
						if (Physics.Raycast(WorldManager.instance.GetDrone().GetFirePosition(), cameraTarget.position - WorldManager.instance.GetDrone().GetFirePosition(), out hit, 1000, WorldManager.TargetLayerMask))
						{
							fireTarget = hit.point;
						}
						else
						{
							fireTarget = WorldManager.instance.droneCamera.isTarget().position;
						}
					}
					else
					{
						// Otherwise the aim is straight ahead: up to 1000 units, shortened to the
						// first hit, so the cross sits on the surface hit or on the point 1000
						// units out.
						var maxLength = 1000f;

						if (Physics.Raycast(WorldManager.instance.GetDrone().GetFirePosition(), WorldManager.instance.GetDrone().GetForward(), out var forwardHit, maxLength, WorldManager.TargetLayerMask)) {
							maxLength = forwardHit.distance;
						}

						fireTarget = WorldManager.instance.GetDrone().GetFirePosition() + WorldManager.instance.GetDrone().GetForward() * maxLength;
					}
					cross.anchoredPosition = GetScreenPosition(fireTarget);
					cross.gameObject.SetActive(true);
				}

				// Locking runs only for RocketAuto with ammo. locked and unlockTime keep their
				// values while another weapon is chosen.
				if (choosenWeapon == Constants.Weapons.RocketAuto && ammoCount[choosenWeaponId] > 0) {
					// процесс разблокирования
					if (unlockTime > 0) {
						// The fill grows over the 2-second lock. With 1.5 s left it is 1 - 0.75 =
						// 0.25, and it stays clamped at 1 once the time is reached.
						lockerCursor.fillAmount = Mathf.Min(1f, 1f - (unlockTime - Time.time) / 2f);
					}
					// поиск целей
					float locatedDistance = float.MaxValue;
					// Only vehicles whose canvas position lies within the camera's pixel rect are
					// considered. Vehicles behind the camera get (-100, -100) from
					// GetScreenPosition and fail the x >= 0 test.
					GameObject foundTarget = null;
					var vechicles = WorldManager.instance.GetVechicles();
					for (int i = 0; i < vechicles.Length; i++) {
						if (vechicles[i] == null) {
							continue;
						}
						var pos = GetScreenPosition(vechicles[i].position);
						if (pos.x >= 0 && pos.x < WorldManager.instance.droneCamera.GetCamera().pixelWidth / transform.localScale.x && pos.y >= 0 && pos.y < WorldManager.instance.droneCamera.GetCamera().pixelHeight / transform.localScale.y) {
							// Compares squared distances in canvas units, so the limit is
							// maxLockDistanceSqr (maxLockDistance squared). For example, a limit of
							// 50 becomes 2500, and a target 30 units right and 40 up gives 900 +
							// 1600 = 2500, which is not under it.
							var distance = (pos - cross.anchoredPosition).sqrMagnitude;
							// The in-range vehicle nearest the cross wins. The loop stops early when
							// the locked vehicle itself is found in range again.
							if (distance < locatedDistance || foundTarget == locked) {
								if (distance < maxLockDistanceSqr) {
									foundTarget = vechicles[i].gameObject;
									locatedDistance = distance;
									// The lock cursor is placed on the cross, not on the vehicle.
									lockerCursorRT.anchoredPosition = cross.anchoredPosition;
									if (foundTarget == locked) {
										break;
									}
								}
							}
						}
					}

					// захват цели
					if (foundTarget != null) {
						// A new target restarts the sound and the 2-second timer with an empty
						// fill. The same target keeps its timer running.
						if (foundTarget != locked) {
							SoundManager.Stop("locker");
							SoundManager.Play("locker");

                            locked = foundTarget;
							unlockTime = Time.time + 2;
							lockerCursor.fillAmount = 0;
							lockerCursor.gameObject.SetActive(true);
						}
					} else {
						// With no vehicle near the cross, the lock is cleared. unlockTime 0 then
						// blocks auto-rocket fire in the special button handler.
						SoundManager.Stop("locker");
						unlockTime = 0;
						locked = null;
						lockerCursor.gameObject.SetActive(false);
					}
				} else {
					lockerCursor.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Converts a world point to screen pixels and divides by the canvas scale to get
		/// anchoredPosition units: pixel (800, 600) at scale 2 gives (400, 300). Points behind the
		/// camera (z &lt; 0) return (-100, -100), which lies off the canvas.
		/// </summary>
		public override Vector2 GetScreenPosition(Vector3 position)
		{
			var screenPoint = WorldManager.instance.droneCamera.GetCamera().WorldToScreenPoint(position);
			if (screenPoint.z < 0)
			{
				return -100 * Vector2.one;
			}
			var x = screenPoint.x / transform.localScale.x;
			var y = screenPoint.y / transform.localScale.y;
			return new Vector2(x, y);
		}

		/// <summary>
		/// Enemies get the autotarget or enemy template. Non-enemy, non-card targets get the friend
		/// template, and non-enemy cards get no label. A created label is parented to this canvas
		/// and follows its target through EnemyLabel. Every target is added to the radar, and cards
		/// stop there.
		/// </summary>
		public override void AddLabel(GameObject target, bool isEnemy = true, bool isCard = false, bool autotarget = false)
		{
			GameObject label = null;
			if (isEnemy)
			{
				if (autotarget)
				{
					label = Instantiate<GameObject>(autotargetLabelTpl);
				} else
				{
					label = Instantiate<GameObject>(enemyLabelTpl);
				}
			}
			else if (!isCard)
			{
				label = Instantiate<GameObject>(friendLabelTpl);
			} 
			if (label != null) {
				label.transform.SetParent(transform);
				label.GetComponent<EnemyLabel>().target = target.transform;
				label.SetActive(true);
			}
			radar.AddTarget(target.transform, isEnemy, isCard, autotarget);
			if (isCard) return;
			
			// Non-card targets get a TargetLabel child, reusing one if present or else loading one
			// from Resources "UI/TargetLabel" at the local origin with unit scale. It is shown
			// only for friends.
			var targetLabel = target.GetComponentInChildren<TargetLabel>();
			if (targetLabel == null) {
				GameObject targetLabelObject = (GameObject)Instantiate(Resources.Load("UI/TargetLabel"));
				targetLabelObject.transform.SetParent(target.transform);
				targetLabelObject.transform.localPosition = Vector3.zero;
				targetLabelObject.transform.localScale = Vector3.one;
				targetLabel = targetLabelObject.GetComponent<TargetLabel>();
			}
			targetLabel.Init();
			targetLabel.gameObject.SetActive(!isEnemy);
		}

		/// <summary>
		/// Stops the looping sounds, plays the result sound, disables the controls, switches to the
		/// main camera with blur, then shows the win popup.
		/// </summary>
		public override void ShowMissionComplete()
		{
			SoundManager.Stop("drone");
			SoundManager.Stop("fight_music");
			SoundManager.Play("victory");
			SetControlEnabled(false);
			WorldManager.instance.droneCamera.SetMainCam();
			WorldManager.instance.droneCamera.GetCamera().GetComponent<BlurOptimized>().enabled = true;
			missionCompletePopup.SetActive(true); 
			SetMessage(null);
		}

		public override void ShowMissionFail()
		{
			SoundManager.Stop("drone");
			SoundManager.Stop("fight_music");
			SoundManager.Play("defeat");
			SetControlEnabled(false);
			WorldManager.instance.droneCamera.SetMainCam();
			WorldManager.instance.droneCamera.GetCamera().GetComponent<BlurOptimized>().enabled = true;
			SetMessage(null);
			// The fail popup offers restore-and-restart or a return to the hangar, and both are
			// handled by WorldManager.
			Popup.Show(PopupBuilder.Create()
	           .SetTitle(Localizator.s("mission_failed"))
		       .SetText(Localizator.s("lost_weapon"))
	           .SetFirstButton(Localizator.s("restore_restart"), () => {
					RestoreRestart();
				})
	           .SetSecondButton(Localizator.s("return_hangar"), () => {
						GoHangar();
					})
		       .SetAdsIcon(true));
		}

		public void GoHangar() {
			WorldManager.instance.GoHangar();
		}

		public void RestoreRestart() {
			WorldManager.instance.RestoreRestart();
		}

		/// <summary>
		/// Completes the mission with true and hides WorldManager's tutorial.
		/// </summary>
		public void SkipTutorial() {
			WorldManager.instance.MissionComplete(true);
			WorldManager.instance.tutorial.Hide();
		}

		public override TutorialHighlight GetTutorial() {
			return tutorial;
		}

		/// <summary>
		/// null hides the message. Any other string, even an empty one, shows it.
		/// </summary>
		public override void SetMessage(string msg) {
			if (msg != null) {
				this.msg.gameObject.SetActive(true);
				this.msg.text = msg;
			} else {
				this.msg.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Searches the ring from _moneyKillIndex for an idle popup and moves the index past the
		/// one used. With 3 popups, the index at 2 and slot 2 busy, slot 0 is used and the index
		/// becomes 1. If every popup is busy, nothing is shown.
		/// </summary>
		public override void SetKill(string text, PlayerInfo.Param paramType, Vector3 target) {
			TopPanel.Show(4);
			for (var i = 0; i < _moneyKillObjects.Length; ++i) {
				var j = (_moneyKillIndex + i) % _moneyKillObjects.Length;
				if (_moneyKillObjects[j].isActive) continue;
				_moneyKillObjects[j].Show(text, paramType, target);
				_moneyKillIndex = (j + 1) % _moneyKillObjects.Length;
				return;
			}
		}
	}
