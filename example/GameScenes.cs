/*
 * Builds the Boot, level-select and level 1 scenes in code and registers each builder with Host,
 * which runs it when that scene loads. Tests can also call the same factory methods to assemble
 * single objects. Register must run before any scene load, and its call order fixes the build
 * indices: Boot 0, LevelSelect 1, Level1 2. Builders run inside Host.Build, where Awake and
 * OnEnable wait until the builder returns, so fields set after AddComponent are in place when the
 * components wake. Drag feeds touches frame by frame, which is how the robot is steered.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The engine's part, which scenes would otherwise hold: the scenes a player meets, made with the
/// game's own classes and wired as the scenes wire them. The tests build their objects here too.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// These names are both the keys Register hands to Host and the strings the scenes' components
    /// are given to load, so a rename has to match in both places.
    /// </summary>
    public const string Boot = "Boot", LevelSelect = "LevelSelect", Level1 = "Level1";
    /// <summary>
    /// One-unit square used as the collider size of the robot, the dirty block, the NPC and the
    /// doors.
    /// </summary>
    static readonly Vector2 Unit = new Vector2(1, 1);

    public static void Register()
    {
        // Player bullets hit neither each other nor the robot that fires them.
        int bullets = LayerMask.NameToLayer("PlayerBullets");
        Physics2D.IgnoreLayerCollision(bullets, bullets);
        Physics2D.IgnoreLayerCollision(bullets, LayerMask.NameToLayer("Player"));
        // Registration order is the build index, so Program's LoadScene(0) starts at Boot.
        Host.RegisterScene(Boot, BuildBoot);
        Host.RegisterScene(LevelSelect, BuildLevelSelect);
        Host.RegisterScene(Level1, BuildLevel1);
    }

    static void BuildBoot()
    {
        var managers = new GameObject("Managers");
        GameManager gameManager = managers.AddComponent<GameManager>();
        // Host.Set writes a possibly private field by reflection, searching base classes, and
        // throws MissingFieldException when no class declares that name.
        Host.Set(gameManager, "LevelSelectString", LevelSelect);
        Host.Set(gameManager, "mainAudioMixer", new AudioMixer());
        managers.AddComponent<UIManager>();
        managers.AddComponent<DontDestroyOnLoad>();
    }

    static void BuildLevelSelect()
    {
        MainCamera();
        PlayerMovement player = Player(Vector2.zero);
        var spawns = player.gameObject.AddComponent<MovePlayerToLevelSelectSpawn>();
        // The spawn points get no name, so Object calls them "GameObject". The point at (1,0) lies
        // between the wall at x -2 and the level 1 door at x 4.
        spawns.level1Spawn = Object(null, new Vector2(1, 0)).transform;
        spawns.level2Spawn = Object(null, new Vector2(0, 2.5f)).transform;
        spawns.level3Spawn = Object(null, new Vector2(0, -2.5f)).transform;
        // Spraying this wall recoils the robot right toward the level 1 door, which is what
        // Program's first drag does.
        Box("Wall", new Vector2(-2, 0), new Vector2(1, 6), layer: "LevelGeometry");
        // Only the level 2 and level 3 doors are handed to LevelSelectManager; the level 1 door is
        // not.
        Door("Level1Door", new Vector2(4, 0), Level1, LevelManager.LevelName.LEVEL_1);
        var doors = Object("LevelSelectManager", Vector2.zero).AddComponent<LevelSelectManager>();
        doors.level2Door = Door("Level2Door", new Vector2(0, 4), "Level2", LevelManager.LevelName.LEVEL_2);
        doors.level3Door = Door("Level3Door", new Vector2(0, -4), "Level3", LevelManager.LevelName.LEVEL_3);
        // One triangle here; Program's level-select report prints the sprite name of
        // triangleVisualList[0].
        Progress(true, LevelManager.LevelName.LEVEL_1, 1);
    }

    static void BuildLevel1()
    {
        // Made first so the save point's listener below can capture it.
        LevelManager levelManager = Object("LevelManager", Vector2.zero).AddComponent<LevelManager>();
        MainCamera();
        Player(Vector2.zero);
        Box("LeftWall", new Vector2(-2, 0), new Vector2(1, 6), layer: "LevelGeometry");
        Box("RightWall", new Vector2(14, 0), new Vector2(1, 6), layer: "LevelGeometry");
        // Layout along x: walls at -2 and 14, robot at 0, dirty block at 3, NPC at 5, save point
        // at 7, exit at 10. Spraying right reaches the block and then the NPC, and spraying left
        // carries the robot past the save point to the exit.
        DirtyBlock(new Vector2(3, 0));
        Npc(new Vector2(5, 0));
        var savePoint = Box("SavePoint", new Vector2(7, 0), new Vector2(1, 2), trigger: true).AddComponent<SavePointVolume>();
        // Wired in code as a scene would wire it in the Inspector; the lambda passes the save
        // point's own transform as the checkpoint.
        savePoint.onFirstPlayerTriggerEnter.AddListener(() => levelManager.SetCheckPointPosition(savePoint.transform));
        var exit = Box("Exit", new Vector2(10, 0), new Vector2(1, 2), trigger: true).AddComponent<CapturePlayerExitLevel>();
        // Leaving goes back to level select, updates progress and unlocks level 2; Program's last
        // report shows the level 2 door and the save file afterward.
        exit.levelStringToLoad = LevelSelect;
        exit.shouldUpdateGameProgress = true;
        exit.levelToUnlock = PlayerProgressBool.LEVEL_2_UNLOCKED;
        Progress(false, LevelManager.LevelName.LEVEL_1, 3);
    }

    /// <summary>
    /// A null name becomes "GameObject". The position is an offset from the parent's world
    /// position, added along world axes, so the parent's rotation and scale do not turn or stretch
    /// it. For example, Muzzle at (0.8,0) under a barrel at (3,0) lands at (3.8,0). Because the sum
    /// is a Vector2, z always ends at 0.
    /// </summary>
    public static GameObject Object(string name, Vector2 position, GameObject parent = null)
    {
        var go = new GameObject(name ?? "GameObject");
        if (parent) go.transform.SetParent(parent.transform);
        go.transform.position = (parent ? (Vector2)parent.transform.position : Vector2.zero) + position;
        return go;
    }

    public static GameObject Box(string name, Vector2 position, Vector2 size, bool trigger = false, string layer = "Default", GameObject parent = null)
    {
        GameObject go = Object(name, position, parent);
        go.layer = LayerMask.NameToLayer(layer);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static Camera MainCamera()
    {
        GameObject camera = Object("Main Camera", Vector2.zero);
        camera.tag = "MainCamera";
        // Set after Object, which always leaves z at 0, so the camera sits 10 units back from the
        // sprites.
        camera.transform.position = new Vector3(0, 0, -10);
        return camera.AddComponent<Camera>();
    }

    /// <summary>The robot: body, recoil movement with its barrel and muzzle, health, beam sound.</summary>
    public static PlayerMovement Player(Vector2 position)
    {
        // The Player layer ties in with Register's rule that bullets ignore the robot.
        GameObject player = Box("PlayerRobot", position, Unit, layer: "Player");
        player.tag = "Player";
        // Without contact solving in the stand-in, no floor would hold the robot up.
        player.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.AddComponent<SpriteRenderer>();
        GameObject barrel = Object("Barrel", Vector2.zero, player);
        // Inside Host.Build this component wakes only after the builder returns. When a test calls
        // Player outside a build, Awake and OnEnable run right here, before barrelTransform and
        // muzzleTransform are set.
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.barrelTransform = barrel.transform;
        movement.muzzleTransform = Object("Muzzle", new Vector2(0.8f, 0), barrel).transform;
        // The bullet is a prefab, so it stays out of the scene until the movement code
        // instantiates copies; each copy carries 0.5 damage.
        movement.liquidProjectilePrefab = Bullet("Bullet", 0.5f);
        player.AddComponent<PlayerAudioController>().cleanBeamAudioSource = player.AddComponent<AudioSource>();
        player.AddComponent<LoadPlayerPrefs>();

        GameObject face = Object("SadFacePlate", Vector2.zero, player);
        // The sad face starts hidden.
        face.AddComponent<SpriteRenderer>().enabled = false;
        Object("Chest", Vector2.zero, player).AddComponent<Animator>();
        PlayerTakeDamage health = player.AddComponent<PlayerTakeDamage>();
        Host.Set(health, "sadFacePlate", face);
        Host.Set(health, "hurtSound", Object("HurtSound", Vector2.zero, player).AddComponent<AudioSource>());
        // Being a prefab, the death effect and its DeathCamera and Shard children stay inert until
        // copied into the scene.
        GameObject death = Host.Prefab("PlayerDeathEffect");
        GameObject deathCamera = Object("DeathCamera", Vector2.zero, death);
        deathCamera.AddComponent<Cinemachine.CinemachineVirtualCamera>();
        deathCamera.AddComponent<DestroySelfAfterSpawn>();
        Object("Shard", Vector2.zero, death).AddComponent<Rigidbody2D>();
        Host.Set(health, "playerDeathEffectPrefab", death);
        // Each of these three effect prefabs is an empty object named after the field it fills.
        foreach (string effect in new[] { "playerTakeDamageEffectPrefab", "playerCleanDamageEffectPrefab", "playerTakeBulletDamageEffectPrefab" })
            Host.Set(health, effect, Host.Prefab(effect));
        return movement;
    }

    public static GameObject Bullet(string name, float damage)
    {
        // A prefab, not a live object; its layer ties in with Register's bullet collision rules.
        GameObject bullet = Host.Prefab(name);
        bullet.layer = LayerMask.NameToLayer("PlayerBullets");
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        bullet.AddComponent<Bullet>().damage = damage;
        return bullet;
    }

    public static CleanOverlayOnly DirtyBlock(Vector2 position)
    {
        // A trigger, so the block doesn't physically stop the robot or bullets. The dirty colour
        // is a dark brown, and cleaning aims for white.
        GameObject block = Box("DirtyBlock", position, Unit, trigger: true);
        block.AddComponent<SpriteRenderer>();
        Object("Shatter", Vector2.zero, block).AddComponent<ParticleSystem>();
        var clean = block.AddComponent<CleanOverlayOnly>();
        clean.dirty = new Color(0.3f, 0.25f, 0.2f);
        clean.original = Color.white;
        return clean;
    }

    public static CleanNPC Npc(Vector2 position)
    {
        // Unlike the dirty block, the NPC's collider is solid.
        GameObject npc = Box("NPC", position, Unit);
        npc.AddComponent<SpriteRenderer>();
        Object("CleanParticles", Vector2.zero, npc).AddComponent<ParticleSystem>();
        Object("DirtyParticles", Vector2.zero, npc).AddComponent<ParticleSystem>();
        var clean = npc.AddComponent<CleanNPC>();
        clean.dirty = new Color(0.3f, 0.25f, 0.2f);
        clean.original = Color.white;
        return clean;
    }

    public static GameObject Door(string name, Vector2 position, string scene, LevelManager.LevelName level)
    {
        GameObject door = Box(name, position, Unit, trigger: true);
        door.AddComponent<SpriteRenderer>();
        var capture = door.AddComponent<CapturePlayerTransitionLevel>();
        capture.newLevelScene = scene;
        capture.isLevelSelectDoor = true;
        capture.levelSelectDoorLevel = level;
        capture.shouldGreyOutIfDisabled = true;
        // This mid grey is the colour Program prints for a locked level 2 door.
        capture.greyOutcolor = new Color(0.5f, 0.5f, 0.5f);
        return door;
    }

    public static ProgressMonitor Progress(bool isLevelSelect, LevelManager.LevelName level, int triangles)
    {
        // The enum's name goes into the object name, for example "Progress LEVEL_1".
        GameObject panel = Object("Progress " + level, Vector2.zero);
        var monitor = panel.AddComponent<ProgressMonitor>();
        monitor.isLevelSelect = isLevelSelect;
        monitor.levelName = level;
        monitor.cleanVisual = Object("CleanBar", Vector2.zero, panel).transform;
        // These sprites carry only names; Program prints which one a triangle shows.
        monitor.unlitVisual = new Sprite { name = "unlit" };
        monitor.litVisual = new Sprite { name = "lit" };
        // One SpriteRenderer child is created per triangle; Level1 asks for three.
        for (int i = 0; i < triangles; i++)
            monitor.triangleVisualList.Add(Object("Triangle", Vector2.zero, panel).AddComponent<SpriteRenderer>());
        return monitor;
    }

    /// <summary>
    /// A drag as a finger makes it: down, moved along aim, held, then lifted after the given time.
    /// </summary>
    public static void Drag(Vector2 aim, float seconds, Vector2 from = default)
    {
        // A zero start means the centre point (960,540), so a drag can't begin at exactly (0,0).
        if (from == Vector2.zero) from = new Vector2(960, 540);
        Host.touches = new System.Collections.Generic.List<Touch> { new Touch { position = from, phase = TouchPhase.Began } };
        Host.Step();
        // The target lies 100 pixels from the start along the aim. For example, aim (-1,0) from
        // the centre gives (860,540); a zero aim leaves the target on the start.
        Vector2 to = from + aim.normalized * 100;
        // The loop runs seconds / Time.fixedDeltaTime times, rounded up, but each Step advances
        // 0.02 s. The hold therefore lasts the given seconds only when fixedDeltaTime is 0.02. The
        // first held frame reports Moved, and the rest report Stationary.
        for (float t = 0; t < seconds; t += Time.fixedDeltaTime)
        {
            Host.touches = new System.Collections.Generic.List<Touch> { new Touch { position = to, phase = t == 0 ? TouchPhase.Moved : TouchPhase.Stationary } };
            Host.Step();
        }
        Host.touches = new System.Collections.Generic.List<Touch> { new Touch { position = to, phase = TouchPhase.Ended } };
        Host.Step();
        // Cleared so later Steps see no touch at all.
        Host.touches.Clear();
    }
}
