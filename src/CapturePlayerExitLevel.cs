/*
 * When an object tagged Player enters the trigger, loads the configured scene. If progress updates
 * are switched on and a game manager exists, it also marks the chosen level unlocked in the loaded
 * save, lets any level manager close out the level, and then saves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CapturePlayerExitLevel : MonoBehaviour
{
    public string levelStringToLoad;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            SceneManager.LoadScene(levelStringToLoad);

            if (shouldUpdateGameProgress && GameManager.Instance)
            {
                // Any other enum value unlocks nothing, but the end-of-level handling and the save
                // below still run.
                switch (levelToUnlock)
                {
                    case PlayerProgressBool.LEVEL_2_UNLOCKED:
                        GameManager.Instance.currentLoadedSave.isLevel2Unlocked = true;
                        break;
                    case PlayerProgressBool.LEVEL_3_UNLOCKED:
                        GameManager.Instance.currentLoadedSave.isLevel3Unlocked = true;
                        break;
                }

                LevelManager.Instance?.HandleEndOfLevel();
                GameManager.Instance.SaveGame();
            }
        }
    }

    //Save State Info
    [Header("Save State Info")]
    public bool shouldUpdateGameProgress = false;
    public PlayerProgressBool levelToUnlock;


    
}
