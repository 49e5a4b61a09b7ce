using UnityEngine;

/// <summary>
/// This is a plain C# singleton rather than a MonoBehaviour, so it persists across scene loads. The
/// constructor is protected so subclasses can override the virtual input members.
/// </summary>
public class InputManager
{
    //Control to which the player is bound to.
    protected InputType currentInputType = InputType.TOUCH_RELATIVE;
    private bool isTouchEnabled = true;

    //Touch Information
    private UnityEngine.Touch theTouch;
    public Vector2 touchStartPosition;
    public Vector2 touchEndPosition;
    public Vector2 direction;

    //We create a Screen Space threshold where the touch needs to move away from it's initial input in order for the player to move.
    public float touchMinMoveThresholdScreenSpace = .5f;  // difference between start and end position to be considered a swipe

    protected static InputManager instance = new InputManager();

    //References for Touch Area Control
    private bool touchAreaBegan = false;
    public bool isCurrentTouchInsideJoystick = false;

    public static InputManager Instance { get { return instance; } }

    public bool IsTouchEnabled { get { return isTouchEnabled; } }

    public virtual int touchCount => Input.touchCount;

    protected InputManager() { }

    /// <summary>
    /// The on-screen thumbstick is shown only for the TOUCH_AREA scheme. It is hidden for every
    /// other scheme when one exists.
    /// </summary>
    public virtual void SetInputType(InputType inputType)
    {
        if (inputType == InputType.TOUCH_AREA)
        {
            if (ThumbstickManager.Instance)
            {
                ThumbstickManager.Instance.gameObject.SetActive(true);
            }
        }
        else
        {
            if (ThumbstickManager.Instance)
            {
                ThumbstickManager.Instance.gameObject.SetActive(false);
            }
        }


        currentInputType = inputType;
    }

    public void LoadInputFromPlayerPrefs()
    {

        if (PlayerPrefs.HasKey("Control_Type"))
        {
            string controlTypeString = PlayerPrefs.GetString("Control_Type");
            InputType controlTypeFromPref = InputType.TOUCH_AND_DRAG;
            // When parsing fails, TryParse resets the out value to the enum default, not
            // TOUCH_AND_DRAG. That default is what gets applied.
            if (!System.Enum.TryParse(controlTypeString, out controlTypeFromPref))
            {
                Debug.LogError("Control type in Player Prefs was " + controlTypeString);
            }

            SetInputType(controlTypeFromPref);
        }
        else
        {
            Debug.LogWarning("Player Prefs does not have control type in keys");
            SetInputType(InputType.TOUCH_AND_DRAG);
        }
    }
    /// <summary>
    /// Computes direction for player based on Control type.
    /// </summary>
    /// <returns></returns>
    public virtual Vector2 GetInputDirection()
    {
        // While the pause menu has disabled touch, the result is zero and the stored direction is
        // left untouched.
        if (isTouchEnabled == false)
        {
            return Vector2.zero;
        }
        switch (currentInputType)
        {
            case InputType.TOUCH_AND_DRAG:
                {
                    GetInputDirectionTouchAndDrag();
                    break;
                }
            case InputType.TOUCH_AREA:
                {
                    GetInputDirectionTouchArea();
                    break;
                }
            case InputType.TOUCH_RELATIVE:
                {
                    GetInputDirectionTouchRelative();
                    break;
                }
        }

        // The helpers write to the shared direction field. Any scheme not handled above returns
        // the previous frame's value.
        return direction;
    }

    ///Functions for getting direction of player based on Control

    ///In Touch and Drag, the player begins to move upon first touch. 
    ///The direction of movement is determined by the position of the last touch.
    ///As soon as the finger is no longer down, the player stops.
    private void GetInputDirectionTouchAndDrag()
    {
        if (Input.touchCount > 0)
        {
            theTouch = Input.GetTouch(0);
            if (theTouch.phase == UnityEngine.TouchPhase.Began)
            {
                // A new press starts with no drag, not from where the last press was released.
                touchStartPosition = theTouch.position;
                touchEndPosition = theTouch.position;
            }
            else if (theTouch.phase == UnityEngine.TouchPhase.Moved || theTouch.phase == UnityEngine.TouchPhase.Ended)
            {
                touchEndPosition = theTouch.position;
            }
        }

        // The drag is compared in screen space before it is normalized below.
        direction = touchEndPosition - touchStartPosition;

        // theTouch holds the last touch read, so after release the Ended phase still zeroes the
        // direction.
        if (Input.touchCount == 0 || theTouch.phase == UnityEngine.TouchPhase.Ended || direction.magnitude < touchMinMoveThresholdScreenSpace)
        {
            direction = Vector2.zero;
        }
        else
        {
            direction = (touchEndPosition - touchStartPosition);
            direction.Normalize();
        }
    }

