/*
 * In level select, shows each level's object only when the save records that level's NPC save
 * percentage as exactly 1, and hides it otherwise. Without a GameManager the objects keep their
 * scene state.
 */
using UnityEngine;

public class HideNPCsInLevelSelect : MonoBehaviour
{
    public GameObject level1HideNPC;
    public GameObject level2HideNPC;
    public GameObject level3HideNPC;

    void Start()
    {
        if (GameManager.Instance)
        {
            SaveGame save = GameManager.Instance.currentLoadedSave;
            // The check is for exact equality, so a partial value such as 0.5 hides the object.
            if (save.level1NPCSavePercentage == 1)
            {
                level1HideNPC.SetActive(true);
            }
            else
            {
                level1HideNPC.SetActive(false);
            }

            if (save.level2NPCSavePercentage == 1)
            {
                level2HideNPC.SetActive(true);
            }
            else
            {
                level2HideNPC.SetActive(false);
            }

            if (save.level3NPCSavePercentage == 1)
            {
                level3HideNPC.SetActive(true);
            }
            else
            {
                level3HideNPC.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
