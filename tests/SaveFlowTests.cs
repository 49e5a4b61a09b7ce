using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveFlowTests : EngineTest
{
    GameManager manager;

    /// <summary>Scene 0 holds the managers on one object; its level-select scene is "LevelSelect".</summary>
    void RegisterBoot()
    {
        Host.RegisterScene("Boot", () =>
        {
            manager = Make<GameManager>("Managers");
            Host.Set(manager, "LevelSelectString", "LevelSelect");
            manager.gameObject.AddComponent<UIManager>();
            manager.gameObject.AddComponent<DontDestroyOnLoad>();
        });
        Host.RegisterScene("LevelSelect", () => { });
    }

    void Boot()
    {
        SceneManager.LoadScene(0);
        Host.Step();
        Host.Step();
    }

    [Fact]
    public void C1_BootWritesDefaultSaveLoadsLevelSelectAndKeepsOneManager()
    {
        RegisterBoot();
        Boot();

        Assert.Equal("LevelSelect", Host.ActiveScene);
        Assert.True(GameManager.Instance);
        SaveGame written = JsonUtility.FromJson<SaveGame>(File.ReadAllText(SaveFile));
        Assert.False(written.isLevel2Unlocked || written.isLevel3Unlocked);

        GameManager first = GameManager.Instance;
        SceneManager.LoadScene(0);
        Host.Step();
        Assert.False(manager);
        Assert.Same(first, GameManager.Instance);
    }

    [Fact]
    public void C1_BootReadsAnExistingSaveBack()
    {
        File.WriteAllText(SaveFile, JsonUtility.ToJson(new SaveGame { isLevel2Unlocked = true, level1CleanPercentage = 0.5f }));
        RegisterBoot();
        Boot();

        Assert.True(GameManager.Instance.currentLoadedSave.isLevel2Unlocked);
        Assert.Equal(0.5f, GameManager.Instance.currentLoadedSave.level1CleanPercentage);
    }
}
