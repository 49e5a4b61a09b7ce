/*
 * At Start, overrides the player's Rigidbody2D and PlayerMovement tuning values from PlayerPrefs,
 * one key per value. Each value is applied only when its key is present, so a missing key leaves
 * the inspector value in place. The order of the reads does not matter, since each key sets a
 * separate field.
 */
using UnityEngine;

public class LoadPlayerPrefs : MonoBehaviour
{
  PlayerMovement playerMovement;
  Rigidbody2D rigidbody2;

  void Start()
  {
    rigidbody2 = GetComponent<Rigidbody2D>();
    playerMovement = GetComponent<PlayerMovement>();
    LoadPrefVariables();
  }

  void LoadPrefVariables()
  {
    // Without PlayerMovement nothing is applied, not even the Rigidbody2D values; when
    // PlayerMovement is present, a Rigidbody2D is assumed to be present too, since it is not
    // checked.
    if (playerMovement == null)
    {
      return;
    }

    // temp only carries each value read; its starting 0 is never applied, because every use
    // follows a HasKey check.
    float temp = 0.0f;
    if (PlayerPrefs.HasKey("Mass"))
    {
      temp = PlayerPrefs.GetFloat("Mass");
      rigidbody2.mass = temp;
    }

    if (PlayerPrefs.HasKey("Linear_Drag"))
    {
      temp = PlayerPrefs.GetFloat("Linear_Drag");
      rigidbody2.drag = temp;
    }

    if (PlayerPrefs.HasKey("Gravity_Scale"))
    {
      temp = PlayerPrefs.GetFloat("Gravity_Scale");
      rigidbody2.gravityScale = temp;
    }

    if (PlayerPrefs.HasKey("Force_Magnitude"))
    {
      temp = PlayerPrefs.GetFloat("Force_Magnitude");
      playerMovement.forceMagnitudeAtPointBlank = temp;
    }

    if (PlayerPrefs.HasKey("Force_Falloff_Rate"))
    {
      temp = PlayerPrefs.GetFloat("Force_Falloff_Rate");
      playerMovement.decayRatePerWorldUnit = temp;
    }

    if (PlayerPrefs.HasKey("Max_Effect_Distance"))
    {
      temp = PlayerPrefs.GetFloat("Max_Effect_Distance");
      playerMovement.maxEffectorDistance = temp;
    }

    if (PlayerPrefs.HasKey("Max_Horizontal_Speed"))
    {
      temp = PlayerPrefs.GetFloat("Max_Horizontal_Speed");
      playerMovement.maxHorizontalSpeed = temp;
    }
    if (PlayerPrefs.HasKey("Max_Vertical_Speed"))
    {
      temp = PlayerPrefs.GetFloat("Max_Vertical_Speed");
      playerMovement.maxVerticalSpeed = temp;
    }
  }

  void Update()
  {

  }
}
