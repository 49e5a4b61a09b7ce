/*
 * Shows a level's progress as a bar scaled on x by the clean fraction, plus a row of triangle
 * sprites. Each NPC in the level gets an unlit triangle, and each saved NPC a lit one. In level
 * select it reads once from GameManager's save for levelName. Elsewhere it draws once at Start and
 * again on every LevelManager.onGameStateUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressMonitor : MonoBehaviour
{
    public List<SpriteRenderer> triangleVisualList;
    public Transform cleanVisual;
    public Sprite unlitVisual;
    public Sprite litVisual;

    [Header("Level Select - only in level select level")]
    public bool isLevelSelect;
    public LevelManager.LevelName levelName;

    void Start()
    {
        if (isLevelSelect)
        {
            float cleanAmount = 0;
            // Without a GameManager, these defaults show one lit triangle and a bar of zero width.
            int numNPC = 1;
            int totalNPC = 1;

            if (GameManager.Instance)
            {
                switch (levelName)
                {
                    case LevelManager.LevelName.LEVEL_1:
                        cleanAmount = GameManager.Instance.currentLoadedSave.level1CleanPercentage;
                        totalNPC = 1;
                        // The saved fraction is multiplied by the NPC count and truncated; for
                        // level 3, 0.67 gives 2.01 and so 2, while 0.66 gives 1.98 and so 1.
                        numNPC = (int)(GameManager.Instance.currentLoadedSave.level1NPCSavePercentage * totalNPC);
                        break;
                    case LevelManager.LevelName.LEVEL_2:
                        cleanAmount = GameManager.Instance.currentLoadedSave.level2CleanPercentage;
                        totalNPC = 2;
                        numNPC = (int)(GameManager.Instance.currentLoadedSave.level2NPCSavePercentage * totalNPC);
                        break;
                    case LevelManager.LevelName.LEVEL_3:
                        cleanAmount = GameManager.Instance.currentLoadedSave.level3CleanPercentage;
                        totalNPC = 3;
                        numNPC = (int)(GameManager.Instance.currentLoadedSave.level3NPCSavePercentage * totalNPC);
                        break;
                }
            }

            UpdateCleanVisual(cleanAmount);
            UpdateNPCVisual(numNPC, totalNPC);
        }
        else
        {
            // Outside level select, LevelManager.Instance must already exist here.
            LevelManager.Instance.onGameStateUpdated += UpdateSelf;
            UpdateSelf();
        }
    }

    public void UpdateSelf()
    {
        float cleanAmount = LevelManager.Instance.GetCurrentCleanPercentage();
        int numNPCs = LevelManager.Instance.GetSavedNumNPCs();
        int totalNPCs = LevelManager.Instance.GetTotalNumNPCs();
        
        UpdateCleanVisual(cleanAmount);
        UpdateNPCVisual(numNPCs, totalNPCs);
    }

    void UpdateCleanVisual(float cleanPercentage)
    {
        if (cleanVisual)
        {
            Vector3 newScale = cleanVisual.localScale;
            // Only x changes, so a cleanPercentage of 0.5 halves the bar's width and leaves y and
            // z as they were.
            newScale.x = cleanPercentage;
            cleanVisual.localScale = newScale;
        }
    }

    void UpdateNPCVisual(int numNPC, int totalNPC)
    {
        // Lit overrides unlit, and slots beyond totalNPC get no sprite; for example, total 2 and
        // saved 1 over three slots gives lit, unlit, empty.
        for (int i = 0; i < triangleVisualList.Count; i++)
        {
            // Show how many NPCs are in the level
            if (i < totalNPC)
            {
                triangleVisualList[i].sprite = unlitVisual;
            }
            else
            {
                triangleVisualList[i].sprite = null;
            }

            // Show how many NPCs are saved in the level
            if (i < numNPC)
            {
                triangleVisualList[i].sprite = litVisual;
            }
        }
    }
}
