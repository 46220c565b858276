/*
 * Fires the drone's weapons. Holding fire shoots the machine gun from each gun point in turn at
 * the drone's shot rate. A special shot fires the chosen weapon from the main gun or a launcher
 * point, spends one unit of ammo (except for the plain main gun), pushes the drone back and starts
 * the shared special cooldown. FixedUpdate runs both the gun timer and that cooldown.
 */
using static Constants;
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    public void SetUI(IFightUI ui)
    {
        this.ui = ui;
    }

    [Tooltip("Разброс пулемета")]
    public float scatter = 0.15f;
	//gun
	bool startFire = false;
	bool startFireExpl = false;
	float lastShot = 0f;
	float specialCooldownLeft = 0f;
    bool _reloading;

	//launchers
	Transform target = null;
	float pressedAt = 0f;

	//UI
	public float SpecialShotReady
	{
		get 
		{
            // The share of the special cooldown still left: 1 just after firing, 0 when ready.
            // Example: a 2 s cooldown with 0.5 s left gives 0.25.
            float value = specialCooldownLeft / WorldManager.instance.GetDrone().GetSpecialShotSpeed();
            return value > 0 ? value : 0;
		}
	}

    private IFightUI ui;


    [Tooltip ("Места пулеметов")]
	public Transform[] gunTransform;

	public Transform[] launchersTransform;

    private int gunFireIndex;

    private int launcherFireIndex;

    /// <summary>
    /// Each read moves on to the next launcher and wraps to 0, so reading this property changes
    /// state. The first read returns index 1, or index 0 when there is only one launcher.
    /// </summary>
    public Transform launcherPoint
    {
        get
        {
            launcherFireIndex++;
            if(launcherFireIndex == launchersTransform.Length)
            {
                launcherFireIndex = 0;
            }

            return launchersTransform[launcherFireIndex];
        }
    }

    /// <summary>
    /// Same rotation over the gun points: each read returns the next one.
    /// </summary>
    public Transform startPoint
    {
        get
        {
            gunFireIndex++;
            if (gunFireIndex == gunTransform.Length)
            {
                gunFireIndex = 0;
            }

            return gunTransform[gunFireIndex];
        }
    }

    public Transform MainGunTransform;

	public GameObject MainGunEffect;
	public GameObject GunEffect;
	public GameObject LauncherEffect;

	Rigidbody _rigidbody;
	private IDrone _drone;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody> ();
		_drone = GetComponent<IDrone> ();
	}

	void FixedUpdate () 
	{
		// GetShotSpeed is the minimum number of seconds between machine-gun shots.
		if(startFire &&  lastShot < (Time.time - WorldManager.instance.GetDrone().GetShotSpeed()))
		{
			lastShot = Time.time;
            var start = startPoint;
            WorldManager.instance.ShotBullet(start.position, _drone.GetForward(), 3, 9);
			// The scatter sign flips on every machine-gun shot.
			scatter = - scatter;
            ShotEffect(GunEffect, start);
		}

		// The cooldown keeps counting below zero; the check in OnFireDownSpec only needs it to be
		// zero or less.
		specialCooldownLeft -= Time.fixedDeltaTime;
        // The reload sound plays once per special shot, 0.3 s before the cooldown ends.
        if (_reloading && specialCooldownLeft < 0.3f)
        {
            ReloadSound();
            _reloading = false;
        }
	}

    public void OnFireDown()
    {
        startFire = true;
    }

    public void OnFireUp()
    {
        startFire = false;
    }

    public void OnFireDownSpec(Weapons weapon, Transform target = null)
    {
        // Every special weapon shares this single cooldown.
        if (specialCooldownLeft > 0)
        {
            return;
        }

        switch (weapon)
        {
            // The plain main gun uses no ammo; each other case spends one unit, and the firing
            // cases push the drone back along its shot direction.
            case Weapons.None:
                var start = MainGunTransform;
                WorldManager.instance.ShotBullet(start.position, _drone.GetForward(), 20, 9, false, true, false, false, 120f);
                ShotEffect(MainGunEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 100000f);
                break;
            case Weapons.RocketSimple:
                start = MainGunTransform;
                WorldManager.instance.ShotRocket(start.position, _drone.GetForward(), 75, 9);
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(MainGunEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 50000f);
                break;
            case Weapons.RocketAuto:
                start = MainGunTransform;
                WorldManager.instance.ShotRocket(start.position, target, _drone.GetForward(), 90, 9);
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(MainGunEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 50000f);
                break;
            case Weapons.Shotgun:
                start = MainGunTransform;
                // Five pellets, each jittered by up to 0.03 per axis, cost one unit of ammo.
                for (int i = 0; i < 5; i++)
                {
                    WorldManager.instance.ShotBullet(start.position, _drone.GetForward() + new Vector3(Random.Range(-0.03f, 0.03f), Random.Range(-0.03f, 0.03f), Random.Range(-0.03f, 0.03f)), 10, 9, true, false, false, true, 180f);
                }
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(MainGunEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 100000f);
                break;
            case Weapons.Explosive:
                start = MainGunTransform;
                WorldManager.instance.ShotBullet(start.position, _drone.GetForward(), 25, 9, false, true, false, false, 120f);
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(MainGunEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 100000f);
                break;
            case Weapons.AirSupport:
                start = MainGunTransform;
                WorldManager.instance.ShotMarker(start.position, _drone.GetForward());
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(LauncherEffect, start);
                _rigidbody.AddForce(start.forward * -1f * 10000f);
                break;
            case Weapons.Bomb:
                start = launcherPoint;
                WorldManager.instance.MakeBomb(start);
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(LauncherEffect, start);
                break;
            case Weapons.Electromagnet:
                start = launcherPoint;
                WorldManager.instance.MakeEMP(start.position);
                WorldManager.instance.fightUI.SpendAmmo(weapon, 1);
                ShotEffect(LauncherEffect, start);
                break;
        }

        // The cooldown starts even for a weapon value that matches no case.
        specialCooldownLeft = WorldManager.instance.GetDrone().GetSpecialShotSpeed();
        _reloading = true;
    }

    private void ReloadSound()
    {
        Dordevel.SoundManager.Play("tank_reload");
    }
    
    private void ShotEffect(GameObject effectObject, Transform shotTransform)
	{
        // Turning the effect off and on again restarts it at the new position.
        effectObject.gameObject.SetActive(false);
        effectObject.transform.position = shotTransform.position;
        effectObject.transform.eulerAngles = shotTransform.eulerAngles;
        effectObject.gameObject.SetActive(true);
	}

    public void OnFireUpSpec(Weapons weapon)
    {
        if (weapon == Weapons.Explosive)
        {
            startFireExpl = false;
        }
    }
}
