/*
 * Passes -1 to the player's TakeDamage, the opposite sign from the clean cloud, whenever an object
 * tagged Player enters this trigger.
 */
using UnityEngine;

public class DirtyCloudDamage : MonoBehaviour
{
    public float DamageDelay = 1.5f;
    public bool mayTakeDamage = true;


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            PlayerTakeDamage damageComponent = collision.gameObject.GetComponent<PlayerTakeDamage>();
            damageComponent.TakeDamage(-1);
        }
    }
}
