/*
 * Drives the save and level flow through the engine host. Each test boots or loads a scene, then
 * moves the player or calls manager methods, and steps the host. It then checks the active scene,
 * the save file on disk and the GameManager's loaded save. SaveFlowTests covers booting with and
 * without an existing save; LevelFlowTests covers doors, exits, returning to level select,
 * progress markers, options and the title card.
 */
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
        // Reloading scene 0 after boot must not add a second manager, and the instance afterwards
        // has to be the one from the first boot.
        SceneManager.LoadScene(0);
        Host.Step();
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Same(first, GameManager.Instance);
    }

    [Fact]
    public void C1_BootReadsAnExistingSaveBack()
    {
        // The save is written before Boot so the boot path has to read it back instead of writing
        // a default one.
        File.WriteAllText(SaveFile, JsonUtility.ToJson(new SaveGame { isLevel2Unlocked = true, level1CleanPercentage = 0.5f }));
        Boot();

        Assert.True(GameManager.Instance.currentLoadedSave.isLevel2Unlocked);
        Assert.Equal(0.5f, GameManager.Instance.currentLoadedSave.level1CleanPercentage);
    }
}

public class LevelFlowTests : EngineTest
{
    static GameObject Door(int level) => GameObject.Find("Level" + level + "Door");
    /// <summary>
    /// Teleports the player and steps twice before returning; the door and exit tests assert the
    /// scene change and saved results right after this call.
    /// </summary>
    static void MovePlayerTo(Vector3 position)
    {
        PlayerMovement.Instance.transform.position = position;
        Host.Step();
        Host.Step();
    }

