/*
 * Fires volleys of projectiles. Whenever mayFire is set, Update launches spawnAmount projectiles
 * from each spawn location. Each projectile is turned by a random angle within ±spawnHalfAngle of
 * the location's z rotation and sent at initialVelocity along its right axis. FireTimer sets
 * mayFire again after spawnRate seconds. SetProjectilePrefab changes the prefab used by later
 * volleys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
  bool mayFire = true;

  public List<Transform> spawnLocations;
  public float spawnRate;
  public float spawnAmount;
  public float spawnHalfAngle;
  public float initialVelocity;

  public GameObject projectilePrefab;
  public void Update()
  {
    if (mayFire)
    {
      LaunchProjectiles();
    }
  }

  private void LaunchProjectiles()
  {
    // Cleared before the timer starts, so at most one volley fires per spawnRate interval.
    mayFire = false;
    StartCoroutine(FireTimer());
    foreach (Transform spawnPos in spawnLocations)
    {
      // spawnAmount is a float, so the loop rounds up: 2.5 fires 3 projectiles per location.
      for (int i = 0; i < spawnAmount; i ++)
      {
        float randAngle = Random.Range(-spawnHalfAngle, spawnHalfAngle);
        GameObject obj = Instantiate(projectilePrefab, spawnPos.position, Quaternion.Euler(0.0f,0.0f, spawnPos.rotation.eulerAngles.z + randAngle));
        // The prefab must carry a Rigidbody2D.
        obj.GetComponent<Rigidbody2D>().velocity = obj.transform.right * initialVelocity;
      }
    }
  }

  public IEnumerator FireTimer()
  {
    yield return new WaitForSeconds(spawnRate);
    mayFire = true;
  }

  public void SetProjectilePrefab(GameObject newProjPrefab)
  {
    projectilePrefab = newProjPrefab;
  }
}
