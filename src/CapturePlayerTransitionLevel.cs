/*
 * A door that loads another scene when a Player-tagged object enters its trigger. If it is a
 * level-select door and a game manager exists, it first hands its level to
 * GameManager.SetLastPlayedLevel. Enabling or disabling the component also switches its box
 * collider, and can tint its sprite grey or back to white.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CapturePlayerTransitionLevel : MonoBehaviour
{
    public string newLevelScene;

    public bool isLevelSelectDoor;
    public LevelManager.LevelName levelSelectDoorLevel;
    public bool shouldGreyOutIfDisabled;
    public Color greyOutcolor;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Debug.Log("Level Loaded: " + newLevelScene);
            if (isLevelSelectDoor && GameManager.Instance)
            {
                GameManager.Instance.SetLastPlayedLevel(levelSelectDoorLevel);
            }
            SceneManager.LoadScene(newLevelScene);
        }
    }

    private void OnDisable()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        if (shouldGreyOutIfDisabled)
        {
            GetComponent<SpriteRenderer>().color = greyOutcolor;
        }
    }

    private void OnEnable()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        if (shouldGreyOutIfDisabled)
        {
            GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
