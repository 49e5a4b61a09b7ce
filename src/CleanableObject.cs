using UnityEngine;
using UnityEngine.Events;

// A generic class to be placed on all tiles or components that
// need to communicate to the parent collider that a projectile hit it
public class CleanableObject : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the bullet that struck this tile's box collider.
    /// </summary>
    public UnityEvent<Bullet> onProjectileHitEvent;
}
