/*
 * Fires pooled bullets: 50 player bullets, 50 explosive bullets and 50 enemy bullets, each pool a
 * child of this object. Each Shot takes an instance from the right pool, sets its layer and
 * launches it.
 */
using UnityEngine;

public class BulletsManager : MonoBehaviour 
{
	private GOStack bullets;
	private GOStack enemyBullets;
	private GOStack bulletsExplosive;

	void Start ()
	{
		bullets = new GOStack (Resources.Load ("Weapons/Bullet2") as GameObject, 50, gameObject);
		bulletsExplosive = new GOStack (Resources.Load ("Weapons/Bullet3") as GameObject, 50, gameObject);
		enemyBullets = new GOStack (Resources.Load ("Weapons/Bullet2") as GameObject, 50, gameObject);
	}

	public void Shot(Vector3 from, Vector3 direction, float damage, int layer, bool small = true,bool isExplosive = false, float speed = 300f)
	{
		GameObject b = null;

		// Layer 10 always takes an enemy bullet, even when isExplosive is set. The null checks
		// cover calls made before Start has built the pools.
		if (layer == 10)
		{
			b = enemyBullets != null ? enemyBullets.Get() : null;
		} else
		{
			if(!isExplosive)
				b = bullets != null ? bullets.Get() : null;
			else
				b = bulletsExplosive != null ? bulletsExplosive.Get() : null;
		}

		if (b != null) 
		{
		    // The end point lies one direction length ahead of from, so direction gives both the
		    // heading and the distance passed to Launch.
		    Vector3 to = from + direction;
		    b.gameObject.layer = layer;
			b.GetComponent<BulletController>().Launch(from, to, damage, small, isExplosive, speed);
		}
	}

    /// <summary>
    /// Same pool choice as the other overload, but launches toward a target transform rather than a
    /// fixed point, and can pass the shotgun flag on.
    /// </summary>
    public void Shot(Vector3 from, Transform target, float damage, int layer, bool small = true, bool isExplosive = false, bool shotGun = false, float speed = 300f)
    {
        GameObject b = null;

        if (layer == 10)
        {
            b = enemyBullets != null ? enemyBullets.Get() : null;
        }
        else
        {
            if (!isExplosive)
                b = bullets != null ? bullets.Get() : null;
            else
                b = bulletsExplosive != null ? bulletsExplosive.Get() : null;
        }

        if (b != null)
        {
            b.gameObject.layer = layer;
            b.GetComponent<BulletController>().Launch(from, target, damage, small, isExplosive, shotGun, speed);
        }
    }
}
