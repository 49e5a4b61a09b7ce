/*
 * Checks platforms and turrets: a water-driven moving platform and the objects that follow it,
 * stops at the ends of a track, a breakable platform, turret volleys, and the switch between dirty
 * and clean projectiles. Rig builds the layout its summary describes. The platform is the rig's
 * first child, and a Track object with Start at (0,0) and End at (5,0) is the second.
 */
using UnityEngine;
using Xunit;

public class PlatformTests : EngineTest
{
    /// <summary>A platform whose track runs from (0,0) to (5,0): the markers are the rig's second child.</summary>
    static MovePlatform Rig()
    {
        GameObject rig = new GameObject("Rig");
        GameObject platform = GameScenes.Box("Platform", Vector2.zero, new Vector2(2, 0.5f), parent: rig);
        // Zero gravity, so only the track logic moves the platform body.
        platform.AddComponent<Rigidbody2D>().gravityScale = 0;
        GameObject track = GameScenes.Object("Track", Vector2.zero, rig);
        GameScenes.Object("Start", Vector2.zero, track);
        GameScenes.Object("End", new Vector2(5, 0), track);
        return platform.AddComponent<MovePlatform>();
    }

    [Fact]
    public void H1_SprayTurnsTheWaterWheelAndMovesThePlatformWhichDriftsBackCarryingItsRiders()
    {
        MovePlatform platform = null;
        Transform wheel = null, follower = null, horizontal = null, vertical = null;
        Host.Build(() =>
        {
            platform = Rig();
            // The wheel is a child of the platform, and the rider volume is a trigger on it. A
            // turret at (-4,1) sprays toward them. The trigger follower, side wheel and low wheel
            // are separate objects, each given the platform's transform.
            wheel = GameScenes.Box("Wheel", new Vector2(0, 1), new Vector2(1, 1), parent: platform.gameObject).AddComponent<WaterWheel>().transform;
            GameScenes.Box("Rider", new Vector2(0, 0.5f), new Vector2(2, 1), true, parent: platform.gameObject).AddComponent<StickPlayer>();
            CleaningTests.Turret(new Vector2(-4, 1), 0.5f);
            var trigger = GameScenes.Object("Trigger", new Vector2(0, 3)).AddComponent<ParentWaterWheelTrigger>();
            trigger.MoveablePlatform = platform.transform;
            follower = trigger.transform;
            var side = GameScenes.Object("SideWheel", new Vector2(-2, 0)).AddComponent<WheelMoveWithPlatform>();
            (side.Platform, side.Move_Horizontal, side.MaxDistance) = (platform.transform, true, 2);
            horizontal = side.transform;
            var below = GameScenes.Object("LowWheel", new Vector2(0, -3)).AddComponent<WheelMoveWithPlatform>();
            (below.Platform, below.Move_Vertical, below.MaxDistance) = (platform.transform, true, 2);
            vertical = below.transform;
        });
        // After 1.5 s of spray the turret is disabled. A further 0.4 s lets bullets in flight land
        // before the distance is read.
        Host.Run(1.5f);
        Object.FindObjectsOfType<ProjectileSpawner>()[0].gameObject.SetActive(false);
        Host.Run(0.4f);
        float travelled = platform.distanceFromStart;
        Assert.True(travelled > 0.2f);
        // The wheel's angle follows the distance travelled at 50 degrees per unit, wrapped at 360:
        // 0.3 units gives 15 degrees.
        Assert.Equal(travelled * 50 % 360, wheel.rotation.eulerAngles.z, 2);
        float x = platform.transform.position.x;
        // The follower copies the platform's x at its own height of 3, and the side wheel keeps
        // its 2-unit offset to the left. The low wheel stays at x 0, and its y, which starts at
        // -3, is expected between -2 and -1.9.
        Assert.Equal(new Vector3(x, 3, 0), follower.position);
        Assert.Equal(new Vector3(x - 2, 0, 0), horizontal.position);
        Assert.Equal(0f, vertical.position.x);
        Assert.InRange(vertical.position.y, -2f, -1.9f);

        // After another 0.4 s with no spray the distance has not changed. The platform holds
        // before it starts drifting back.
        Host.Run(0.4f);
        Assert.Equal(travelled, platform.distanceFromStart);
        Rigidbody2D body = platform.GetComponent<Rigidbody2D>();
        StepUntil(() => body.velocity.x < 0);
        PlayerMovement player = null;
        // A player placed on the returning platform with a slight leftward push is expected to
        // move at exactly (-1,0) within 0.06 s.
        Host.Build(() => player = GameScenes.Player(platform.transform.position + new Vector3(0, 0.5f, 0)));
        Rigidbody2D rider = player.GetComponent<Rigidbody2D>();
        rider.velocity = new Vector2(-0.1f, 0);
        Host.Run(0.06f);
        Assert.Equal(new Vector2(-1, 0), rider.velocity);
        // Waiting travelled plus 0.5 seconds is expected to bring the platform all the way back to
        // distance 0.
        Host.Run(travelled + 0.5f);
        Assert.Equal(0f, platform.distanceFromStart);
    }

    [Fact]
    public void H1_APlatformStopsAtEachEndKeepingOnlyVelocityBackOntoTheTrack()
    {
        MovePlatform platform = null;
        Host.Build(() => platform = Rig());
        Rigidbody2D body = platform.GetComponent<Rigidbody2D>();
        // A backward push past the start leaves both position and velocity at zero, so the
        // vertical part is dropped too.
        body.velocity = new Vector2(-3, 1);
        Host.Step();
        Assert.Equal((Vector2.zero, Vector2.zero), (body.position, body.velocity));
        // A large push carries the platform past (5,0) within two steps. It still stops exactly at
        // the end, with zero velocity.
        body.velocity = new Vector2(300, 0);
        Host.Step();
        Host.Step();
        Assert.Equal(new Vector2(5, 0), body.position);
        Assert.Equal(Vector2.zero, body.velocity);
        // At the end only the part pointing back along the track survives: (-1,2) becomes (-1,0).
        body.velocity = new Vector2(-1, 2);
        Host.Step();
        Assert.Equal(new Vector2(-1, 0), body.velocity);
    }

