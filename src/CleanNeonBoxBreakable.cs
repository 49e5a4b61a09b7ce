using UnityEngine;

/// <summary>
/// Box that fires inform and is destroyed at 75% clean.
/// </summary>
public class CleanNeonBoxBreakable : CleanHit
{

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void RespondToCleaning()
    {
        spriteRenderer.color = Color.Lerp(dirty, original, cleanLevel);
        // At 0.25 damage per hit this is reached on the third hit.
        if (cleanLevel >= 0.75f && !hasInformEventFired)
        {
            inform.Invoke();
            // Destroy waits for the end of the frame, so a second hit in the same step must not
            // fire inform again.
            hasInformEventFired = true;
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Bullet bullet = collision.gameObject.GetComponent<Bullet>();

        if (bullet == null)
        {
            return;
        }

        TakeDamage(bullet);
    }
}
