/*
 * Lets a UI input field tune the player's physics and movement values, and stores each accepted
 * value in PlayerPrefs so it is applied again on the next run. Start reads every stored key and
 * writes it onto the player's Rigidbody2D or PlayerMovement fields. After that, HandleInputChange
 * parses the field's text, passes it to the setter picked by the field enum, and saves. Each
 * setter checks a range first, and a rejected value changes neither the player nor the stored
 * preference. If PlayerMovement.Instance is missing, Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeValue : MonoBehaviour
{

    /// <summary>
    /// These strings are both the PlayerPrefs keys and, through valueNames, the dropdown labels, so
    /// renaming one loses any value saved under the old key.
    /// </summary>
    public const string textMass = "Mass";
    public const string textLinearDrag = "Linear_Drag";
    public const string textGravityScale = "Gravity_Scale";
    public const string textForceMagnitude = "Force_Magnitude";
    public const string textForceFalloffRate = "Force_Falloff_Rate";
    public const string textMaxEffectDistance = "Max_Effect_Distance";
    public const string textMaxHorizontalSpeed = "Max_Horizontal_Speed";
    public const string textMaxVerticalSpeed = "Max_Vertical_Speed";

    /// <summary>
    /// ChangeValueSelector casts the chosen dropdown index straight to FieldValues, so this order
    /// decides which setter a label reaches; for example, index 3 is "Force_Magnitude".
    /// </summary>
    public static string[] valueNames =
        {
        textMass,
        textLinearDrag,
        textGravityScale,
        textForceMagnitude,
        textForceFalloffRate,
        textMaxEffectDistance,
        textMaxHorizontalSpeed,
        textMaxVerticalSpeed,
    };

    private InputField inputField;

    /// <summary>
    /// Selects the setter that HandleInputChange calls; ChangeValueSelector overwrites it whenever
    /// the dropdown selection changes.
    /// </summary>
    [SerializeField] public FieldValues field = FieldValues.Mass;

    // Start is called before the first frame update
    void Start()
    {
        // With no player there is nothing to load into, so Start returns before caching the input
        // field or reading any preference.
        if (PlayerMovement.Instance == null)
        {
            return;
        }

        inputField = GetComponent<InputField>();

        LoadPrefVariables();
    }

    /// <summary>
    /// Each block runs only when its key exists, so a key that was never saved leaves the scene's
    /// own value on the player; prefValue is reused and carries nothing from one block to the next.
    /// </summary>
    private void LoadPrefVariables()
    {
        float prefValue = 0f;

        if (PlayerPrefs.HasKey(textMass))
        {
            prefValue = PlayerPrefs.GetFloat(textMass);
            PlayerMovement.Instance.GetComponent<Rigidbody2D>().mass = prefValue;
        }
        if (PlayerPrefs.HasKey(textLinearDrag))
        {
            prefValue = PlayerPrefs.GetFloat(textLinearDrag);
            PlayerMovement.Instance.GetComponent<Rigidbody2D>().drag = prefValue;
        }
        if (PlayerPrefs.HasKey(textGravityScale))
        {
            prefValue = PlayerPrefs.GetFloat(textGravityScale);
            PlayerMovement.Instance.GetComponent<Rigidbody2D>().gravityScale = prefValue;
        }
        if (PlayerPrefs.HasKey(textForceMagnitude))
        {
            prefValue = PlayerPrefs.GetFloat(textForceMagnitude);
            PlayerMovement.Instance.forceMagnitudeAtPointBlank = prefValue;
        }
        if (PlayerPrefs.HasKey(textForceFalloffRate))
        {
            prefValue = PlayerPrefs.GetFloat(textForceFalloffRate);
            PlayerMovement.Instance.decayRatePerWorldUnit = prefValue;
        }
        if (PlayerPrefs.HasKey(textMaxEffectDistance))
        {
            prefValue = PlayerPrefs.GetFloat(textMaxEffectDistance);
            PlayerMovement.Instance.maxEffectorDistance = prefValue;
        }
        if (PlayerPrefs.HasKey(textMaxHorizontalSpeed))
        {
            prefValue = PlayerPrefs.GetFloat(textMaxHorizontalSpeed);
            PlayerMovement.Instance.maxHorizontalSpeed = prefValue;
        }
        if (PlayerPrefs.HasKey(textMaxVerticalSpeed))
        {
            prefValue = PlayerPrefs.GetFloat(textMaxVerticalSpeed);
            PlayerMovement.Instance.maxVerticalSpeed = prefValue;
        }
    }

    public void HandleInputChange()
    {
        // Empty text is ignored, which also covers the field being cleared at the end of this
        // method.
        if (inputField.text == "")
        {
            return;
        }

        if (PlayerMovement.Instance == null)
        {
            return;
        }

        // Text that is not a number makes float.Parse throw, so nothing is set, saved or cleared
        // for that input.
        float value = float.Parse(inputField.text);

        switch (field)
        {
            case FieldValues.Mass:
                SetMass(value);
                break;
            case FieldValues.LinearDrag:
                SetLinearDrag(value);
                break;
            case FieldValues.GravityScale:
                SetGravityScale(value);
                break;
            case FieldValues.ForceMagnitude:
                SetForceMagnitude(value);
                break;
            case FieldValues.ForceFalloffRate:
                SetForceFalloffRate(value);
                break;
            case FieldValues.MaxEffectDistance:
                SetMaxEffectDistance(value);
                break;
            case FieldValues.MaxHorizontalSpeed:
                SetMaxHorizontalSpeed(value);
                break;
            case FieldValues.MaxVerticalSpeed:
                SetMaxVerticalSpeed(value);
                break;
        }

        // Save runs even when the setter rejected the value; in that case no new value has been
        // written.
        PlayerPrefs.Save();

        // The field is emptied for the next entry, so the applied value shows only on the player
        // and not in the field.
        inputField.text = "";
    }

    private void SetMass(float mass)
    {
        // Mass must be strictly positive, so zero and negative entries are dropped without notice.
        if (mass <= 0)
        {
            return;
        }
        PlayerMovement.Instance.GetComponent<Rigidbody2D>().mass = mass;
        PlayerPrefs.SetFloat(textMass, mass);
    }

    private void SetLinearDrag(float linearDrag)
    {
        // Zero drag is accepted here, unlike zero mass; only negative values are rejected.
        if (linearDrag < 0)
        {
            return;
        }
        PlayerMovement.Instance.GetComponent<Rigidbody2D>().drag = linearDrag;
        PlayerPrefs.SetFloat(textLinearDrag, linearDrag);
    }

    private void SetGravityScale(float gravityScale)
    {
        // Zero gravity scale is accepted, which turns off gravity on the player's body; negative
        // values are rejected.
        if (gravityScale < 0)
        {
            return;
        }
        PlayerMovement.Instance.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
        PlayerPrefs.SetFloat(textGravityScale, gravityScale);
    }

    private void SetForceMagnitude(float forceMagnitude)
    {
        // The accepted range is 0 to 100 inclusive, so 100 is stored and 100.5 is ignored.
        if (forceMagnitude < 0 || forceMagnitude > 100)
        {
            return;
        }
        PlayerMovement.Instance.forceMagnitudeAtPointBlank = forceMagnitude;
        PlayerPrefs.SetFloat(textForceMagnitude, forceMagnitude);
    }

    private void SetForceFalloffRate(float forceFalloffRate)
    {
        // Accepted range is the field's own, 0 to 0.99 inclusive.
        if (forceFalloffRate < 0 || forceFalloffRate > 0.99f)
        {
            return;
        }
        PlayerMovement.Instance.decayRatePerWorldUnit = forceFalloffRate;
        PlayerPrefs.SetFloat(textForceFalloffRate, forceFalloffRate);
    }

    private void SetMaxEffectDistance(float maxEffectDistance)
    {
        // The accepted range is 0 to 10 inclusive; for example, 10 is applied and 10.1 is ignored.
        if (maxEffectDistance < 0 || maxEffectDistance > 10)
        {
            return;
        }
        PlayerMovement.Instance.maxEffectorDistance = maxEffectDistance;
        PlayerPrefs.SetFloat(textMaxEffectDistance, maxEffectDistance);
    }

    private void SetMaxHorizontalSpeed(float maxHorizontalSpeed)
    {
        // Any non-negative cap is accepted, including 0.
        if (maxHorizontalSpeed < 0)
        {
            return;
        }
        PlayerMovement.Instance.maxHorizontalSpeed = maxHorizontalSpeed;
        PlayerPrefs.SetFloat(textMaxHorizontalSpeed, maxHorizontalSpeed);
    }

    private void SetMaxVerticalSpeed(float maxVerticalSpeed)
    {
        if (maxVerticalSpeed < 0)
        {
            return;
        }
        PlayerMovement.Instance.maxVerticalSpeed = maxVerticalSpeed;
        PlayerPrefs.SetFloat(textMaxVerticalSpeed, maxVerticalSpeed);
    }
}
