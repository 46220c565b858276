using UnityEngine;

/// <summary>
/// Helper class for using parts colliders on objects
/// </summary>
public class TreeObjectPart : MonoBehaviour
{
    private TreeObject _tree;

    // Use this for initialization
    void Start()
    {
        this._tree = this.GetComponentInParent<TreeObject>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Forwards collisions from child colliders so a multi-collider tree breaks as one object.
        this._tree.OnCollisionEnter(collision);
    }
}
