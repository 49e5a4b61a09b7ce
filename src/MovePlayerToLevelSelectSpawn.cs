/*
 * When the player has already played a level this session, moves this object to the spawn point of
 * the last played level. Otherwise the object keeps its scene position.
 */
using UnityEngine;

public class MovePlayerToLevelSelectSpawn : MonoBehaviour
{
    public Transform level1Spawn;
    public Transform level2Spawn;
    public Transform level3Spawn;

    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.Instance && GameManager.Instance.hasTraversedLevelThisSession)
        {
            LevelManager.LevelName lastLevelTraversed = GameManager.Instance.GetLastPlayedLevel();
            // A level name with no matching case leaves the position unchanged.
            switch (lastLevelTraversed)
            {
                case LevelManager.LevelName.LEVEL_1:
                    transform.position = level1Spawn.position;
                    break;
                case LevelManager.LevelName.LEVEL_2:
                    transform.position = level2Spawn.position;
                    break;
                case LevelManager.LevelName.LEVEL_3:
                    transform.position = level3Spawn.position;
                    break;
            }
        }
    }
}
