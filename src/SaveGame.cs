/*
 * A serializable record of per-level clean and NPC-save percentages and of which levels are
 * unlocked.
 */
using UnityEngine;

[System.Serializable]
public class SaveGame
{
    public float level1CleanPercentage;
    public float level1NPCSavePercentage;

    public bool isLevel2Unlocked;

    public float level2CleanPercentage;
    public float level2NPCSavePercentage;

    public bool isLevel3Unlocked;

    public float level3CleanPercentage;
    public float level3NPCSavePercentage;

    public SaveGame()
    {
        isLevel2Unlocked = false;
        isLevel3Unlocked = false;
    }

    /// <summary>
    /// The copy constructor carries over only the two unlock flags; the percentages start at zero.
    /// </summary>
    public SaveGame(SaveGame other)
    {
        this.isLevel2Unlocked = other.isLevel2Unlocked;
        this.isLevel3Unlocked = other.isLevel3Unlocked;
    }
}
