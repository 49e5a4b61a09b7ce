/*
 * A trigger overlay that bullets pass through while cleaning it. At full clean it plays the
 * shatter particles on its first child, fires inform once, and destroys itself half a second
 * later. OnDestroy then tells LevelManager the overlay is gone.
 */
using UnityEngine;

public class CleanOverlayOnly : CleanHit
{
    private ParticleSystem shatter;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        shatter = transform.GetChild(0).GetComponent<ParticleSystem>();
    }

    public override void RespondToCleaning()
    {
        spriteRenderer.color = Color.Lerp(dirty, original, cleanLevel);

        if (cleanLevel >= 1f && !hasInformEventFired)
        {
            shatter.Play();
            inform.Invoke();
            // The delay lets the shatter play, since the particle system is a child and is
            // destroyed together with this object.
            Destroy(gameObject, 0.5f);
            hasInformEventFired = true;
        }
    }

    /// <summary>
    /// This is a trigger rather than a collision, so the bullet is not stopped physically;
    /// TakeDamage still destroys it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Bullet bullet = collision.gameObject.GetComponent<Bullet>();

        if (bullet == null)
        {
            return;
        }

        TakeDamage(bullet);
    }

    private void OnDestroy()
    {
        // OnDestroy also runs when the scene unloads, so LevelManager is told then as well if it
        // still exists.
        if (LevelManager.Instance)
        {
            LevelManager.Instance.InformCleanableOverlayDestroyed();
        }
    }
}
