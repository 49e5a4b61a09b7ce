/*
 * Enables the transition scripts on the level 2 and level 3 doors from the unlock flags in
 * GameManager's save, or enables both when no GameManager exists, such as when this scene runs on
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectManager : MonoBehaviour
{
  public bool enableLevel2;
  public GameObject level2Door;
  public bool enableLevel3;
  public GameObject level3Door;
  public bool enableLevelTutorial = true;

  void Start()
  {
    if (GameManager.Instance)
    {
      Debug.Log("There is a game manager");
      // Only the component's enabled flag changes; the door objects themselves stay in the scene.
      level2Door.GetComponent<CapturePlayerTransitionLevel>().enabled = (GameManager.Instance.currentLoadedSave.isLevel2Unlocked);
      level3Door.GetComponent<CapturePlayerTransitionLevel>().enabled = (GameManager.Instance.currentLoadedSave.isLevel3Unlocked);
    }
    else
    {
      // Init to true if a game manager is not available.
      level2Door.GetComponent<CapturePlayerTransitionLevel>().enabled = true;
      level3Door.GetComponent<CapturePlayerTransitionLevel>().enabled = true;
    }
  }
}
