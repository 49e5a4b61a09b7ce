/*
 * Draws an on-screen thumbstick. Touch code passes screen positions to SetScreenPositionOfStick,
 * which places the knob along the touch direction, clamps it to the outer radius and restarts a
 * timer. Once that timer reaches timeBeforeReversion with no fresh input, Update pulls the knob
 * back toward the area centre at reversionSpeed per second. The radius properties size the outer
 * and inner zones from the area's scaled width.
 */
using UnityEngine;

public class ThumbstickManager : MonoBehaviour
{
    public RectTransform areaCenterTransform;
    public RectTransform stickTransform;
    private Vector2 currentDisplacementDirection = Vector2.zero;
    private float currentMagnitude = 0;

    [SerializeField] float timeBeforeReversion = 1f;
    [SerializeField] float reversionSpeed = 24f;
    [SerializeField] float outerDeadZone=.75f;
    [SerializeField] float innerDeadZone=.125f;

    private static ThumbstickManager instance;
    public static ThumbstickManager Instance { get { return instance; } }

    void Awake()
    {
        // The first instance becomes the shared one and starts with the knob centred; any later
        // copy destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
            stickTransform.position = areaCenterTransform.position;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()

    {
        Debug.Log(CenterInWorldSpace);
        Debug.Log(JoystickRadius);
    }

    // Update is called once per frame
    void Update()
    {
        if (timeSinceLastInputGiven < timeBeforeReversion)
        {
            timeSinceLastInputGiven += Time.deltaTime;
        }
        else
        {
            // Holding the timer at the limit stops it from growing without bound while the stick
            // is idle.
            timeSinceLastInputGiven = timeBeforeReversion;
            currentMagnitude -= reversionSpeed*Time.deltaTime;
            if(currentMagnitude <= 0)
            {
                currentMagnitude = 0;
                currentDisplacementDirection = Vector2.zero;
            }
            // With the magnitude at zero the direction is also zeroed, so the knob rests exactly
            // on the centre.
            stickTransform.position = currentMagnitude * (Vector3)currentDisplacementDirection + (Vector3)CenterInWorldSpace;
        }
    }

    public Vector2 CenterInWorldSpace
    {
        get
        {
            return areaCenterTransform.position;
        }
    }

    public float JoystickRadius
    {
        get
        {
            // This is half the scaled width times the dead-zone fraction. For example, a
            // 200-unit-wide area at scale 1 with 0.75 gives a radius of 75.
            return Vector2.Scale(areaCenterTransform.rect.size, areaCenterTransform.lossyScale).x*outerDeadZone * .5f;
        }
    }

    public float JoystickInnerRadius
    {
        get
        {
            return Vector2.Scale(areaCenterTransform.rect.size, areaCenterTransform.lossyScale).x * innerDeadZone * .5f;
        }
    }

    float timeSinceLastInputGiven = 0f;

    public void SetScreenPositionOfStick(Vector2 screenPosition)
    {
        Vector2 directionToStickPosition = screenPosition - CenterInWorldSpace;
        // A touch exactly on the center puts the stick there with no direction, as a zero vector
        // is not normalized.
        currentDisplacementDirection = directionToStickPosition == Vector2.zero ? Vector2.zero : directionToStickPosition.normalized;
        // Clamping keeps the knob inside the outer radius even when the touch lies farther out.
        currentMagnitude = Mathf.Clamp(directionToStickPosition.magnitude,0,JoystickRadius);
        stickTransform.position = ((Vector3)CenterInWorldSpace + (Vector3)(currentDisplacementDirection * currentMagnitude));
        timeSinceLastInputGiven = 0;
    }
    
    
}
