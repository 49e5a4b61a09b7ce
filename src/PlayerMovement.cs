using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public delegate void OnFireBeamDelegate();
    public delegate void OnStopFireBeamDelegate();

    //This is to ensure we can access the PlayerMovement script from other Scripts
    private static PlayerMovement instance;
    public static PlayerMovement Instance { get { return instance; } }

    //References
    private Rigidbody2D rigidbody2D = null;
    private Vector2 direction;
    private RaycastHit2D mostRecentRaycastHit;
    private Vector2 forceNormal;
    private Vector2 forceTangent;

    [Header("Movement Parameters")]
    [Range(0, 100)]
    public float forceMagnitudeAtPointBlank = 10.0f;
    [Range (0, 0.99f)]
    public float decayRatePerWorldUnit = 0.5f;
    //Max distance that the MST can push players from, after which no fluid contacts PLayerMovement
    [Range (0, 100)]
    public float maxEffectorDistance = 2.0f;
    private float minThreshold = 0.1f;
    [Range(0, 100)]
    public float maxHorizontalSpeed = 2.0f;
    [Range(0, 100)]
    public float maxVerticalSpeed = 2.0f;

    public Vector2 Direction { get { return direction; } }
    public float fireSpeed = 5.0f;

    [Header ("Liquid Beam Control Settings")]
    public GameObject liquidProjectilePrefab;

    //Transforms for rotating the bullet spawn point to fire projectiles in a specific direction
    public Transform muzzleTransform;
    public Transform barrelTransform;
    
    public int projectilesPerFire = 3;
    public float fireSpreadHalfAngleDegrees = 10.0f;

    //Events we can use to control the audio and any visual effects concerning it
    public OnFireBeamDelegate onFireBeam;
    public OnStopFireBeamDelegate onStopFireBeam;


    /// <summary>
    /// Only the first instance becomes the static Instance. Later ones log a warning but are not
    /// destroyed.
    /// </summary>
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Multiple instances of player movement alive at the same time. ensure there is only 1 instance at a time");
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();

        if(LevelManager.Instance)
        {
            // The player's starting spot is registered as the first checkpoint.
            LevelManager.Instance.SetCheckPointPosition(transform);
        }

        // The saved control scheme is applied here, after the thumbstick's Awake, so SetInputType
        // can show or hide it.
        InputManager.Instance.LoadInputFromPlayerPrefs();
    }




    // Update is called once per frame
    void Update()
    {
        Vector2 inputDirection = InputManager.Instance.GetInputDirection();
        // The fire and stop events fire only when input changes between zero and nonzero, not on
        // every frame.
        if(inputDirection.magnitude > 0 && direction.magnitude == 0)
        {
            onFireBeam?.Invoke();
        }
        else if(inputDirection.magnitude == 0 && direction.magnitude > 0)
        {
            onStopFireBeam?.Invoke();
        }
        direction = inputDirection;



        //Update the direction we face, fire projectiles as appropriate

        //if we are not giving a movement input, or if the game is paused, or if input is disabled, we don't want any part of this block to run
        if (direction.magnitude != 0 && Time.timeScale > 0 && InputManager.Instance.IsTouchEnabled) 
        {
            //To rotate the barrelTransform to face in the appropiate direction, we need to convert the direction vector to its angle equivalent. Y coordinate => sine => angle
            barrelTransform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            FireProjectile();
        }
    }

    private void FixedUpdate()
    {
        //Only apply movement forces while a touch is held and the direction is large enough
        if (InputManager.Instance.touchCount > 0 && direction.magnitude > minThreshold)
        {
            RaycastHit2D raycastHit2D = Physics2D.Raycast(transform.position, direction.normalized, Mathf.Infinity, LayerMask.GetMask("LevelGeometry"));
            mostRecentRaycastHit = raycastHit2D;
            // A raycast that misses reports a distance of 0, so only a hit collider pushes.
            if (raycastHit2D.collider != null && raycastHit2D.distance < maxEffectorDistance)
            {
                Vector2 contactToPlayerPosition = raycastHit2D.point - new Vector2(transform.position.x, transform.position.y);
                // The push weakens exponentially with distance to the wall. With 10 at point blank
                // and a decay of 0.5, it is 10·0.5² = 2.5 at 2 units.
                forceNormal = -direction.normalized * forceMagnitudeAtPointBlank * Mathf.Pow(decayRatePerWorldUnit, contactToPlayerPosition.magnitude);

                rigidbody2D.AddForce(forceNormal);
                // Each velocity axis is clamped separately after the push, so recoil cannot build
                // up speed beyond the limits.
                rigidbody2D.velocity = new Vector2(Mathf.Clamp(rigidbody2D.velocity.x, -maxHorizontalSpeed, maxHorizontalSpeed), Mathf.Clamp(rigidbody2D.velocity.y, -maxVerticalSpeed, maxVerticalSpeed));
            }
            else
            {
                forceNormal = Vector2.zero;
                forceTangent = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// This spawns projectilesPerFire bullets on every Update while input is held, so the fire rate
    /// depends on frame rate.
    /// </summary>
    private void FireProjectile()
    {
        //if no projectiles are given, exit
        if (projectilesPerFire <= 0)
        {
            return;
        }

        //Loop code. Covers spawning 1 projectile or many projectiles
        for(int i = 0; i < projectilesPerFire; i++)
        {
            //Pick a random angle to confer a spread to the spawned projectile.
            float spread = Random.Range(-fireSpreadHalfAngleDegrees, fireSpreadHalfAngleDegrees);
            //Spawn the projectile, and make it face in the correct direction while inheriting any spread angle
            GameObject bulletGameObject = 
                Instantiate(liquidProjectilePrefab, 
                muzzleTransform.position, 
                Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x)* Mathf.Rad2Deg + spread));

            //The projectile always moves at the speed specified by the Bullet.cs component's data
            bulletGameObject.GetComponent<Rigidbody2D>().velocity = bulletGameObject.transform.right * bulletGameObject.GetComponent<Bullet>().linearSpeed;
        }
    }
}
