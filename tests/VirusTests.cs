/*
 * Follows each virus type in the Level scene during the ride: when it wakes, how it moves, what it
 * fires and when it leaves, plus the shooter stage's spawning and end. The constructor loads
 * Level, gives the player health high enough that no test reaches game over, and starts the ride.
 * RideUntil steps until a condition holds or 60 s of game time pass, after which the test's
 * asserts report any failure.
 */
using System.Linq;
using PathCreation;
using UnityEngine;
using Xunit;

public class VirusTests : TestBase
{
    readonly Transform target;
    readonly GameManager gm;

    public VirusTests()
    {
        StandIn.Load("Level");
        StandIn.Step();
        target = Find("EnemyTarget").transform;
        gm = Any<GameManager>();
        gm.health = 100000f;
        Ride();
    }

    void RideUntil(System.Func<bool> condition)
    {
        while (!condition() && Time.time < 60f) StandIn.Step();
    }

    // The walking virus wakes within detectionRange, walks the floor to the standing player's head and touches it.
    [Fact]
    public void WalkingVirus()
    {
        var virus = Get<SetupVirusAgent>("VirusAgent");
        Transform search = virus.transform.Find("SearchArea");
        Any<PlayerMovement>().StopMovement();
        Transform player = Find("PlayerContainer").transform;
        // At x -2 and z -7.8 from the search area the distance is about 8.05 and the virus stays
        // asleep; at z -7.7 it is about 7.96 and the virus wakes, so the threshold lies between.
        player.position = search.position + new Vector3(-2f, 0, -7.8f);
        StandIn.Step();
        Assert.Null(virus.MainAnimator.state);
        player.position = search.position + new Vector3(-2f, 0, -7.7f);
        StandIn.Step();
        Assert.Equal("Spawn", virus.MainAnimator.state);
        Assert.True(virus.spawnAudio.isPlaying && virus.virusAudio.isPlaying);
        Vector3 before = virus.transform.position;
        StandIn.Run(0.5f);
        // It walks 0.75 units in 0.5 s and keeps its height.
        Assert.Equal(0.75f, Vector3.Distance(before, virus.transform.position), 2);
        Assert.Equal(before.y, virus.transform.position.y);

        // Pause and OnHit each hold it still for 0.3 s, until Resume.
        foreach (System.Action stop in new System.Action[] { virus.Pause, virus.OnHit })
        {
            stop();
            before = virus.transform.position;
            StandIn.Run(0.3f);
            Assert.Equal(before, virus.transform.position);
            virus.Resume();
        }
        RideUntil(() => !virus.GetComponent<SetupVirusEnemy>().isAlive);
        // The touch costs 100 health and ends the virus 5 to 7 s into the ride.
        Assert.Equal(100000f - 100f, gm.health);
        Assert.InRange(Time.time, 5f, 7f);
    }

    // The flyer wakes when the z-gap is under detectionRange and flies toward the predicted point, meeting the riding head.
    [Fact]
    public void FlyingVirus()
    {
        var flyer = Get<SetupVirusFlyer>("VirusFlyer");
        Transform search = flyer.transform.Find("SearchArea");
        // The z-gap threshold lies between 8 and 8.1.
        RideUntil(() => search.position.z - target.position.z < 8.1f);
        Assert.False(flyer.targetAquired);
        RideUntil(() => search.position.z - target.position.z < 8f);
        Assert.True(flyer.targetAquired);
        Assert.Equal("Spawn", flyer.MainAnimator.state);
        // The flyer aims ahead of the moving target, more than 1 unit beyond it in z, and
        // MovementVector is the unit direction to that point.
        Assert.True(flyer.FuturePosition.z > target.position.z + 1f);
        Assert.Equal(0f, Vector3.Distance(flyer.MovementVector, (flyer.FuturePosition - flyer.transform.position).normalized), 4);

        Vector3 head = flyer.CharacterHead.transform.position;
        StandIn.Run(0.2f);
        // 0.2 s moves the head ten times movementSpeed along MovementVector.
        Assert.Equal(0f, Vector3.Distance(flyer.CharacterHead.transform.position, head + flyer.MovementVector * flyer.movementSpeed * 10), 2);
        RideUntil(() => !flyer.GetComponent<SetupVirusEnemy>().isAlive);
        Assert.Equal(100000f - 100f, gm.health);
    }

    // The shooter wakes within range, fires leading bullets every shotInterval and leaves once passed.
    [Fact]
    public void StationaryShooter()
    {
        var shooter = Get<SetupVirusShooter>("VirusShooter");
        // With the flyer removed, the health check counts only the shooter's bullet.
        Object.Destroy(Find("VirusFlyer"));
        Transform search = shooter.transform.Find("SearchArea");
        RideUntil(() => shooter.targetAquired);
        Assert.InRange(Vector3.Distance(search.position, target.position), 7.8f, 8f);
        StandIn.Run(0.2f);
        // The first bullet comes between 0.2 and 0.3 s after waking.
        Assert.Equal(0, Count("EnemyBullet(Clone)"));
        StandIn.Run(0.1f);
        var bullet = Assert.Single(Named("EnemyBullet(Clone)")).GetComponent<EnemyBullet>();
        Assert.Equal(shooter.projectileSpeed, bullet.BulletSpeed);
        Vector3 straight = (target.position - shooter.projectileOrigin.position).normalized;
        // The bullet leads the riding player: its z direction exceeds that of the straight line to
        // the target by more than 0.05.
        Assert.True(bullet.BulletTargetVector.z > straight.z + 0.05f);
        StandIn.Run(1f);
        Assert.Equal(1, Count("EnemyBullet(Clone)"));
        Assert.Equal(100000f - 100f, gm.health);

        RideUntil(() => !shooter.GetComponent<SetupVirusEnemy>().isAlive);
        // It leaves once the container is between z 31 and 31.5, and is dropped from the manager's
        // list.
        Assert.InRange(Find("PlayerContainer").transform.position.z, 31f, 31.5f);
        Assert.DoesNotContain(shooter.gameObject, Any<EnemyManager>().Enemies);
    }

