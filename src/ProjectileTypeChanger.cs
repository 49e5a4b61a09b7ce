using UnityEngine;

/// <summary>
/// A turret's alignment runs from 0 to 1. Bullet damage shifts it, and crossing 0.5 swaps which
/// projectile the spawner fires.
/// </summary>
public class ProjectileTypeChanger : MonoBehaviour
{
  public GameObject dirtyProjectile;
  public GameObject cleanProjectile;
  public float alignment;

  public void TakeDamage(Bullet projectile)
    {
        float deltaAlignment = projectile.damage;
        float tempOldAlignment = alignment;

        // The value is clamped, so repeated hits cannot push alignment past either end.
        alignment = Mathf.Clamp(alignment + deltaAlignment, 0.0f, 1.0f);

        // The swap happens only on the hit that crosses the threshold. Exactly 0.5 counts as clean.
        if (alignment >= 0.5f && tempOldAlignment < 0.5f)
        {
            // Do transition
            GetComponent<ProjectileSpawner>().SetProjectilePrefab(cleanProjectile);
        }
        else if (alignment < 0.5f && tempOldAlignment >= 0.5f)
        {
            GetComponent<ProjectileSpawner>().SetProjectilePrefab(dirtyProjectile);
        }
    }
}
