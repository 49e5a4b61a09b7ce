/*
 * Tracks the player's remaining hits and runs the hurt, invulnerability and death sequences.
 * Hazards call TakeDamage and projectiles call TakeDamageFromBullet; both spawn an effect and pass
 * a signed value to HandleDamage, which moves numDamageLeft one step up or down. A hit that leaves
 * health above zero starts a short invulnerable window showing the sad face plate. The last hit
 * hides the player, waits, respawns them at the LevelManager checkpoint and restores full health.
 * Both coroutines share mayTakeDamage, which gates every new hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTakeDamage : MonoBehaviour
{

  private Rigidbody2D rigidbody2d;
  private List<SpriteRenderer> spriteRenderers;
  Animator chestAnimator;

  /// <summary>
  /// Maximum and starting hit count; numDamageLeft is reset to it at Start and after each death.
  /// </summary>
  [SerializeField] private int initialNumDamage = 3;
  [SerializeField] private int numDamageLeft = 3;
  [SerializeField] private GameObject sadFacePlate;
  private SpriteRenderer spriteRendererFacePlate;
  [SerializeField] private float iFrameTime = 0.5f;
  private bool mayTakeDamage = true;

  [SerializeField] private GameObject playerDeathEffectPrefab;
  [SerializeField] private GameObject playerTakeDamageEffectPrefab;
  [SerializeField] private GameObject playerCleanDamageEffectPrefab;
  [SerializeField] private GameObject playerTakeBulletDamageEffectPrefab;
  [SerializeField] private AudioSource hurtSound;

  [SerializeField] private float baseForce = 1.0f;
  [SerializeField] private float onDeathInheritVelocityFactor = 1.0f;
  [SerializeField] private float deathFocusTime = 3.0f;

  void Start()
  {
    rigidbody2d = GetComponent<Rigidbody2D>();
    spriteRenderers = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
    spriteRendererFacePlate = sadFacePlate.GetComponent<SpriteRenderer>();
    // The face plate is removed from the list, so the death hide-and-show loop leaves it to
    // HandleIFrames.
    spriteRenderers.Remove(spriteRendererFacePlate);
    chestAnimator = GetComponentInChildren<Animator>();

    numDamageLeft = initialNumDamage;
  }

  public void TakeDamage(float damage)
  {
    if (mayTakeDamage)
    {
      Instantiate(playerTakeDamageEffectPrefab, transform.position, Quaternion.identity);
      hurtSound.Play();
      HandleDamage(damage);
    }
  }

  void Update()
  {
    // Health is sent to the chest animator every frame, not only when it changes.
    chestAnimator.SetInteger("PlayerHealth", numDamageLeft);
  }

  /// <summary>
  /// While this waits, mayTakeDamage stays false, so hits within iFrameTime (0.5 s by default) are
  /// ignored.
  /// </summary>
  IEnumerator HandleIFrames()
  {
    mayTakeDamage = false;
    spriteRendererFacePlate.enabled = true;
    yield return new WaitForSeconds(iFrameTime);
    spriteRendererFacePlate.enabled = false;
    mayTakeDamage = true;
  }

  IEnumerator HandleDeath()
  {
    mayTakeDamage = false;
    // Touch input stays off for the whole death delay and comes back on only after the respawn.
    InputManager.Instance.DisableTouchInput();
    
    var effect = Instantiate(playerDeathEffectPrefab, this.transform.position, this.transform.rotation);
    effect.GetComponentInChildren<DestroySelfAfterSpawn>().delay = deathFocusTime;
    Rigidbody2D[] childRB2D = effect.GetComponentsInChildren<Rigidbody2D>();
    foreach (var rb in childRB2D)
    {
      // Every piece gets the same torque, with onDeathInheritVelocityFactor used as the amount.
      rb.AddTorque(onDeathInheritVelocityFactor);
    }

    foreach (var renderer in spriteRenderers)
    {
      renderer.enabled = false;
    }

    yield return new WaitForSeconds(deathFocusTime);

    LevelManager.Instance.ResetToCheckPoint(this.transform);

    foreach (var renderer in spriteRenderers)
    {
      renderer.enabled = true;
    }
    
    InputManager.Instance.EnableTouchInput();
    numDamageLeft = initialNumDamage;
    mayTakeDamage = true;
  }

  /// <summary>
  /// The sign of projectile.damage decides the outcome: a positive value heals by one; zero spawns
  /// the hurt effect but changes nothing, since HandleDamage ignores 0; a negative value hurts.
  /// </summary>
  public void TakeDamageFromBullet(Bullet projectile)
  {
    if (projectile.damage > 0.0f)
    {
      if (mayTakeDamage)
      {
        Instantiate(playerCleanDamageEffectPrefab, transform.position, Quaternion.identity);
        // Heals by exactly one whatever the size of the damage, and only while mayTakeDamage is
        // set.
        HandleDamage(1);
      }
    }
    else 
    {
      if (mayTakeDamage)
      {
        Instantiate(playerTakeBulletDamageEffectPrefab, transform.position, Quaternion.identity);
        HandleDamage(projectile.damage);
      }
    }
  }
  
  /// <summary>
  /// Only the sign matters. With a maximum of 3 and 2 left, a damage of -5 leaves 1 and starts
  /// invulnerability; at 1 left, -1 leaves 0 and starts HandleDeath. Direct callers skip the
  /// mayTakeDamage gate.
  /// </summary>
  public void HandleDamage(float damage)
  {
    if (damage == 0.0f)
    {
      return;
    }
    // Heal
    if (damage > 0.0f)
    {
      if (numDamageLeft < initialNumDamage)
      {
        numDamageLeft += 1;
      }
    }
    // Take damage
    else
    {
      // At 0, further damage is ignored, so HandleDeath starts only once per death.
      if (numDamageLeft > 0)
      {
        numDamageLeft -= 1;
        if (numDamageLeft > 0)
        {
          StartCoroutine(HandleIFrames());
        }
        else if (numDamageLeft == 0) // Take damage level 0
        {
          StartCoroutine(HandleDeath());
        }
      }
    }
  }
}
