/*
 * An NPC that brightens from dirty to original as it is cleaned. At full clean it fires inform and
 * plays its clean particles; Start wires inform to LevelManager.InformNPCCleaned. Child 0 must
 * hold the clean particle system and child 1 the dirty one.
 */
using UnityEngine;

public class CleanNPC : CleanHit
{
    private ParticleSystem cleanParticles;
    private ParticleSystem dirtyParticles;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        cleanParticles = transform.GetChild(0).GetComponent<ParticleSystem>();
        dirtyParticles = transform.GetChild(1).GetComponent<ParticleSystem>();

        // With no LevelManager in the scene, inform keeps only the listeners set in the Inspector.
        if (LevelManager.Instance)
        {
            inform.AddListener(LevelManager.Instance.InformNPCCleaned);
        }
    }

    public override void RespondToCleaning()
    {
        // The tint is skipped when no SpriteRenderer was found, but the full-clean check below
        // still runs.
        if (spriteRenderer != null)
        {
            spriteRenderer.color = Color.Lerp(dirty, original, cleanLevel);
        }

        if (cleanLevel >= 1f)
        {
            inform.Invoke();
            cleanParticles.Play();
            hasInformEventFired = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Once the NPC is fully clean, later bullets are ignored here and are not destroyed by
        // this component.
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