    private void GetInputDirectionTouchRelative()
    {
        if (Input.touchCount > 0)
        {
            theTouch = Input.GetTouch(0);
            if (theTouch.phase == UnityEngine.TouchPhase.Began)
            {
                touchStartPosition = theTouch.position;
            }
            else if (theTouch.phase == UnityEngine.TouchPhase.Moved || theTouch.phase == UnityEngine.TouchPhase.Ended)
            {
                touchEndPosition = theTouch.position;
            }
        }

        // The direction is set only on Began and cleared on Ended, so it holds for the whole
        // press. Dragging the finger does not re-aim.
        if (theTouch.phase == UnityEngine.TouchPhase.Ended)
        {
            direction = Vector2.zero;
        }
        else if (theTouch.phase == UnityEngine.TouchPhase.Began)
        {
            // This requires a live PlayerMovement instance and a main camera at the moment the
            // touch begins.
            Vector3 playerPosition = PlayerMovement.Instance.transform.position;

            Vector3 playerScreenPosition3D = Camera.main.WorldToScreenPoint(playerPosition);
            Vector2 playerScreenPosition = new Vector2(playerScreenPosition3D.x, playerScreenPosition3D.y);

            direction = (touchStartPosition - playerScreenPosition);
            direction.Normalize();
        }

    }

    private void GetInputDirectionTouchArea()
    {
        Vector2 centerPos = ThumbstickManager.Instance.CenterInWorldSpace;
        float radius = ThumbstickManager.Instance.JoystickRadius;
        float innerRadius = ThumbstickManager.Instance.JoystickInnerRadius;

        //Count how many touches are being processed. If none are, break early
        if (Input.touchCount > 0)
        {
            theTouch = Input.GetTouch(0);
        }
        else
        {
            direction = Vector2.zero;
            return;
        }

        if (theTouch.phase == UnityEngine.TouchPhase.Ended || theTouch.phase == UnityEngine.TouchPhase.Canceled)
        {
            touchAreaBegan = false;
        }
        else
        {
            Vector2 currentTouchScreenSpace = theTouch.position;
            // The thumbstick center is a screen-space UI position, so this offset is in screen
            // pixels despite its name.
            Vector2 currentTouchWorldSpace = (currentTouchScreenSpace - centerPos);
            float currentTouchWorldSpaceSquaredMagnitude = currentTouchWorldSpace.sqrMagnitude;

            if (theTouch.phase == UnityEngine.TouchPhase.Began)
            {
                float squaredRadius = radius * radius;
                // A press steers only if it starts inside the outer radius. A press that later
                // slides out keeps control until it is released.
                if (currentTouchWorldSpaceSquaredMagnitude <= squaredRadius)
                {
                    touchAreaBegan = true;
                }
            }

            if (touchAreaBegan)
            {
                ThumbstickManager.Instance.SetScreenPositionOfStick(currentTouchScreenSpace);
                //then calculate vector from center of touchpad to touch point
                //calculate PlayerMovement with direction
                //Calculate distance between centerpad and touchpoint
                if ((currentTouchWorldSpaceSquaredMagnitude >= (innerRadius * innerRadius)))
                {
                    direction = (currentTouchWorldSpace).normalized;

                }
                else
                {
                    direction = Vector2.zero;
                }
            }
            else
            {
                // A touch that began outside the pad drives no movement and recenters the stick.
                ThumbstickManager.Instance.SetScreenPositionOfStick(centerPos);
                direction = Vector2.zero;
            }
        }
    }
    //Intentionally non-virtual, as all implementations of input manager should have these two methods
    public void DisableTouchInput()
    {
        isTouchEnabled = false;
    }

    public void EnableTouchInput()
    {
        isTouchEnabled = true;
    }


}