    [Fact]
    public void H2_ABreakablePlatformFadesOnceTouchedThenGoes()
    {
        BreakablePlatform platform = null;
        Host.Build(() =>
        {
            GameScenes.Player(Vector2.zero);
            platform = GameScenes.Box("Breakable", new Vector2(0, -3), new Vector2(2, 1)).AddComponent<BreakablePlatform>();
            platform.gameObject.AddComponent<SpriteRenderer>();
            (platform.startingColor, platform.endingColor) = (new Color(1, 1, 1), new Color(0, 0, 0, 0));
        });
        // The player starts at the origin, clear of the platform, whose top is at -2.5, so 0.2 s
        // in the color is unchanged.
        Host.Run(0.2f);
        Assert.Equal(new Color(1, 1, 1), platform.GetComponent<SpriteRenderer>().color);
        // At -2.4 the player rests on the platform's top. Half a second later alpha is near 0.5,
        // halfway from startingColor to endingColor. After 0.55 s more the platform is destroyed.
        PlayerMovement.Instance.transform.position = new Vector3(0, -2.4f, 0);
        Host.Run(0.5f);
        Assert.InRange(platform.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Host.Run(0.55f);
        Assert.False(platform);
    }

    [Fact]
    public void H3_ATurretFiresItsVolleyFromEachSpawnPointEveryPeriod()
    {
        ProjectileSpawner turret = null;
        Host.Build(() =>
        {
            turret = CleaningTests.Turret(Vector2.zero, -0.5f);
            // A second spawn point turned 90 degrees joins the first. With spawnAmount 2, the
            // first volley has 2 bullets per point, 4 in all.
            turret.spawnLocations.Add(GameScenes.Object("Up", Vector2.zero, turret.gameObject).transform);
            turret.spawnLocations[1].rotation = Quaternion.Euler(0, 0, 90);
            (turret.spawnAmount, turret.spawnRate, turret.spawnHalfAngle, turret.initialVelocity) = (2, 0.5f, 10, 5);
        });
        Host.Step();
        Bullet[] volley = Object.FindObjectsOfType<Bullet>();
        Assert.Equal(4, volley.Length);
        foreach (Bullet b in volley)
        {
            Vector2 v = b.GetComponent<Rigidbody2D>().velocity;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            // Each bullet moves at initialVelocity 5, within the 10-degree half-angle around its
            // point's direction of 0 or 90 degrees.
            Assert.Equal(5f, v.magnitude, 3);
            Assert.True(System.Math.Abs(angle) <= 10 || System.Math.Abs(angle - 90) <= 10);
        }
        // With spawnRate 0.5 there is no new volley by 0.44 s. By 0.54 s one more has come, making
        // 8.
        Host.Run(0.44f);
        Assert.Equal(4, Object.FindObjectsOfType<Bullet>().Length);
        Host.Run(0.1f);
        Assert.Equal(8, Object.FindObjectsOfType<Bullet>().Length);
    }

    [Fact]
    public void H3_ATurretSwapsItsProjectileOnlyOnTheHitThatCrossesHalf()
    {
        ProjectileSpawner turret = null;
        ProjectileTypeChanger changer = null;
        Host.Build(() =>
        {
            turret = CleaningTests.Turret(Vector2.zero, -0.5f);
            changer = turret.gameObject.AddComponent<ProjectileTypeChanger>();
            (changer.dirtyProjectile, changer.cleanProjectile) = (turret.projectilePrefab, GameScenes.Bullet("CleanBullet", 0.5f));
            turret.gameObject.AddComponent<CleanableObject>().onProjectileHitEvent.AddListener(changer.TakeDamage);
        });
        // Raises the turret's hit event with a freshly made bullet of the given damage.
        void Hit(float damage) => turret.GetComponent<CleanableObject>().onProjectileHitEvent.Invoke(GameScenes.Bullet("Hit", damage).GetComponent<Bullet>());
        // Two hits of 0.3 add up to 0.6, and only the second crosses half, so only it swaps in the
        // clean prefab.
        Hit(0.3f);
        Assert.Same(changer.dirtyProjectile, turret.projectilePrefab);
        Hit(0.3f);
        Assert.Same(changer.cleanProjectile, turret.projectilePrefab);
        // After a manual reset to dirty, a further positive hit crosses nothing, so the prefab
        // stays dirty.
        turret.SetProjectilePrefab(changer.dirtyProjectile);
        Hit(0.3f);
        Assert.Same(changer.dirtyProjectile, turret.projectilePrefab);
        // 0.9 less two 0.5 hits would be -0.1, but the test expects an alignment of 0.
        Hit(-0.5f);
        Hit(-0.5f);
        Assert.Equal(0f, changer.alignment);
        // Starting clean, 0.6 then -0.2 leaves 0.4, and that downward crossing brings back the
        // dirty prefab. The last three hits keep it dirty.
        turret.SetProjectilePrefab(changer.cleanProjectile);
        Hit(0.6f);
        Hit(-0.2f);
        Assert.Same(changer.dirtyProjectile, turret.projectilePrefab);
        Hit(-0.5f);
        Hit(0.5f);
        Hit(-0.1f);
        Assert.Same(changer.dirtyProjectile, turret.projectilePrefab);
    }
}
