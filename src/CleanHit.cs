/*
 * Base for surfaces that bullets clean. TakeDamage adds the bullet's damage to cleanLevel, clamps
 * it to 0..1, lets the subclass react, and destroys the bullet. Subclasses assign boxCollider and
 * spriteRenderer themselves.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class CleanHit : MonoBehaviour
{
    // SerializeField protected in order to communicate with potential Level Gimmicks
    [SerializeField] protected UnityEvent inform;

    [Range(0f, 1f)]
    public float cleanLevel;

    [HideInInspector]
    public BoxCollider2D boxCollider;
    protected SpriteRenderer spriteRenderer;

    public Color original;
    public Color dirty;

    /// <summary>
    /// Subclasses set this once inform has fired, and use it to stop inform firing again.
    /// </summary>
    protected bool hasInformEventFired;

    public void TakeDamage(Bullet bullet)
    {
        cleanLevel += bullet.damage;
        cleanLevel = Mathf.Clamp01(cleanLevel);
        RespondToCleaning();
        Destroy(bullet.gameObject);
    }

    public abstract void RespondToCleaning();
}
