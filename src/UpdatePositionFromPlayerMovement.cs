using UnityEngine;

public class UpdatePositionFromPlayerMovement : MonoBehaviour
{
    private PlayerMovement playerMovement;
    private PlayerMovement PlayerMovement
    {
        get
        {
            // The parent lookup is cached on first use. It is repeated only while the reference is
            // missing or destroyed.
            if(!playerMovement)
            {
                playerMovement = GetComponentInParent<PlayerMovement>();
            }
            return playerMovement;
        }
    }

    private Rigidbody2D rb2d;
    //scales the player's velocity to get the camera's target offset
    public float velocityFollowFactor = 1;

    //direction the player is going to move towards.
    private Vector2 unitDirection = Vector2.zero;

    //maximum distance the camera can focus on.. in coordinate space
    [SerializeField]
    private Vector2 followRange = Vector2.zero;
    //lerp factor of camera placement. 1 matches player forward velocity, 0 keeps the camera stationary.
    [SerializeField]
    private float cameraLerpFactor = 1;

    //Aspect of lookahead range
    private float screenAspect = 2f;

	// Use this for initialization
	void Start ()
    {
        rb2d = PlayerMovement.GetComponent<Rigidbody2D>();
	}

    void LateUpdate()
    {
        //velocity of the player, scaled by the follow factor
        Vector2 playerVelocity = rb2d.velocity * velocityFollowFactor;

        // The target is the player's scaled velocity, used as a local offset, so the camera leads
        // in the direction of travel. Because the rate is multiplied by deltaTime, a factor of 1
        // at 60 fps moves about 1/60 of the gap each frame.
        Vector2 finalCameraPosition = Vector2.Lerp(transform.localPosition, playerVelocity, cameraLerpFactor * Time.deltaTime);

        transform.localPosition = finalCameraPosition;
    }
}
