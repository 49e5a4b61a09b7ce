/*
 * Covers the player's controls: three touch aiming schemes and the on-screen pad, recoil from
 * nearby walls, firing, the stored control choice, and a tuning panel that stores movement values
 * in PlayerPrefs. Touch replaces the host's touch list, and a test then calls GetInputDirection or
 * steps a frame so that touch is read. Stored preferences are expected to outlive Host.Reset. That
 * lets a test rebuild the scene and check what a fresh start reads back.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    static InputManager Input => InputManager.Instance;

    [Fact]
    public void D1_DragAimsFromFirstTouchToLatestAndStopsOnRelease()
    {
        Input.SetInputType(InputType.TOUCH_AND_DRAG);
        Touch(100, 100, TouchPhase.Began);
        // This call records (100,100) as the drag start. The move to (100,160) then points
        // straight up, normalized to (0,1).
        Input.GetInputDirection();
        Touch(100, 160, TouchPhase.Moved);
        Assert.Equal(new Vector2(0, 1), Input.GetInputDirection());
        Touch(100, 160, TouchPhase.Ended);
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
        // A new press that has not moved yet gives zero, because its start and current points are
        // the same.
        Touch(500, 500, TouchPhase.Began);
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
    }

    [Fact]
    public void D1_RelativeAimsFromThePlayerToWhereTheTouchBeganUntilItEnds()
    {
        Host.Build(() => { GameScenes.MainCamera(); GameScenes.Player(Vector2.zero); });
        Input.SetInputType(InputType.TOUCH_RELATIVE);
        // The direction is fixed when the touch begins, so moving to (100,100) still reads (0,1)
        // until the touch ends.
        Touch(960, 900, TouchPhase.Began);
        Assert.Equal(new Vector2(0, 1), Input.GetInputDirection());
        Touch(100, 100, TouchPhase.Moved);
        Assert.Equal(new Vector2(0, 1), Input.GetInputDirection());
        Touch(100, 100, TouchPhase.Ended);
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
    }

    /// <summary>
    /// The pad is a 200 by 200 area centered at (200,200), with a separate knob transform that the
    /// manager moves.
    /// </summary>
    static ThumbstickManager Thumbstick()
    {
        ThumbstickManager stick = null;
        Host.Build(() =>
        {
            GameObject pad = new GameObject("Pad");
            pad.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            pad.transform.position = new Vector3(200, 200, 0);
            stick = pad.AddComponent<ThumbstickManager>();
            stick.areaCenterTransform = (RectTransform)pad.transform;
            GameObject knob = new GameObject("Stick");
            stick.stickTransform = knob.AddComponent<RectTransform>();
        });
        return stick;
    }

    [Fact]
    public void D1_AreaSteersFromThePadAndTheStickDriftsBack()
    {
        ThumbstickManager stick = Thumbstick();
        Input.SetInputType(InputType.TOUCH_AREA);
        // A press 50 to the right of center steers right and puts the knob at the touch.
        Touch(250, 200, TouchPhase.Began);
        Assert.Equal(new Vector2(1, 0), Input.GetInputDirection());
        Assert.Equal(new Vector3(250, 200, 0), stick.stickTransform.position);
        // A touch only 5 from center is expected to give zero, so small offsets near the middle do
        // not steer.
        Touch(205, 200, TouchPhase.Moved);
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
        Touch(205, 200, TouchPhase.Ended);
        // Once the touch's end has been read, two seconds bring the knob back to the pad center.
        Input.GetInputDirection();
        Host.Run(2);
        Assert.Equal(new Vector3(200, 200, 0), stick.stickTransform.position);
    }

    [Fact]
    public void D1_ZeroForAPressOutsideThePadOrWhileTouchIsOffAndThePadShowsOnlyForArea()
    {
        ThumbstickManager stick = Thumbstick();
        Input.SetInputType(InputType.TOUCH_AREA);
        Assert.True(stick.gameObject.activeSelf);
        // 70 below center is still inside the pad's 100-unit half height, so the knob follows.
        // (400,200) is outside the pad, so it gives zero and the knob stays centered.
        Touch(200, 130, TouchPhase.Began);
        Input.GetInputDirection();
        Assert.Equal(new Vector3(200, 130, 0), stick.stickTransform.position);
        Touch(200, 130, TouchPhase.Ended);
        Input.GetInputDirection();
        Touch(400, 200, TouchPhase.Began);
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
        Assert.Equal(new Vector3(200, 200, 0), stick.stickTransform.position);

        Touch(250, 200, TouchPhase.Began);
        // With touch input disabled, even a press on the pad reads zero. Switching to drag hides
        // the pad.
        Input.DisableTouchInput();
        Assert.Equal(Vector2.zero, Input.GetInputDirection());
        Input.SetInputType(InputType.TOUCH_AND_DRAG);
        Assert.False(stick.gameObject.activeSelf);
    }

    /// <summary>The robot between a wall at wallX and nothing else, aiming along aim for a while.</summary>
    static Rigidbody2D Recoil(float wallX, Vector2 aim, float seconds = 0.2f, Vector2 startVelocity = default)
    {
        // Resetting and registering again lets one test build several fresh scenes in turn. The
        // step lets the player start before its velocity is set and the drag is applied.
        Host.Reset();
        GameScenes.Register();
        PlayerMovement player = null;
        Host.Build(() =>
        {
            player = GameScenes.Player(Vector2.zero);
            // A wallX of 0 means no wall at all.
            if (wallX != 0) GameScenes.Box("Wall", new Vector2(wallX, 0), new Vector2(1, 6), layer: "LevelGeometry");
        });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Host.Step();
        body.velocity = startVelocity;
        GameScenes.Drag(aim, seconds);
        return body;
    }

    [Fact]
    public void D2_RecoilPushesAwayFromANearWallWeakerWithDistance()
    {
        // Aiming left at a wall 1.2 units away pushes right harder than a wall 2.2 units away, and
        // the push has no vertical part.
        float near = Recoil(-1.2f, new Vector2(-1, 0)).velocity.x;
        float far = Recoil(-2.2f, new Vector2(-1, 0)).velocity.x;
        Assert.True(near > far && far > 0);
        Assert.Equal(0f, Recoil(-2.2f, new Vector2(-1, 0)).velocity.y);
    }

    [Fact]
    public void D2_NoPushFromAWallBeyondReachOrFromEmptySpace()
    {
        // A wall 4 units away is out of reach, and empty space has nothing to push from, so
        // velocity stays zero in both cases.
        Assert.Equal(Vector2.zero, Recoil(-4f, new Vector2(-1, 0)).velocity);
        Assert.Equal(Vector2.zero, Recoil(0f, new Vector2(-1, 0)).velocity);
    }

    [Fact]
    public void D2_RecoilClampsEachVelocityAxis()
    {
        // A starting velocity of (5,-7) plus a very short drag comes out as (2,-2), so each axis
        // is limited to 2 either way.
        Rigidbody2D body = Recoil(-1.2f, new Vector2(-1, 0), 0.02f, new Vector2(5, -7));
        Assert.Equal(new Vector2(2, -2), body.velocity);
    }

    [Fact]
    public void D3_HoldingFiresSpreadBulletsWithTheBeamSoundUntilRelease()
    {
        PlayerMovement player = null;
        Host.Build(() => player = GameScenes.Player(Vector2.zero));
        Host.Step();
        // Press, then move up. The barrel turns to 90 degrees, the beam sound plays, and every
        // bullet flies at its own linearSpeed.
        Touch(100, 100, TouchPhase.Began);
        Host.Step();
        Touch(100, 200, TouchPhase.Moved);
        Host.Step();
        Bullet[] bullets = Object.FindObjectsOfType<Bullet>();
        Assert.Equal(90f, player.barrelTransform.localRotation.eulerAngles.z, 3);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        foreach (Bullet b in bullets)
            Assert.Equal(b.linearSpeed, b.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        int before = bullets.Length;
        // Each further held frame adds projectilesPerFire bullets.
        Host.Step();
        Assert.Equal(before + player.projectilesPerFire, Object.FindObjectsOfType<Bullet>().Length);

        // Releasing stops the sound. The touch list is cleared so no press remains, and after 2.1
        // s every bullet is gone.
        Touch(100, 200, TouchPhase.Ended);
        Host.Step();
        Assert.False(player.GetComponent<AudioSource>().isPlaying);
        Host.touches.Clear();
        Host.Run(2.1f);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
    }

    [Fact]
    public void D3_BulletsStopOnAWallAndNothingFiresWhilePaused()
    {
        Host.Build(() =>
        {
            GameScenes.Player(Vector2.zero);
            GameScenes.Box("Ceiling", new Vector2(0, 2), new Vector2(10, 1), layer: "LevelGeometry");
        });
        // Bullets aimed at the ceiling 2 units up leave nothing 0.3 s later. With time scale 0, a
        // drag fires nothing at all.
        GameScenes.Drag(new Vector2(0, 1), 0.1f);
        Host.Run(0.3f);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());

        Time.timeScale = 0;
        GameScenes.Drag(new Vector2(0, 1), 0.1f);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
    }

    static InputTypeChanger ControlChooser()
    {
        InputTypeChanger chooser = null;
        Host.Build(() =>
        {
            GameScenes.Player(Vector2.zero);
            chooser = Make<InputTypeChanger>();
            chooser.buttonTransforms.Add(new GameObject("DragButton"));
            chooser.buttonTransforms.Add(new GameObject("AreaButton"));
        });
        // The step runs the chooser's start, which is where the stored scheme gets applied.
        Host.Step();
        return chooser;
    }

    static InputType CurrentScheme => Host.Get<InputType>(InputManager.Instance, "currentInputType");

    [Fact]
    public void D4_TheChosenSchemeIsStoredShownAndAppliedOnTheNextStart()
    {
        InputTypeChanger chooser = ControlChooser();
        // Index 1 stores TOUCH_AREA and shows only button 1. Index 2 shows button 0 again.
        chooser.ChangeToControl(1);
        Assert.Equal("TOUCH_AREA", PlayerPrefs.GetString("Control_Type"));
        Assert.True(chooser.buttonTransforms[1].activeSelf);
        Assert.False(chooser.buttonTransforms[0].activeSelf);
        chooser.ChangeToControl(2);
        Assert.True(chooser.buttonTransforms[0].activeSelf);

        // After the reset, drag is set first, so the assertion shows the next start replacing it
        // with the last stored choice: TOUCH_RELATIVE, from index 2.
        Host.Reset();
        InputManager.Instance.SetInputType(InputType.TOUCH_AND_DRAG);
        chooser = ControlChooser();
        Assert.Equal(InputType.TOUCH_RELATIVE, CurrentScheme);
    }

    [Fact]
    public void D4_AnUnknownStoredSchemeLogsAnErrorAndGivesDrag()
    {
        // TILT matches no scheme. Standard error is captured around the build and restored even if
        // the build throws.
        PlayerPrefs.SetString("Control_Type", "TILT");
        InputManager.Instance.SetInputType(InputType.TOUCH_AREA);
        var log = new StringWriter();
        TextWriter stderr = System.Console.Error;
        System.Console.SetError(log);
        try { ControlChooser(); }
        finally { System.Console.SetError(stderr); }
        Assert.Contains("[Error] Control type in Player Prefs was TILT", log.ToString());
        // The fallback is drag, which replaces the area scheme set before the build.
        Assert.Equal(InputType.TOUCH_AND_DRAG, CurrentScheme);
    }

    static (ChangeValue, Dropdown) TuningPanel()
    {
        ChangeValue panel = null;
        Dropdown dropdown = null;
        Host.Build(() =>
        {
            GameScenes.Player(Vector2.zero);
            panel = Make<ChangeValue>("Tuning");
            panel.gameObject.AddComponent<InputField>();
            dropdown = Make<Dropdown>("Names", panel.gameObject);
            dropdown.gameObject.AddComponent<ChangeValueSelector>();
        });
        // The step runs the panel's and dropdown's start.
        Host.Step();
        return (panel, dropdown);
    }

    [Fact]
    public void D5_TheTuningPanelAppliesAndStoresTypedValuesForTheNextStart()
    {
        (ChangeValue panel, Dropdown names) = TuningPanel();
        Assert.Equal(ChangeValue.valueNames, names.options.ConvertAll(o => o.text));
        InputField field = panel.GetComponent<InputField>();
        // The dropdown index is a FieldValues value cast to int, which relies on the options
        // following valueNames in order.
        names.value = (int)FieldValues.ForceMagnitude;
        field.text = "40";
        // Each accepted entry is applied to the player at once and the field is cleared. After the
        // reset, both values are read back on the new start.
        panel.HandleInputChange();
        names.value = (int)FieldValues.ForceFalloffRate;
        field.text = "0.25";
        panel.HandleInputChange();
        Assert.Equal(40f, PlayerMovement.Instance.forceMagnitudeAtPointBlank);
        Assert.Equal(0.25f, PlayerMovement.Instance.decayRatePerWorldUnit);
        Assert.Equal("", field.text);

        Host.Reset();
        TuningPanel();
        Assert.Equal(40f, PlayerMovement.Instance.forceMagnitudeAtPointBlank);
        Assert.Equal(0.25f, PlayerMovement.Instance.decayRatePerWorldUnit);
    }

    [Fact]
    public void D5_OutOfRangeOrEmptyEntriesAreNeitherAppliedNorStored()
    {
        (ChangeValue panel, Dropdown names) = TuningPanel();
        InputField field = panel.GetComponent<InputField>();
        names.value = (int)FieldValues.MaxEffectDistance;
        // 11 is out of range for the maximum effect distance, yet the field is still cleared. The
        // empty entry and the negative falloff are rejected as well, so the defaults 2 and 0.5
        // stay and neither key is written.
        field.text = "11";
        panel.HandleInputChange();
        Assert.Equal("", field.text);
        field.text = "";
        panel.HandleInputChange();
        names.value = (int)FieldValues.ForceFalloffRate;
        field.text = "-0.5";
        panel.HandleInputChange();
        Assert.Equal(2f, PlayerMovement.Instance.maxEffectorDistance);
        Assert.Equal(0.5f, PlayerMovement.Instance.decayRatePerWorldUnit);
        Assert.False(PlayerPrefs.HasKey("Max_Effect_Distance") || PlayerPrefs.HasKey("Force_Falloff_Rate"));
    }
}
