/*
 * Carries the player with a moving platform. The trigger holds the rigidbody of a Player-tagged
 * object while it is inside. Each physics step copies the platform's velocity onto the player when
 * the platform moves against its forward normal and the player already moves the same way as the
 * platform.
 */
using UnityEngine;

public class StickPlayer : MonoBehaviour
{
    private Collider2D collider2;

    [SerializeField, Min(0)]
    private float dragFactor = 1.0f;

    private Rigidbody2D rigidbodyPlatform;
    private Rigidbody2D rigidbodyPlayer;
    private MovePlatform movePlatform;

    void Start()
    {
        collider2 = GetComponent<Collider2D>();
        rigidbodyPlatform = transform.parent.GetComponent<Rigidbody2D>();
        movePlatform = transform.parent.GetComponent<MovePlatform>();
    }

    private void FixedUpdate()
    {
        if (rigidbodyPlayer == null) return;
        // Only signs matter. For example, a platform moving at (-1,0) against a normal of (1,0),
        // with the player at (-0.2,0), drags the player.
        bool shouldDrag = Vector2.Dot(movePlatform.forwardNormal, rigidbodyPlatform.velocity) < 0.0f && Vector2.Dot(rigidbodyPlatform.velocity, rigidbodyPlayer.velocity) > 0;
        if (shouldDrag)
            rigidbodyPlayer.velocity = rigidbodyPlatform.velocity;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            rigidbodyPlayer = (collision.transform.GetComponent<Rigidbody2D>());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            rigidbodyPlayer = null;
        }
    }
}
