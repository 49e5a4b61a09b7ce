/*
 * Drives the player's health through hits, heals, hazards, checkpoints, switches, key slots and
 * the death camera. Each test builds a small scene with Host.Build and advances time with
 * Host.Step and Host.Run. BuildLevel gives the common setup: a LevelManager and a player at the
 * origin, plus an optional callback that adds objects in the same build. Health reads the private
 * remaining-damage counter by name, so the assertions see the count the component keeps. The tests
 * expect a full count of 3.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class HealthTests : EngineTest
{
    PlayerMovement player;
    PlayerTakeDamage health;
    int Health => Host.Get<int>(health, "numDamageLeft");

    /// <summary>
    /// The extra objects are made in the same build as the player so they all start together. The
    /// trailing step lets their start logic run before any assertion.
    /// </summary>
    void BuildLevel(System.Action more = null)
    {
        Host.Build(() =>
        {
            Make<LevelManager>();
            player = GameScenes.Player(Vector2.zero);
            health = player.GetComponent<PlayerTakeDamage>();
            more?.Invoke();
        });
        Host.Step();
    }

    /// <summary>
    /// Teleports rather than walks, then steps once so trigger volumes at the new spot see the
    /// player before the next check.
    /// </summary>
    void MovePlayer(float x)
    {
        player.transform.position = new Vector3(x, 0, 0);
        Host.Step();
    }

    [Fact]
    public void F1_HitsStartIFramesHealsStopAtFullAndDeathRespawnsAtTheCheckpoint()
    {
        BuildLevel();
        SpriteRenderer face = Host.Get<GameObject>(health, "sadFacePlate").GetComponent<SpriteRenderer>();
        // Both hits land in the same frame, and only one counts: 3 minus 1 gives the expected 2.
        // The sad face and the animator's PlayerHealth both show the hurt state.
        health.TakeDamage(-1);
        health.TakeDamage(-1);
        Host.Step();
        Assert.Equal(2, Health);
        Assert.True(face.enabled);
        Assert.Equal(2, player.GetComponentInChildren<Animator>().GetInteger("PlayerHealth"));
        // After half a second the sad face is hidden again. The two +1 heals then find health at
        // 2, and the count stops at 3.
        Host.Run(0.5f);
        Assert.False(face.enabled);
        health.TakeDamage(1);
        health.TakeDamage(1);
        Assert.Equal(3, Health);

        // Moving off the origin first shows that the respawn really moves the player. Each hit is
        // followed by 0.52 s, just past the half second used above, so all three count: 3, 2, 1,
        // 0. At 0 the death effect appears, the sprite hides and touch input turns off.
        MovePlayer(5);
        for (int i = 0; i < 3; i++) { health.TakeDamage(-1); Host.Run(0.52f); }
        Assert.NotNull(GameObject.Find("PlayerDeathEffect"));
        Assert.False(InputManager.Instance.IsTouchEnabled);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        // After 2.5 s the player is back at the level start, visible again, with touch restored
        // and full health.
        Host.Run(2.5f);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
        Assert.True(InputManager.Instance.IsTouchEnabled);
        Assert.Equal(3, Health);
    }

    [Fact]
    public void F1_CleanBulletsHealAndDirtyOnesHurt()
    {
        BuildLevel(() =>
        {
            // Wiring the hit event to TakeDamageFromBullet is what lets turret bullets reach the
            // health component.
            player.gameObject.AddComponent<CleanableObject>().onProjectileHitEvent.AddListener(health.TakeDamageFromBullet);
            CleaningTests.Turret(new Vector2(-3, 0), -0.5f).projectilePrefab.layer = 0;
        });
        // Steps until the first dirty bullet lands. Exactly one damage is expected at that point.
        StepUntil(() => Health < 3);
        Assert.Equal(2, Health);
        Host.Run(0.5f);
        // The turret is switched off so later bullets cannot offset the heal checked below. The
        // clean bullet is applied by a direct call.
        Object.FindObjectsOfType<ProjectileSpawner>()[0].gameObject.SetActive(false);
        Bullet clean = GameScenes.Bullet("Clean", 0.5f).GetComponent<Bullet>();
        health.TakeDamageFromBullet(clean);
        Assert.Equal(3, Health);
    }

    [Fact]
    public void F2_HazardsAndDirtyCloudsHurtAndCleanCloudsHeal()
    {
        BuildLevel(() =>
        {
            // The hazard sits on the player's spawn point and is turned 90 degrees. The test
            // expects the knockback to push the player toward negative x.
            GameScenes.Box("Hazard", Vector2.zero, new Vector2(1, 1), trigger: true).AddComponent<HazardKillPlayer>().transform.rotation = Quaternion.Euler(0, 0, 90);
            GameScenes.Box("DirtyCloud", new Vector2(10, 0), new Vector2(1, 1), trigger: true).AddComponent<DirtyCloudDamage>();
            GameScenes.Box("CleanCloud", new Vector2(20, 0), new Vector2(1, 1), trigger: true).AddComponent<CleanCloud>();
        });
        Host.Step();
        Assert.Equal(2, Health);
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0);
        // Each 0.6 s wait lets the next volume's effect count: the dirty cloud takes 2 to 1, the
        // clean cloud takes 1 to 2.
        Host.Run(0.6f);
        MovePlayer(10);
        Assert.Equal(1, Health);
        Host.Run(0.6f);
        MovePlayer(20);
        Assert.Equal(2, Health);
    }

    [Fact]
    public void F3_TheStartIsTheFirstCheckpointAndASavePointTakesOverOnce()
    {
        Host.Build(() => Make<LevelManager>());
        Load(GameScenes.Level1);
        player = PlayerMovement.Instance;
        var savePoint = Object.FindObjectsOfType<SavePointVolume>()[0];
        int firstEntries = 0, respawns = 0;
        savePoint.onFirstPlayerTriggerEnter.AddListener(() => firstEntries++);
        savePoint.onPlayerRespawnHere.AddListener(() => respawns++);

        // With no save point reached yet, resetting from x 3 returns the player to the level start
        // at the origin.
        MovePlayer(3);
        LevelManager.Instance.ResetToCheckPoint(player.transform);
        Assert.Equal(Vector3.zero, player.transform.position);
        // Entering the save point at x 7 twice, with a trip back to 0 between, must raise the
        // first-entry event only once. The reset from x 3 then lands on (7,0) and raises the
        // respawn event once.
        MovePlayer(7);
        MovePlayer(0);
        MovePlayer(7);
        MovePlayer(3);
        LevelManager.Instance.ResetToCheckPoint(player.transform);
        Assert.Equal(new Vector3(7, 0, 0), player.transform.position);
        Assert.Equal(1, firstEntries);
        Assert.Equal(1, respawns);
    }

    /// <summary>
    /// A coil is a child of the hazard group with a playing sound and an animator, the three things
    /// the switch test checks.
    /// </summary>
    static GameObject Coil(GameObject parent)
    {
        GameObject coil = GameScenes.Object("Coil", Vector2.zero, parent);
        coil.AddComponent<AudioSource>().Play();
        coil.AddComponent<Animator>();
        return coil;
    }

    [Fact]
    public void F4_ASwitchTurnsItsHazardsCoilsAndSoundsOffAndBackOn()
    {
        HazardController hazards = null;
        BuildLevel(() =>
        {
            hazards = Make<HazardController>();
            GameObject[] coils = { Coil(hazards.gameObject), Coil(hazards.gameObject), Coil(hazards.gameObject), Coil(hazards.gameObject) };
            (hazards.firstHazardCoil, hazards.secondHazardCoil, hazards.thirdHazardCoil, hazards.fourthHazardCoil) = (coils[0], coils[1], coils[2], coils[3]);
            // The spikes are a child of the hazard group, placed at x 30, far from the player at
            // the origin.
            Make<HazardKillPlayer>("Spikes", hazards.gameObject).transform.position = new Vector3(30, 0, 0);
        });
        GameObject spikes = GameObject.Find("Spikes");
        // Turning off is expected to deactivate child hazards, stop every child sound and set
        // isOff on every animator. TurnOn reverses all three.
        hazards.TurnOff();
        Assert.False(spikes.activeSelf);
        Assert.All(hazards.GetComponentsInChildren<AudioSource>(), a => Assert.False(a.isPlaying));
        Assert.All(hazards.GetComponentsInChildren<Animator>(), a => Assert.True(a.GetBool("isOff")));
        hazards.TurnOn();
        Assert.True(spikes.activeSelf);
        Assert.All(hazards.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.isPlaying));
        Assert.All(hazards.GetComponentsInChildren<Animator>(), a => Assert.False(a.GetBool("isOff")));
    }

    [Fact]
    public void F4_AKeySlotTakesAChargedKeyOnceAndAFlatKeyReopensTheHazard()
    {
        LockExpectGameObjectInstance slot = null, plain = null;
        CleanBox key = null;
        ToggleEndOfLevel end = null;
        Host.Build(() =>
        {
            slot = GameScenes.Box("Slot", new Vector2(2, 0), new Vector2(1, 1), trigger: true).AddComponent<LockExpectGameObjectInstance>();
            slot.gameObject.AddComponent<AudioSource>();
            slot.successNoise = new[] { new AudioClip() };
            // The slot requires a cleanable key, and the key's currentDamage decides whether it
            // qualifies. The AudioSource and its single clip give the success sound something to
            // play.
            slot.requireCleanableObject = true;
            key = GameScenes.Box("Key", new Vector2(2.3f, 0), new Vector2(1, 1)).AddComponent<CleanBox>();
            // Zero gravity keeps the key overlapping the slot trigger instead of falling away.
            key.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            key.gameObject.AddComponent<Animator>();
            key.gameObject.AddComponent<SpriteRenderer>();
            slot.keyGameObject = key.gameObject;
            end = key.gameObject.AddComponent<ToggleEndOfLevel>();
            end.endOfLevelGameObject = new GameObject("EndOfLevel");
            // The plain slot has no cleanable requirement and no battery animator, and its key
            // starts right on it.
            plain = GameScenes.Box("PlainSlot", new Vector2(9, 0), new Vector2(1, 1), trigger: true).AddComponent<LockExpectGameObjectInstance>();
            (plain.keyGameObject, plain.hasBatteryAnimator) = (GameScenes.Box("PlainKey", new Vector2(9, 0), new Vector2(1, 1)), false);
            plain.keyGameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        });
        int positives = 0, reopens = 0;
        slot.positiveEffectUnityEvent.AddListener(() => positives++);
        slot.reopenHazard.AddListener(() => reopens++);
        // At 0.5 the cleanable key is not taken, while the plain key already is. The end-of-level
        // object stays off.
        key.currentDamage = 0.5f;
        Host.Run(0.1f);
        Assert.Null(key.transform.parent);
        Assert.Same(plain.transform, plain.keyGameObject.transform.parent);
        end.VerifyEndOfLevelCondition();
        Assert.False(end.endOfLevelGameObject.activeSelf);

        // At 1 the key is parented to the slot, snapped to (2,0) and made kinematic, and the
        // success sound starts.
        key.currentDamage = 1;
        Host.Step();
        Assert.Same(slot.transform, key.transform.parent);
        Assert.Equal(new Vector3(2, 0, 0), key.transform.position);
        Assert.True(key.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(slot.GetComponent<AudioSource>().isPlaying);
        // One more step lets the positive events run. Their count reaches 3, the battery animation
        // starts, and the end-of-level check now turns its object on.
        Host.Step();
        Assert.Equal(3, positives);
        Assert.True(key.GetComponent<Animator>().GetBool("ChargeBattery"));
        end.VerifyEndOfLevelCondition();
        Assert.True(end.endOfLevelGameObject.activeSelf);
        Assert.Equal(0, reopens);

        // Dropping back to 0.5 raises reopenHazard once, with no further positive events.
        // Releasing then frees the key and destroys the slot, which Unity's null check reports as
        // false.
        key.currentDamage = 0.5f;
        Host.Step();
        Assert.Equal(1, reopens);
        Assert.Equal(3, positives);
        slot.ReleaseLockedGameObject();
        Host.Step();
        Assert.Null(key.transform.parent);
        Assert.False(slot);
    }

    [Fact]
    public void F5_TheDeathCameraTurnsOffAfterItsDelayThenItsParentGoes()
    {
        DestroySelfAfterSpawn camera = null;
        Host.Build(() =>
        {
            // The camera sits under an Effect parent. Its private destroyDelay is set by name to 2
            // s.
            camera = Make<DestroySelfAfterSpawn>("DeathCamera", new GameObject("Effect"));
            camera.gameObject.AddComponent<Cinemachine.CinemachineVirtualCamera>();
            camera.delay = 1;
            Host.Set(camera, "destroyDelay", 2f);
        });
        // With delay 1 the camera is still on at 0.9 s and off at 1.1 s. By 2.1 s its parent has
        // been destroyed.
        Host.Run(0.9f);
        Assert.True(camera.GetComponent<Cinemachine.CinemachineVirtualCamera>().enabled);
        Host.Run(0.2f);
        Assert.False(camera.GetComponent<Cinemachine.CinemachineVirtualCamera>().enabled);
        Host.Run(1);
        Assert.False(GameObject.Find("Effect"));
    }
}
