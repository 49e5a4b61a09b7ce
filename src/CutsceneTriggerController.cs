/*
 * Shows the cutscene object when a Player-tagged collider enters the trigger, and OnEndCutscene
 * hides it again.
 */
using UnityEngine;

public class CutsceneTriggerController : MonoBehaviour
{
    public GameObject cutscene;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            cutscene.SetActive(true);
        }
    }

    public void OnEndCutscene()
    {
        cutscene.SetActive(false);
    }
}
