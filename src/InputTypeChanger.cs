/*
 * Applies and stores the player's touch control scheme. Start reads the choice saved in
 * PlayerPrefs under "Control_Type" and passes the matching InputType to InputManager.
 * ChangeToControl does the same for a UI choice and saves it. ButtonIndex shows one GameObject
 * from buttonTransforms and hides the one shown before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputTypeChanger : MonoBehaviour
{
  public const string controlType = "Control_Type";
  public const string optionDrag = "TOUCH_AND_DRAG";
  public const string optionArea = "TOUCH_AREA";
  public const string optionRelative = "TOUCH_RELATIVE";

  private int buttonIndex = 0;
  /// <summary>
  /// The setter hides the old entry before showing the new one, so buttonTransforms needs an entry
  /// at every index used, which is 0 and 1 here.
  /// </summary>
  protected int ButtonIndex
  {
    get { return buttonIndex; }
    set 
    {
      buttonTransforms[buttonIndex].SetActive(false);
      buttonIndex = value;
      buttonTransforms[buttonIndex].SetActive(true);
    }
  }

  public List<GameObject> buttonTransforms;

  void Start()
  {
    // Without an InputManager, nothing is applied and the shown button is left as it is.
    if (InputManager.Instance == null)
    {
      return;
    }
    // Get the settings that was previously set.
    string controlSelection = "";
    if (PlayerPrefs.HasKey(controlType))
    {
      controlSelection = PlayerPrefs.GetString(controlType);
    }
    // An empty or unknown stored string matches no case, so the input type and the button stay as
    // they were.
    switch (controlSelection)
    {
      case optionDrag:
      {
        InputManager.Instance.SetInputType(InputType.TOUCH_AND_DRAG);
        ButtonIndex = 0;
        break;
      }
      case optionArea:
      {
        InputManager.Instance.SetInputType(InputType.TOUCH_AREA);
        ButtonIndex = 1;
        break;
      }
      case optionRelative:
      {
        InputManager.Instance.SetInputType(InputType.TOUCH_RELATIVE);
        // Relative touch shares button 0 with the drag option.
        ButtonIndex = 0;
        break;
      }
    }
  }

  public void ChangeToControl(int inputType)
  {
    if (InputManager.Instance != null)
    {
      // The int is cast straight to InputType, so the enum values must match the 0, 1 and 2 used
      // below; any other value still reaches InputManager but saves no preference.
      InputManager.Instance.SetInputType((InputType)inputType);
    }
    switch (inputType)
    {
      case 0:
      {
        PlayerPrefs.SetString(controlType, optionDrag); 
        ButtonIndex = 0;
        break;
      }
      case 1:
      {
        PlayerPrefs.SetString(controlType, optionArea);
        ButtonIndex = 1;
        break;
      }
      case 2:
      {
        PlayerPrefs.SetString(controlType, optionRelative);
        ButtonIndex = 0;
        break;
      }
    }
    PlayerPrefs.Save();

    Debug.Log("PlayerPrefs saved: " + PlayerPrefs.GetString(controlType));
  }
}
