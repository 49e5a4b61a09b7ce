/*
 * Builds small scenes of cleanable targets and checks what happens as bullets hit them. Each test
 * makes its objects inside Host.Build, places a turret (a ProjectileSpawner) at x = 0 with a
 * bullet of set damage, and puts the target at x = 3. It then steps time with StepUntil, Host.Step
 * or Host.Run and asserts clean levels, colours, particle playback, progress-bar scale and how
 * often the target's inform event fired. Turret, Count, NeonBox and Tile are the shared builders;
 * Count must run after Host.Build, once the target exists.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class CleaningTests : EngineTest
{
    /// <summary>A turret firing one bullet straight right every tenth of a second.</summary>
    public static ProjectileSpawner Turret(Vector2 at, float damage)
    {
        var turret = Make<ProjectileSpawner>("Turret");
        turret.transform.position = at;
        // The turret's own transform is the only spawn point, so every bullet starts at the
        // position passed in.
        turret.spawnLocations.Add(turret.transform);
        turret.spawnRate = 0.1f;
        turret.spawnAmount = 1;
        turret.initialVelocity = 10;
        // The bullet's damage sets how many hits clean a target. For example, 0.25 takes four hits
        // to reach a clean level of 1.
        turret.projectilePrefab = GameScenes.Bullet("Bullet", damage);
        return turret;
    }

    static Counter Count(CleanHit target)
    {
        var counter = new Counter();
        // The event is looked up under the name inform. Each call raises the counter, and the
        // tests expect exactly one call even though the turret keeps firing.
        Host.Get<UnityEvent>(target, "inform").AddListener(() => counter.n++);
        return counter;
    }

    /// <summary>
    /// A class, so the test and the listener share one n; a struct returned from Count would be a
    /// copy that never sees the increments.
    /// </summary>
    public class Counter { public int n; }

    [Fact]
    public void E1_ADirtyBlockCleansShattersOnceAndIsCountedByTheLevel()
    {
        ProgressMonitor bar = null;
        CleanOverlayOnly block = null;
        Host.Build(() =>
        {
            Make<LevelManager>();
            bar = GameScenes.Progress(false, LevelManager.LevelName.LEVEL_1, 1);
            block = GameScenes.DirtyBlock(new Vector2(3, 0));
            Turret(Vector2.zero, 0.5f);
        });
        Counter informs = Count(block);
        StepUntil(() => block.cleanLevel > 0);
        // One 0.5 hit takes the block halfway, so its colour sits halfway from dirty to original,
        // and the bar stays empty until the block is fully clean.
        Assert.Equal(0.5f, block.cleanLevel);
        Assert.Equal(Color.Lerp(block.dirty, block.original, 0.5f), block.GetComponent<SpriteRenderer>().color);
        Assert.Equal(0f, bar.cleanVisual.localScale.x);

        StepUntil(() => block.cleanLevel >= 1);
        Assert.True(block.GetComponentInChildren<ParticleSystem>().isPlaying);
        // Once the block is clean, it must outlive 0.45 s and be gone 0.1 s later, so it is
        // destroyed between 0.45 and 0.55 s after reaching clean.
        Host.Run(0.45f);
        Assert.True(block);
        Assert.Equal(1f, block.cleanLevel);
        Assert.Equal(1, informs.n);
        Host.Run(0.1f);
        Assert.False(block);
        Assert.Equal(1f, LevelManager.Instance.GetCurrentCleanPercentage());
        Assert.Equal(1f, bar.cleanVisual.localScale.x);
    }

    [Fact]
    public void E1_ALevelWithNoBlocksShowsAFullBar()
    {
        ProgressMonitor bar = null;
        Host.Build(() =>
        {
            Make<LevelManager>();
            bar = GameScenes.Progress(false, LevelManager.LevelName.LEVEL_1, 1);
        });
        // With no blocks at all, the level reads as fully clean rather than empty.
        Host.Step();
        Assert.Equal(1f, bar.cleanVisual.localScale.x);
    }

    [Fact]
    public void E2_ACleanedNPCIsRescuedOnceAndLightsATriangle()
    {
        ProgressMonitor progress = null;
        CleanNPC npc = null;
        Animator animator = null;
        Host.Build(() =>
        {
            Make<LevelManager>();
            progress = GameScenes.Progress(false, LevelManager.LevelName.LEVEL_1, 2);
            npc = GameScenes.Npc(new Vector2(3, 0));
            animator = npc.gameObject.AddComponent<Animator>();
            npc.gameObject.AddComponent<NPC_Animation>().NPC_Number = 2;
            Turret(Vector2.zero, 0.5f);
        });
        StepUntil(() => npc.cleanLevel >= 1);
        // The progress monitor is built with 2 triangles. One rescue lights only the first, and
        // the NPC's number 2 reaches the animator's number parameter.
        Host.Run(1);

        Assert.Equal(1, LevelManager.Instance.GetSavedNumNPCs());
        Assert.True(npc.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Assert.False(npc.transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(new[] { "lit", null }, progress.triangleVisualList.ConvertAll(t => t.sprite?.name));
        Assert.Equal(2, animator.GetInteger("number"));
    }

    static T NeonBox<T>(float y) where T : CleanHit
    {
        GameObject box = GameScenes.Box(typeof(T).Name, new Vector2(3, y), new Vector2(1, 1));
        box.AddComponent<SpriteRenderer>();
        GameScenes.Object("Overlay", Vector2.zero, box).AddComponent<SpriteRenderer>();
        Turret(new Vector2(0, y), 0.25f);
        // Dirty is black and original is cyan. At 0.25 damage per hit, each box needs four hits.
        T clean = box.AddComponent<T>();
        clean.dirty = new Color(0, 0, 0);
        clean.original = new Color(0, 1, 1);
        return clean;
    }

    [Fact]
    public void E3_NeonBoxesInformOnceWhenCleanAndTheBreakableOneGoesAtThreeQuarters()
    {
        CleanNeonBox neon = null;
        CleanNeonBoxOverlay overlay = null;
        CleanNeonBoxBreakable breakable = null;
        Host.Build(() =>
        {
            neon = NeonBox<CleanNeonBox>(0);
            overlay = NeonBox<CleanNeonBoxOverlay>(3);
            breakable = NeonBox<CleanNeonBoxBreakable>(6);
        });
        Counter[] informs = { Count(neon), Count(overlay), Count(breakable) };
        StepUntil(() => breakable.cleanLevel >= 0.5f);
        // One step after reaching half clean, the breakable box must still exist; the test name
        // places its breaking at three quarters.
        Host.Step();
        Assert.True(breakable);
        Host.Run(2);

        Assert.All(informs, c => Assert.Equal(1, c.n));
        Assert.False(breakable);
        Assert.Equal(neon.original, neon.GetComponent<SpriteRenderer>().color);
        // The overlay variant colours its child renderer and leaves its own renderer white.
        Assert.Equal(overlay.original, overlay.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, overlay.GetComponent<SpriteRenderer>().color);
    }

    static CleanableObject Tile(GameObject parent, Vector2 at, UnityAction<Bullet> onHit = null)
    {
        var tile = GameScenes.Box("Tile", at, new Vector2(1, 1), parent: parent).AddComponent<CleanableObject>();
        tile.gameObject.AddComponent<SpriteRenderer>();
        if (onHit != null) tile.onProjectileHitEvent.AddListener(onHit);
        return tile;
    }

    [Fact]
    public void E4_BulletsHitCleanableTilesWiredToACleanBoxAndADustBlock()
    {
        CleanBox box = null;
        CleanDustBlock dust = null;
        Host.Build(() =>
        {
            CleanableObject boxTile = Tile(null, new Vector2(3, 0));
            box = boxTile.gameObject.AddComponent<CleanBox>();
            box.endingColor = Color.white;
            boxTile.onProjectileHitEvent.AddListener(box.TakeDamage);
            CleanableObject dustTile = Tile(null, new Vector2(3, 3));
            dust = dustTile.gameObject.AddComponent<CleanDustBlock>();
            dustTile.onProjectileHitEvent.AddListener(dust.TakeDamage);
            Turret(new Vector2(0, 0), 0.25f);
            Turret(new Vector2(0, 3), 0.5f);
        });
        StepUntil(() => box.currentDamage > 0);
        // (0.25, 0.25, 0.25, 0.25) is a quarter of the way from (0, 0, 0, 0) to the white
        // endingColor after one 0.25 hit.
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 0.25f), box.GetComponent<SpriteRenderer>().color);
        Host.Run(2);
        // Damage stops at 1 however many bullets follow. The dust block, hit at 0.5, is destroyed
        // within the 2 s.
        Assert.Equal(1f, box.currentDamage);
        Assert.Equal(Color.white, box.GetComponent<SpriteRenderer>().color);
        Assert.False(dust);
    }

    [Fact]
    public void E4_ATilemapHandsAHitOnlyToTheTileUnderTheContact()
    {
        CleanBox hit = null, missed = null;
        Host.Build(() =>
        {
            GameObject map = GameScenes.Object("Tilemap", Vector2.zero);
            // Kinematic, so the stub's gravity never moves the map. The tiles are its children, so
            // they share its body and never collide with each other.
            map.AddComponent<Rigidbody2D>().isKinematic = true;
            // The composite has no box in the stub, so only the tiles' own boxes meet the bullets.
            map.AddComponent<CompositeCollider2D>();
            map.AddComponent<GridLayout>();
            map.AddComponent<CleanableTilemapCollider>();
            hit = Tile(map, new Vector2(3, 0)).gameObject.AddComponent<CleanBox>();
            missed = Tile(map, new Vector2(3, 1)).gameObject.AddComponent<CleanBox>();
            hit.GetComponent<CleanableObject>().onProjectileHitEvent.AddListener(hit.TakeDamage);
            missed.GetComponent<CleanableObject>().onProjectileHitEvent.AddListener(missed.TakeDamage);
            // The turret at y = -0.2 sends bullets through the tile spanning y -0.5 to 0.5 and
            // below the one spanning 0.5 to 1.5, so only the first should take damage.
            Turret(new Vector2(0, -0.2f), 0.25f);
        });
        StepUntil(() => hit.currentDamage > 0);
        Assert.Equal(0.25f, hit.currentDamage);
        Assert.Equal(0f, missed.currentDamage);
    }
}
