/*
 * Plays level 1 start to finish without a player. The save folder comes from the first argument,
 * else GAME_SAVE_DIR, else "save", and is made absolute. The program then registers the scenes,
 * loads Boot and waits for level select. Three kinds of drag follow: left into the level 1 door,
 * right repeatedly until the level is clean and the NPC saved, then left again to the exit. Each
 * stage prints a report.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the engine's part (scenes, frames, touches) and plays level 1 as a player would.
string folder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
Application.persistentDataPath = Path.GetFullPath(folder);
GameScenes.Register();

SceneManager.LoadScene(0);
// Boot moves on to LevelSelect without any input; this waits at most one second of fixed steps.
StepUntil(() => Host.ActiveScene == GameScenes.LevelSelect, 1);
// A scene is built at the end of the Step that loads it, and its Start calls run on the next Step.
// This extra Step lets them run before anything is read.
Host.Step();
ShowLevelSelect();

Console.WriteLine("Spraying the left wall pushes the robot right, into the level 1 door.");
GameScenes.Drag(new Vector2(-1, 0), 1.5f);
StepUntil(() => Host.ActiveScene == GameScenes.Level1, 10);
Host.Step();
Console.WriteLine($"Scene: {Host.ActiveScene}");
ShowLevel();

Console.WriteLine("Spraying right at the dirty block and the NPC behind it.");
// Stops early once the level is fully clean and at least one NPC is saved; otherwise it gives up
// after ten drags.
for (int i = 0; i < 10 && (LevelManager.Instance.GetCurrentCleanPercentage() < 1 || LevelManager.Instance.GetSavedNumNPCs() < 1); i++)
{
    GameScenes.Drag(new Vector2(1, 0), 0.5f);
    ShowLevel();
}

Console.WriteLine("Spraying the left wall again carries the robot past the save point to the exit.");
GameScenes.Drag(new Vector2(-1, 0), 1.5f);
StepUntil(() => Host.ActiveScene == GameScenes.LevelSelect, 10);
Host.Step();
ShowLevelSelect();

void StepUntil(Func<bool> done, float seconds)
{
    for (float t = 0; t < seconds && !done(); t += Time.fixedDeltaTime) Host.Step();
}

void ShowLevel()
{
    LevelManager level = LevelManager.Instance;
    Console.WriteLine($"  clean: {level.GetCurrentCleanPercentage():P0}, NPCs rescued: {level.GetSavedNumNPCs()} of {level.GetTotalNumNPCs()}");
}

void ShowLevelSelect()
{
    Console.WriteLine($"Scene: {Host.ActiveScene}");
    Console.WriteLine($"  player at {PlayerMovement.Instance.transform.position}");
    GameObject door2 = GameObject.Find("Level2Door");
    bool open = door2.GetComponent<CapturePlayerTransitionLevel>().enabled;
    Console.WriteLine($"  level 2 door: {(open ? "open" : "locked")}, colour {door2.GetComponent<SpriteRenderer>().color}");
    ProgressMonitor progress = UnityEngine.Object.FindObjectsOfType<ProgressMonitor>()[0];
    Console.WriteLine($"  level 1 clean bar: {progress.cleanVisual.localScale.x:P0}, NPC triangle: {progress.triangleVisualList[0].sprite.name}");
    Console.WriteLine($"  save file: {File.ReadAllText(Path.Combine(Application.persistentDataPath, "DoNoEvilSave.json"))}");
}