    // The path shooter glides its head along its path and fires only while it sees the target.
    [Fact]
    public void PathShooter()
    {
        var shooter = Get<SetupVirusPathShooter>("VirusPathShooter");
        Object.Destroy(Find("VirusShooter"));
        RideUntil(() => shooter.targetAquired);
        var blocker = new GameObject("Blocker");
        // A unit sphere at the target blocks sight: the shooter goes on along its path, about 2.5
        // units in 2.5 s, but fires nothing.
        blocker.AddComponent<SphereCollider>().radius = 1f;
        blocker.transform.position = target.position;
        Find("PlayerContainer").GetComponent<PlayerMovement>().StopMovement();
        StandIn.Run(2.5f);
        Assert.Equal(0, Count("EnemyBullet(Clone)"));
        Assert.Equal(shooter.pathCreator.path.GetPointAtDistance(shooter.distanceTravelled, shooter.endOfPathInstruction), shooter.CharacterHead.transform.position);
        Assert.InRange(shooter.distanceTravelled, 2.4f, 2.6f);

        Object.Destroy(blocker);
        // Once sight is clear, a bullet comes within two steps and the next one 0.9 to 1.1 s
        // later.
        StandIn.Step(2);
        Assert.Equal(1, Count("EnemyBullet(Clone)"));
        StandIn.Run(0.9f);
        Assert.Equal(1, Count("EnemyBullet(Clone)"));
        StandIn.Run(0.2f);
        Assert.Equal(2, Count("EnemyBullet(Clone)"));

        // At about one unit per second, the remaining path length is also the remaining time; the
        // shooter is removed within 0.1 s of the end.
        StandIn.Run(shooter.pathCreator.path.length - shooter.distanceTravelled - 0.1f);
        Assert.NotNull(Find("VirusPathShooter"));
        StandIn.Run(0.2f);
        Assert.Null(Find("VirusPathShooter"));
    }

    // The stage spawns on free paths per difficulty, takes paths back, and finishes the game.
    [Fact]
    public void ShooterStage()
    {
        var selector = Any<PlayerMovement>().ShooterStage.GetComponent<PathSelector>();
        RideUntil(() => selector.gameObject.activeSelf);
        // The first two viruses come between 2.95 and 3.85 s after the stage opens, taking 2 of
        // its 3 paths.
        StandIn.Run(2.95f);
        Assert.Equal(0, selector.numberOfEnemies);
        StandIn.Run(0.9f);
        Assert.Equal(2, selector.numberOfEnemies);
        Assert.Equal((2, 1), (selector.PathsInUse.Count, selector.AvailablePaths.Count));
        var viruses = Object.FindObjectOfType<EnemyManager>().Enemies.Where(e => e != null && e.name == "StageVirus(Clone)").ToList();
        Assert.Equal(2, viruses.Count);
        var stage = viruses[0].GetComponent<SetupVirusPathShooterStage>();
        // Their shot interval is the z of the first difficulty setting.
        Assert.Equal(selector.DifficultySetting[0].z, stage.shotInterval);
        Assert.Contains(stage.pathCreator, selector.PathsInUse);
        StandIn.Run(1f);
        Assert.True(stage.moveOnPath);
        Assert.Equal("Spawn", stage.MainAnimator.state);

        PathCreator path = stage.pathCreator;
        // A hit virus leaves the count and frees its path at once, and the other one keeps firing.
        stage.GetComponent<SetupVirusEnemy>().HitAndPlayAudio();
        Assert.Equal(1, selector.numberOfEnemies);
        Assert.Contains(path, selector.AvailablePaths);
        StandIn.Run(3f);
        Assert.True(Count("EnemyBullet(Clone)") > 0);

        StandIn.Run(6f);
        // By then difficulty 1 spawns 2 viruses every 2 s, up to maximumNumberOfEnemies.
        Assert.Equal(1, selector.currentDifficulty);
        Assert.Equal((2f, 2), (selector.spawnInterval, selector.numberOfEnemiesToSpawn));
        Assert.InRange(selector.numberOfEnemies, 2, selector.maximumNumberOfEnemies);
        // Viruses that leave unshot at their path's end leave the count too, so the stage goes on spawning.
        var spawned = new System.Collections.Generic.HashSet<GameObject>();
        while (!selector.shooterstageEnded && Time.time < 60f)
        {
            // At every step the count matches the viruses present.
            Assert.Equal(Count("StageVirus(Clone)"), selector.numberOfEnemies);
            spawned.UnionWith(Named("StageVirus(Clone)"));
            StandIn.Step();
        }
        // More distinct viruses than the maximum appear over the stage, and its end shows the
        // score menu with no enemies left.
        Assert.True(spawned.Count > selector.maximumNumberOfEnemies);
        Assert.True(Find("ScoreMenu").activeSelf);
        Assert.Empty(Any<EnemyManager>().Enemies);
    }
}
