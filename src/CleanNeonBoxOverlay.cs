/*
 * Works like the plain neon box, except that the tint goes on the first child's sprite. The
 * overlay fades from dirty to original while the box's own sprite keeps its color.
 */
using UnityEngine;

public class CleanNeonBoxOverlay : CleanHit
{
    private Transform overlay;

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        // Child 0 must carry a SpriteRenderer, because RespondToCleaning tints it on every hit.
        overlay = transform.GetChild(0);
        spriteRenderer = overlay.GetComponent<SpriteRenderer>();
    }

    public override void RespondToCleaning()
    {
        spriteRenderer.color = Color.Lerp(dirty, original, cleanLevel);
        if (cleanLevel >= 1f)
        {
            inform.Invoke();
            hasInformEventFired = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // After full clean has fired, bullets are ignored and cleanLevel stays at 1.
        if (hasInformEventFired)
        {
            return;
        }

        Bullet bullet = collision.gameObject.GetComponent<Bullet>();

        if (bullet == null)
        {
            return;
        }

        TakeDamage(bullet);
    }
}
