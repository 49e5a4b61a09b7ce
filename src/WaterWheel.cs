/*
 * Moves a platform by spraying. A hit from the PlayerBullets layer pushes the parent platform
 * forward for one physics step. The platform then holds still until timeBeforeReversion passes
 * without spray, and after that it slides back at reversionSpeed. Each frame the wheel turns to
 * follow the platform's distance from start.
 */
using UnityEngine;

public class WaterWheel : MonoBehaviour
{
    private float timeSinceSprayed;

    //attenuation values for wheel movement
    [SerializeField,Min(0)]
    private float movementSpeed = 2.0f;
    [SerializeField, Min(0)]
    private float reversionSpeed = 1.0f;
    [SerializeField, Min(0)]
    private float timeBeforeReversion = 1.0f;

    private Rigidbody2D rigidbodyPlatform;
    private MovePlatform movePlatform;
    private int bubbleLayer;
    private bool isSprayedOn = false;
    void Start()
    {
        rigidbodyPlatform = transform.parent.GetComponent<Rigidbody2D>();
        movePlatform = transform.parent.GetComponent<MovePlatform>();

        bubbleLayer = LayerMask.NameToLayer("PlayerBullets");
    }

    private void Update() {
        Quaternion quaternion = transform.rotation;
        // This spins 50 degrees per unit of distance; for example, 1.5 units gives 75 degrees.
        quaternion.eulerAngles = new Vector3(0, 0, movePlatform.distanceFromStart * 50);
        transform.rotation = quaternion;
    }

    private void FixedUpdate()
    {
        if(timeSinceSprayed >= timeBeforeReversion)
        {
            rigidbodyPlatform.velocity = movePlatform.forwardNormal * -reversionSpeed;
        } else
        {
            rigidbodyPlatform.velocity = Vector2.zero;
        }
        timeSinceSprayed += Time.fixedDeltaTime;

        if (!isSprayedOn)
            return;

        // The forward push overrides the velocity set above and is cleared at once, so each hit
        // moves the platform for only one step.
        rigidbodyPlatform.velocity = movePlatform.forwardNormal * movementSpeed;
        isSprayedOn = false;
    }

    private void OnCollisionEnter2D(Collision2D bubble)
    {
        if (bubble.gameObject.layer == bubbleLayer)
        {
            isSprayedOn = true;
            timeSinceSprayed = 0.0f;
        }
    }
}
