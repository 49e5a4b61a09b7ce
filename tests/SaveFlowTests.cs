using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveFlowTests : EngineTest
{
    [Fact]
    public void C1_BootWritesDefaultSaveLoadsLevelSelectAndKeepsOneManager()
    {
        Boot();

        Assert.Equal(GameScenes.LevelSelect, Host.ActiveScene);
        SaveGame written = JsonUtility.FromJson<SaveGame>(File.ReadAllText(SaveFile));
        Assert.False(written.isLevel2Unlocked || written.isLevel3Unlocked);

        GameManager first = GameManager.Instance;
        SceneManager.LoadScene(0);
        Host.Step();
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Same(first, GameManager.Instance);
    }

    [Fact]
    public void C1_BootReadsAnExistingSaveBack()
    {
        File.WriteAllText(SaveFile, JsonUtility.ToJson(new SaveGame { isLevel2Unlocked = true, level1CleanPercentage = 0.5f }));
        Boot();

        Assert.True(GameManager.Instance.currentLoadedSave.isLevel2Unlocked);
        Assert.Equal(0.5f, GameManager.Instance.currentLoadedSave.level1CleanPercentage);
    }
}