    [Fact]
    public void C2_DoorsFollowTheSaveAndGreyOutWhenDisabled()
    {
        Boot();
        var door2 = Door(2).GetComponent<CapturePlayerTransitionLevel>();
        // With a default save level 2 is locked, so its door component, its collider and its
        // colour all follow the lock.
        Assert.False(door2.enabled);
        Assert.False(Door(2).GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(door2.greyOutcolor, Door(2).GetComponent<SpriteRenderer>().color);

        // Re-enabling the door component alone turns its collider back on and restores white.
        door2.enabled = true;
        Assert.True(Door(2).GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(Color.white, Door(2).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void C2_WithoutGameManagerEveryDoorIsEnabled()
    {
        // Loading level select directly skips Boot, so no GameManager exists and every door is
        // left enabled.
        Load(GameScenes.LevelSelect);
        Assert.True(Door(2).GetComponent<CapturePlayerTransitionLevel>().enabled);
        Assert.True(Door(3).GetComponent<CapturePlayerTransitionLevel>().enabled);
    }

    [Fact]
    public void C3_EnteringADoorRecordsTheLevelAndLoadsItsScene()
    {
        Boot();
        MovePlayerTo(Door(1).transform.position);
        Assert.Equal(GameScenes.Level1, Host.ActiveScene);
        Assert.True(GameManager.Instance.hasTraversedLevelThisSession);
        Assert.Equal(LevelManager.LevelName.LEVEL_1, GameManager.Instance.GetLastPlayedLevel());
    }

    [Fact]
    public void C3_ALockedDoorStaysGreyAndLoadsNothing()
    {
        Boot();
        MovePlayerTo(Door(2).transform.position);
        Assert.Equal(GameScenes.LevelSelect, Host.ActiveScene);
        Assert.False(GameManager.Instance.hasTraversedLevelThisSession);
        // The locked door keeps the grey of 0.5 on each channel even with the player standing on
        // it.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Door(2).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void C4_ReturningPutsThePlayerAtTheLastLevelsSpawnOnlyAfterALevel()
    {
        Boot();
        // Right after boot no level has been played, so the player stays at the origin; once
        // LEVEL_2 is recorded, reloading level select places the player at (0, 2.5, 0).
        Assert.Equal(Vector3.zero, PlayerMovement.Instance.transform.position);
        GameManager.Instance.SetLastPlayedLevel(LevelManager.LevelName.LEVEL_2);
        Load(GameScenes.LevelSelect);
        Assert.Equal(new Vector3(0, 2.5f, 0), PlayerMovement.Instance.transform.position);
    }

    [Fact]
    public void C5_TheExitUnlocksLevel2SavesTheResultsAndLoadsItsScene()
    {
        Boot();
        Load(GameScenes.Level1);
        // Destroying the only CleanOverlayOnly object leaves nothing to clean, which the exit
        // records as a clean result of 1, while no NPC was rescued so that result stays 0.
        Object.Destroy(Object.FindObjectsOfType<CleanOverlayOnly>()[0].gameObject);
        Host.Step();
        MovePlayerTo(GameObject.Find("Exit").transform.position);

        Assert.Equal(GameScenes.LevelSelect, Host.ActiveScene);
        SaveGame saved = JsonUtility.FromJson<SaveGame>(System.IO.File.ReadAllText(SaveFile));
        Assert.True(saved.isLevel2Unlocked);
        Assert.Equal(1f, saved.level1CleanPercentage);
        Assert.Equal(0f, saved.level1NPCSavePercentage);
    }

    [Fact]
    public void C5_AnExitWithoutProgressWritesNoSaveAndResultsAreNeverLowered()
    {
        Boot();
        // Seeds stored results of 0.5 for NPCs and 0.9 for cleaning so the second half can check
        // which one may rise.
        GameManager.Instance.currentLoadedSave.level1NPCSavePercentage = 0.5f;
        GameManager.Instance.currentLoadedSave.level1CleanPercentage = 0.9f;
        Load(GameScenes.Level1);
        // Deleting the file first means any file found later was written after this point.
        System.IO.File.Delete(SaveFile);
        GameObject.Find("Exit").GetComponent<CapturePlayerExitLevel>().shouldUpdateGameProgress = false;
        MovePlayerTo(GameObject.Find("Exit").transform.position);
        Assert.Equal(GameScenes.LevelSelect, Host.ActiveScene);
        Assert.False(System.IO.File.Exists(SaveFile));

        Load(GameScenes.Level1);
        // One NPC cleaned raises the NPC result from 0.5 to 1, while the clean result stays at the
        // stored 0.9 because results are never lowered.
        LevelManager.Instance.InformNPCCleaned();
        LevelManager.Instance.HandleEndOfLevel();
        SaveGame saved = GameManager.Instance.currentLoadedSave;
        Assert.Equal(1f, saved.level1NPCSavePercentage);
        Assert.Equal(0.9f, saved.level1CleanPercentage);
        Assert.True(System.IO.File.Exists(SaveFile));
    }

    [Fact]
    public void C6_LevelSelectProgressTruncatesNPCsAndShowsOnlyFullyRescuedMarkers()
    {
        Boot();
        SaveGame save = GameManager.Instance.currentLoadedSave;
        // Level 3 results feed the monitor built below: clean 0.5 scales the clean bar to 0.5, and
        // an NPC share of 0.67 with four triangles gives two lit, one unlit and a fourth with no
        // sprite.
        save.level3CleanPercentage = 0.5f;
        save.level3NPCSavePercentage = 0.67f;
        // Only level 1 is fully rescued, so only its hide marker stays active.
        save.level1NPCSavePercentage = 1f;
        ProgressMonitor monitor = null;
        HideNPCsInLevelSelect markers = null;
        Host.Build(() =>
        {
            monitor = GameScenes.Progress(true, LevelManager.LevelName.LEVEL_3, 4);
            markers = Make<HideNPCsInLevelSelect>();
            markers.level1HideNPC = new GameObject("NPC1");
            markers.level2HideNPC = new GameObject("NPC2");
            markers.level3HideNPC = new GameObject("NPC3");
        });
        Host.Step();

        Assert.Equal(0.5f, monitor.cleanVisual.localScale.x);
        Assert.Equal(new[] { "lit", "lit", "unlit", null }, monitor.triangleVisualList.ConvertAll(t => t.sprite?.name));
        Assert.True(markers.level1HideNPC.activeSelf);
        Assert.False(markers.level2HideNPC.activeSelf || markers.level3HideNPC.activeSelf);
    }

    /// <summary>
    /// Builds an options panel with a slider and a hidden delete dialog, then steps once so the
    /// slider already shows the stored volume when returned.
    /// </summary>
    static OptionsPanelController OpenOptions()
    {
        OptionsPanelController options = null;
        Host.Build(() =>
        {
            options = Make<OptionsPanelController>();
            options.volumeSlider = Make<UnityEngine.UI.Slider>();
            options.deleteSaveDialog = new GameObject("DeleteSaveDialog");
            options.deleteSaveDialog.SetActive(false);
        });
        Host.Step();
        return options;
    }

    [Fact]
    public void C7_OptionsStoreVolumeClearTheSaveAndResetTheGame()
    {
        Boot();
        OptionsPanelController options = OpenOptions();
        var mixer = Host.Get<UnityEngine.Audio.AudioMixer>(GameManager.Instance, "mainAudioMixer");
        // On the first boot the mixer's Main_Volume is -5 dB and the slider shows 0.75.
        Assert.True(mixer.GetFloat("Main_Volume", out float db));
        Assert.Equal(-5f, db);
        Assert.Equal(0.75f, options.volumeSlider.value);
        options.SetAudioVolume(0.2f);

        // Resetting the host clears engine state, so the data path and scene registrations are set
        // again before the second boot; the slider then shows the 0.2 stored before the reset.
        Host.Reset();
        Application.persistentDataPath = dataPath;
        GameScenes.Register();
        Boot();
        options = OpenOptions();
        Assert.Equal(0.2f, options.volumeSlider.value);
        GameManager.Instance.currentLoadedSave.isLevel2Unlocked = true;
        options.EnableDeleteSaveDialog();
        Assert.True(options.deleteSaveDialog.activeSelf);
        options.DisableDeleteSaveDialog();
        Assert.False(options.deleteSaveDialog.activeSelf);
        // Clearing the save writes a default save over the unlocked one.
        options.ClearSaveData();
        Assert.False(JsonUtility.FromJson<SaveGame>(System.IO.File.ReadAllText(SaveFile)).isLevel2Unlocked);

        GameManager old = GameManager.Instance;
        // The file is rewritten before ResetGame so the replacement manager has to load it from
        // disk; the old manager compares false once destroyed.
        System.IO.File.WriteAllText(SaveFile, JsonUtility.ToJson(new SaveGame { isLevel3Unlocked = true }));
        old.ResetGame();
        Host.Step();
        Assert.False(old);
        Assert.True(GameManager.Instance.currentLoadedSave.isLevel3Unlocked);
    }

    [Fact]
    public void C8_TitleStartsLevel0AndAwakePlayerRemovesTheTitleCard()
    {
        // Level0 is registered as an empty scene so StartGame has a scene to load.
        Host.RegisterScene("Level0", () => { });
        TitleCardLevelManager card = Make<TitleCardLevelManager>();
        Make<StartGame>().TransitionScene();
        card.AwakePlayer();
        Host.Step();
        Assert.Equal("Level0", Host.ActiveScene);
        // The title card compares false once AwakePlayer has destroyed it.
        Assert.False(card);
    }
}
