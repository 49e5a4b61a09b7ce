/*
 * A box whose sprite moves from dirty to original as cleanLevel rises. At 1 it fires inform, and
 * after that OnCollisionEnter2D ignores bullets, so inform fires only once.
 */
using UnityEngine;

public class CleanNeonBox : CleanHit
{

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void RespondToCleaning()
    {
        spriteRenderer.color = Color.Lerp(dirty, original, cleanLevel);
        // Only the hit that brings cleanLevel to 1 reaches this, because later hits return before
        // TakeDamage.
        if (cleanLevel >= 1f)
        {
            inform.Invoke();
            hasInformEventFired = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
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
