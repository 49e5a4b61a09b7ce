/*
 * Tracks progress and respawn state for the loaded level. Start counts the cleanable blocks and
 * NPCs in the scene; cleaning scripts then report through InformCleanableOverlayDestroyed and
 * InformNPCCleaned, each of which raises onGameStateUpdated. Save points store the respawn
 * position through SetCheckPointPosition, and ResetToCheckPoint moves the player back there.
 * HandleEndOfLevel folds the clean and NPC fractions into GameManager's save, keeping the best
 * value per level, and writes the save to disk.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
  /// <summary>
  /// Chooses which fields of the save HandleEndOfLevel updates; it is set per scene in the
  /// inspector.
  /// </summary>
  [SerializeField] private LevelName level;
  [System.Serializable]
  public enum LevelName {LEVEL_1 = 0, LEVEL_2 = 1, LEVEL_3 = 2}
  /// <summary>
  /// Stays at (0,0) until a save point is reached, so a respawn before any checkpoint goes to the
  /// origin.
  /// </summary>
  private Vector2 lastSavePoint;
  /// <summary>
  /// Keeps the last save point that had a SavePointVolume; a checkpoint without one updates the
  /// position but keeps the old volume.
  /// </summary>
  private SavePointVolume lastSaveVolume;
  public List<Sprite> npcSprites;

  private static LevelManager instance;
  public static LevelManager Instance { 
    get
      {
            return instance;
          }
  }
  private void Awake()
  {
      // Unity's overloaded == treats a destroyed instance as null, so a LevelManager in a later
      // scene can take over.
      if (instance == null)
      {
          instance = this;
      }
      else
      {
          Destroy(gameObject);
      }
  }
  private int numBlocksCanBeCleaned;
  private int numBlocksWereCleaned;
  private int numNPCSCanBeCleaned;
  private int numNPCSWereCleaned;
  private void Start()
  {
    // The totals are counted once, and FindObjectsOfType skips inactive objects, so objects
    // activated later are not included.
    numBlocksCanBeCleaned = FindObjectsOfType<CleanOverlayOnly>().Length;
    numBlocksWereCleaned = 0;
    numNPCSCanBeCleaned = FindObjectsOfType<CleanNPC>().Length;
    numNPCSWereCleaned = 0;
  }
  /// <summary>
  /// Raised after each reported clean so that listeners can refresh; the delegate is null when
  /// nothing has subscribed, hence the null checks.
  /// </summary>
  public delegate void OnGameStateUpdated();
	public OnGameStateUpdated onGameStateUpdated;
  public void ResetToCheckPoint(Transform t)
  {
    t.position = lastSavePoint;
    if (lastSaveVolume) lastSaveVolume.OnPlayerRespawn();
  }

  public void SetCheckPointPosition(Transform t)
  {
    Debug.Log("Save Point: " + t.name);
    SavePointVolume tempSaveVolume = t.GetComponent<SavePointVolume>();
    if (tempSaveVolume)
    {
      lastSaveVolume = tempSaveVolume;
    }
    lastSavePoint = t.position;
  }

  public void InformCleanableOverlayDestroyed()
  {
    numBlocksWereCleaned++;
    if (onGameStateUpdated != null)
      onGameStateUpdated();
  }

  public void InformNPCCleaned()
  {
    numNPCSWereCleaned++;
    if (onGameStateUpdated != null)
      onGameStateUpdated();
  }

  public void HandleEndOfLevel()
  {
    // As in the pause menu, a level with nothing to clean or rescue counts as complete.
    var percentageClean = GetCurrentCleanPercentage();
    // For example, 2 of 5 NPCs gives 0.4.
    var percentageNPCS = numNPCSCanBeCleaned == 0 ? 1f : (float)numNPCSWereCleaned / numNPCSCanBeCleaned;

    // Save the player progress.
    if (GameManager.Instance)
    {
      float curPercentageClean = 0f;
      float curPercentageNPCS = 0f;
      // Stored values are only raised, never lowered: a stored 0.6 with a new 0.4 keeps 0.6.
      switch(level)
      {
        case LevelName.LEVEL_1:
          curPercentageClean = GameManager.Instance.currentLoadedSave.level1CleanPercentage;
          curPercentageNPCS = GameManager.Instance.currentLoadedSave.level1NPCSavePercentage;

          // Save the max.
          if (percentageClean > curPercentageClean)
            GameManager.Instance.currentLoadedSave.level1CleanPercentage = percentageClean;
          if (percentageNPCS > curPercentageNPCS)
            GameManager.Instance.currentLoadedSave.level1NPCSavePercentage = percentageNPCS;
          break;
        
        case LevelName.LEVEL_2:
          curPercentageClean = GameManager.Instance.currentLoadedSave.level2CleanPercentage;
          curPercentageNPCS = GameManager.Instance.currentLoadedSave.level2NPCSavePercentage;

          // Save the max.
          if (percentageClean > curPercentageClean)
            GameManager.Instance.currentLoadedSave.level2CleanPercentage = percentageClean;
          if (percentageNPCS > curPercentageNPCS)
            GameManager.Instance.currentLoadedSave.level2NPCSavePercentage = percentageNPCS;
          Debug.Log("Level 2 Saved - " + percentageClean + "," + percentageNPCS);
          break;
        
        case LevelName.LEVEL_3:
          curPercentageClean = GameManager.Instance.currentLoadedSave.level3CleanPercentage;
          curPercentageNPCS = GameManager.Instance.currentLoadedSave.level3NPCSavePercentage;

          // Save the max.
          if (percentageClean > curPercentageClean)
            GameManager.Instance.currentLoadedSave.level3CleanPercentage = percentageClean;
          if (percentageNPCS > curPercentageNPCS)
            GameManager.Instance.currentLoadedSave.level3NPCSavePercentage = percentageNPCS;
          break;
        
        default:
          Debug.LogError("Level Manager does not have level name specified.");
          break;
      }
      // Writes the whole save file even when no value improved, including in the default case.
      GameManager.Instance.SaveGame();
    }
  }

  #region For Pause Menu
  /// <summary>
  /// For example, 3 of 4 blocks gives 0.75, and a level with zero blocks gives 1.
  /// </summary>
  public float GetCurrentCleanPercentage()
  {
    if (numBlocksCanBeCleaned == 0)
    {
      return 1.0f;
    }
    return (float)numBlocksWereCleaned / (float)numBlocksCanBeCleaned;
  }

  public int GetSavedNumNPCs()
  {
    return numNPCSWereCleaned;
  }

  public int GetTotalNumNPCs()
  {
    return numNPCSCanBeCleaned;
  }
  #endregion
}
