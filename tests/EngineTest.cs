using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine stand-in afresh, with its own save folder and touch input on.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Host.Reset();
        Application.persistentDataPath = dataPath;
        GameScenes.Register();
        InputManager input = InputManager.Instance;
        input.EnableTouchInput();
        input.touchStartPosition = input.touchEndPosition = input.direction = Vector2.zero;
    }

    protected static void Touch(float x, float y, TouchPhase phase) =>
        Host.touches = new System.Collections.Generic.List<UnityEngine.Touch> { new UnityEngine.Touch { position = new Vector2(x, y), phase = phase } };

    /// <summary>Boots from scene 0 and runs until the level select has started.</summary>
    protected static void Boot()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        for (int i = 0; i < 3; i++) Host.Step();
    }

    /// <summary>Loads a scene and runs until its objects have started.</summary>
    protected static void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Step();
        Host.Step();
    }

    /// <summary>Steps frames until done holds, a bounded number of times.</summary>
    protected static void StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) Host.Step();
    }

    protected static string SaveFile => Path.Combine(Application.persistentDataPath, "DoNoEvilSave.json");

    /// <summary>Makes a live object with a component, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
