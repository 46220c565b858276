/*
 * Fires bombs from a pool of ten Bomb prefabs kept under this object, launching each from the
 * given transform.
 */
using UnityEngine;

public class BombManager : MonoBehaviour 
{
	private GOStack bombs;
	void Start ()
	{
		bombs = new GOStack (Resources.Load ("Weapons/Bomb") as GameObject, 10, gameObject);
	}

	public void Shot(Transform from)
	{
		var b = bombs.Get ();
		// The pool can return null, and then no bomb is fired.
		if (b != null) {
            b.GetComponent<BombController>().Launch (from);
		}
	}
}
