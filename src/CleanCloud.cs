/*
 * Calls TakeDamage with 1 on the player's damage component whenever an object tagged Player enters
 * this trigger.
 */
using UnityEngine;

public class CleanCloud : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            PlayerTakeDamage damageComponent = collision.gameObject.GetComponent<PlayerTakeDamage>();
            damageComponent.TakeDamage(1);
        }
    }
}
