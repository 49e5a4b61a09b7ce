/*
 * Hurts the player and pushes them on each physics step they stay inside this trigger; the player
 * object and its Rigidbody2D are looked up once and shared by every hazard through static fields.
 */
using UnityEngine;

public class HazardKillPlayer : MonoBehaviour
{
  static GameObject player;
  static Rigidbody2D rbPlayer;

  void Start()
  {
    // The first hazard to start finds the player, and every later one reuses the cached
    // references.
    if (rbPlayer == null)
    {
      player = GameObject.FindGameObjectWithTag("Player");
      rbPlayer = player.GetComponent<Rigidbody2D>();
    }
  }

  private void OnTriggerStay2D(Collider2D collision)
  {
    if (collision.gameObject.tag == "Player")
    {
      player.GetComponent<PlayerTakeDamage>().TakeDamage(-1f);
      float zRot = transform.rotation.eulerAngles.z;
      // The push follows the hazard's local up axis: at z=0 it is (0,1), and at z=90 it is (-1,0).
      Vector2 rotatedForce = new Vector2(-Mathf.Sin(zRot * Mathf.Deg2Rad), Mathf.Cos(zRot * Mathf.Deg2Rad));
      rbPlayer.AddForce(rotatedForce, ForceMode2D.Impulse);
      
    }
  }
}
