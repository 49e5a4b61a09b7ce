/*
 * Exercises the on-screen systems: the pause panel and its buttons, dialogue boxes spawned near a
 * target, trigger zones that show a cutscene or switch virtual cameras, and the camera, lead point
 * and scrolling background that follow the player. Each test builds objects through Host.Build and
 * the GameScenes helpers. It drives them by moving the player or calling public methods, and steps
 * or runs the host before asserting. Private fields are reached with Host.Get and Host.Set.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    [Fact]
    public void G1_PauseStopsTimeAndTouchAndItsButtonsResumeOpenOptionsReturnAndQuit()
    {
        Host.RegisterScene("Title", () => { });
        PauseButtonGroupController pause = null;
        OptionButtonController button = null;
        Host.Build(() =>
        {
            pause = Make<PauseButtonGroupController>("PausePanel");
            pause.gameObject.SetActive(false);
            pause.optionsPanel = new GameObject("Options");
            pause.optionsPanel.SetActive(false);
            pause.mainMenuSceneName = "Title";
            button = Make<OptionButtonController>();
            button.pausePanel = pause.gameObject;
        });
        // Opening pause stops time and touch input; DisableSelf restores both.
        button.EnablePausePanel();
        Assert.Equal(0, Time.timeScale);
        Assert.False(InputManager.Instance.IsTouchEnabled);
        pause.DisableSelf();
        Assert.Equal(1, Time.timeScale);
        Assert.True(InputManager.Instance.IsTouchEnabled);
        // Two calls in a row open the panel and shut it again, leaving time at 1 and touch on.
        button.EnablePausePanel();
        button.EnablePausePanel();
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(InputManager.Instance.IsTouchEnabled);

        button.EnablePausePanel();
        // Opening options hides the pause panel itself.
        pause.EnableOptions();
        Assert.True(pause.optionsPanel.activeSelf);
        Assert.False(pause.gameObject.activeSelf);
        // Returning to the title must restore time and touch, since the pause panel was open when
        // it was called.
        pause.ReturnToTitle();
        Host.Step();
        Assert.Equal("Title", Host.ActiveScene);
        Assert.Equal(1, Time.timeScale);
        Assert.True(InputManager.Instance.IsTouchEnabled);

        bool quit = false;
        // QuitApplication is checked through the quitting event rather than by the process
        // exiting.
        Application.quitting += () => quit = true;
        pause.QuitApplication();
        Assert.True(quit);
    }

    /// <summary>
    /// Builds a DialogueManager whose box template carries an Image, a CanvasGroup, a DialogueBox
    /// and a child Text, and sets its private template and box size.
    /// </summary>
    static DialogueManager Manager()
    {
        var manager = Make<DialogueManager>();
        GameObject template = Host.Prefab("DialogueBox");
        template.AddComponent<RectTransform>();
        template.AddComponent<Image>();
        template.AddComponent<CanvasGroup>();
        template.AddComponent<DialogueBox>();
        GameObject text = GameScenes.Object("Text", Vector2.zero, template);
        text.AddComponent<RectTransform>();
        text.AddComponent<Text>();
        Host.Set(manager, "dialogueBoxTemplate", template);
        Host.Set(manager, "boxSize", new Vector2(300, 100));
        return manager;
    }

    /// <summary>
    /// Builds a spawner at x with red "Hello" text on blue, offset (0, 1), a one second lifetime
    /// and bounding half-extents of 2 by 1; dies decides whether the box is removed once its time
    /// runs out.
    /// </summary>
    static DialogueSpawner Spawner(float x, bool dies)
    {
        var spawner = Make<DialogueSpawner>();
        spawner.transform.position = new Vector3(x, 0, 0);
        var config = Host.Get<DialogueManager.DialogueConfig>(spawner, "dialogue");
        (config.text, config.color, config.backGroundColor) = ("Hello", new Color(1, 0, 0), new Color(0, 0, 1));
        (config.offsetFromTarget, config.lifeTime, config.dieWhenOutOfTime) = (new Vector2(0, 1), 1, dies);
        (config.boundingHalfWidth, config.boundingHalfHeight) = (2, 1);
        return spawner;
    }

    [Fact]
    public void G2_ASpawnerBuildsOneBoxThatShowsForItsTimeThenByProximity()
    {
        DialogueManager manager = null;
        DialogueSpawner spawner = null;
        Host.Build(() =>
        {
            GameScenes.MainCamera();
            GameScenes.Player(Vector2.zero);
            manager = Manager();
            spawner = Spawner(5, false);
        });
        Host.Step();
        // A second spawn from the same spawner still leaves only one box, parented to the manager.
        spawner.SpawnDialogue();
        spawner.SpawnDialogue();
        DialogueBox box = Assert.Single(Object.FindObjectsOfType<DialogueBox>());
        Assert.Same(manager.transform, box.transform.parent);
        Assert.Equal(new Vector3(1500, 648, 10), box.transform.position);
        Assert.Equal(new Color(0, 0, 1), box.GetComponent<Image>().color);
        Text text = box.GetComponentInChildren<Text>();
        Assert.Equal(("Hello", 20, new Color(1, 0, 0)), (text.text, text.fontSize, text.color));

        Host.Step();
        Assert.Equal(1, box.GetComponent<CanvasGroup>().alpha);
        // After the one second lifetime the box fades to alpha 0. Moving the player to x 3.5 puts
        // it 1.5 from the spawner at x 5, inside the half-width of 2, which shows the box again.
        Host.Run(1);
        Assert.Equal(0, box.GetComponent<CanvasGroup>().alpha);
        PlayerMovement.Instance.transform.position = new Vector3(3.5f, 0.5f, 0);
        Host.Step();
        Assert.Equal(1, box.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void G2_ABoxSetToDieGoesWithItsTimeAndANewerManagerReplacesTheOld()
    {
        DialogueManager first = null, second = null;
        DialogueSpawner spawner = null;
        Host.Build(() =>
        {
            GameScenes.MainCamera();
            GameScenes.Player(Vector2.zero);
            first = Manager();
            spawner = Spawner(0, true);
        });
        Host.Step();
        Assert.Same(first, DialogueManager.Instance);
        spawner.SpawnDialogue();
        // With dies set, running 1.1 seconds past the one second lifetime removes the box.
        Host.Run(1.1f);
        Assert.Empty(Object.FindObjectsOfType<DialogueBox>());

        // A manager created later takes over Instance and the earlier one is destroyed.
        Host.Build(() => second = Manager());
        Host.Step();
        Assert.Same(second, DialogueManager.Instance);
        Assert.False(first);
    }

    [Fact]
    public void G3_G4_TriggerZonesShowTheCutsceneFocusOnceAndSwapRegionCameras()
    {
        CutsceneTriggerController cutscene = null;
        CinemachineVirtualCamera focus = null, follow = null, region = null;
        Host.Build(() =>
        {
            GameScenes.Player(Vector2.zero);
            cutscene = GameScenes.Box("CutsceneZone", new Vector2(10, 0), new Vector2(1, 1), true).AddComponent<CutsceneTriggerController>();
            cutscene.cutscene = new GameObject("Cutscene");
            cutscene.cutscene.SetActive(false);
            var zone = GameScenes.Box("FocusZone", new Vector2(20, 0), new Vector2(1, 1), true).AddComponent<VirtualCameraTriggerZone>();
            focus = Make<CinemachineVirtualCamera>("FocusCamera");
            Host.Set(zone, "target", focus);
            var regionZone = GameScenes.Box("Region", new Vector2(30, 0), new Vector2(1, 1), true).AddComponent<EnableVirtualCameraWhilePlayerInRegion>();
            regionZone.playerFollowCamera = follow = Make<CinemachineVirtualCamera>("FollowCamera");
            regionZone.regionCamera = region = Make<CinemachineVirtualCamera>("RegionCamera");
        });
        Transform player = PlayerMovement.Instance.transform;
        // Teleports the player along x and steps so the zone triggers respond before the next
        // assertion.
        void MoveTo(float x) { player.position = new Vector3(x, 0, 0); Host.Step(); }

        MoveTo(10);
        Assert.True(cutscene.cutscene.activeSelf);
        // Ending the cutscene hides the object the zone showed.
        cutscene.OnEndCutscene();
        Assert.False(cutscene.cutscene.activeSelf);

        Assert.False(focus.gameObject.activeSelf);
        MoveTo(20);
        Assert.True(focus.gameObject.activeSelf);
        // The focus camera turns off after 0.6 seconds, and walking out and back in does not turn
        // it on again.
        Host.Run(0.6f);
        Assert.False(focus.gameObject.activeSelf);
        MoveTo(0);
        MoveTo(20);
        Assert.False(focus.gameObject.activeSelf);

        MoveTo(30);
        // Inside the region its camera sits one priority above the follow camera, and one below
        // after leaving.
        Assert.Equal(follow.Priority + 1, region.Priority);
        MoveTo(0);
        Assert.Equal(follow.Priority - 1, region.Priority);
    }

    [Fact]
    public void G4_CamerasFollowAndLeadThePlayerAndTheBackgroundScrolls()
    {
        Transform lead = null;
        QuadParallax background = null;
        Host.Build(() =>
        {
            GameScenes.MainCamera().gameObject.AddComponent<CameraController>();
            lead = Make<UpdatePositionFromPlayerMovement>("Lead", GameScenes.Player(Vector2.zero).gameObject).transform;
            background = Make<QuadParallax>("Background");
            background.gameObject.AddComponent<MeshRenderer>();
            background.transform.localScale = new Vector3(2, 2, 1);
        });
        Host.Step();
        PlayerMovement.Instance.transform.position = new Vector3(4, 2, 0);
        // The player is moved to (4, 2) with a velocity of 2 along x before two steps.
        PlayerMovement.Instance.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
        Host.Step();
        Host.Step();

        Camera camera = Camera.main;
        // The camera ends at x 4.08 and keeps z at -10; the lead point sits ahead of the player in
        // x but less than 2 units out.
        Assert.Equal(4.08f, camera.transform.position.x, 3);
        Assert.Equal(-10f, camera.transform.position.z);
        Assert.True(lead.localPosition.x > 0 && lead.localPosition.x < 2);
        // The background stays under the camera in x, and its texture offset is camera x times
        // 0.25 divided by the scale of 2, so 4.08 gives 0.51.
        Assert.Equal(camera.transform.position.x, background.transform.position.x);
        Assert.Equal(camera.transform.position.x * 0.25f / 2, background.GetComponent<MeshRenderer>().material.mainTextureOffset.x, 4);
    }
}
