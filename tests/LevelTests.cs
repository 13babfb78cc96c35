/*
 * Plays through the Level scene: the start state and chosen gun hand, the ride to the goal, firing
 * and ammo, reloading by tilt, two-handed aim, and scoring by shooting viruses and dirt. Start
 * sets the hand in GlobalVariables before loading, because the scene reads it while starting, then
 * stores the manager and that hand's gun. Start does not step, so a test can add listeners before
 * the first update.
 */
using UnityEngine;
using Xunit;

public class LevelTests : TestBase
{
    GameManager gm;
    GunScript gun;

    void Start(bool gunRight = true)
    {
        GlobalVariables.gunRight = gunRight;
        StandIn.Load("Level");
        gm = Any<GameManager>();
        gun = Get<GunScript>(gunRight ? "RightGun" : "LeftGun");
    }

    // Start keeps only the chosen hand's gun, resets the state, raises its events and fades in.
    [Fact]
    public void LevelStartKeepsChosenHand()
    {
        // Values left set before loading must be reset to 0 and false by the start.
        GlobalVariables.score = 500;
        GlobalVariables.gamePaused = GlobalVariables.laserOverButton = true;
        Start(gunRight: false);
        int additional = 0;
        // The listener is added before the first step, so the count shows the start raising
        // AdditionalStartEvents exactly once.
        gm.AdditionalStartEvents.AddListener(() => additional++);
        StandIn.Step();

        Assert.Equal((0, false, false), (GlobalVariables.score, GlobalVariables.gamePaused, GlobalVariables.laserOverButton));
        Assert.True(gm.LeftGun.activeSelf && gm.LeftHand.activeSelf);
        Assert.False(gm.RightGun.activeSelf || gm.RightHand.activeSelf);
        Assert.Same(gm.GunDisplayLeft, gm.ActiveGunDisplay);
        Assert.Equal(1, additional);
        Assert.True(gm.soundtrack.isPlaying);
        // Only the kept hand's input manager has a trigger handler.
        Assert.Null(Get<XRInputManager>("RightHandAnchor").TriggerPressed);
        Assert.NotNull(Get<XRInputManager>("LeftHandAnchor").TriggerPressed);
        // The overlay starts nearly opaque and has faded to 0 by 1.3 s.
        Assert.InRange(gm.ScreenOverlay.color.a, 0.95f, 1f);
        StandIn.Run(1.3f);
        Assert.Equal(0f, gm.ScreenOverlay.color.a);

        // With the gun on the left, the right trigger fires nothing.
        Press(right);
        Assert.Equal(0, gm.projectilesFired);
        Press(left);
        Assert.Equal(1, gm.projectilesFired);
    }

    // The ride moves the container by movementSpeed each physics step, then opens the stage and stops.
    [Fact]
    public void RideStopsAtTheGoal()
    {
        Start();
        Transform player = Find("PlayerContainer").transform;
        var movement = player.GetComponent<PlayerMovement>();
        StandIn.Run(1f);
        // Until the countdown finishes, the container stays at z 0.
        Assert.Equal(0f, player.position.z);
        Ride();
        StandIn.Run(1f);
        // The first second after Ride moves it about 5 units, and the stage stays hidden.
        Assert.Equal(5f, player.position.z, 1);
        Assert.False(movement.ShooterStage.activeSelf);

        while (Vector3.Distance(player.position, movement.goalPosition.position) >= 3f) StandIn.Step();
        // One more step after coming within 3 units of the goal opens the stage, and the speed has
        // already dropped to about 0.09 to 0.098.
        StandIn.Step();
        Assert.True(movement.ShooterStage.activeSelf);
        Assert.InRange(movement.movementSpeed, 0.09f, 0.0981f);
        // Within 6 s the speed reaches 0 and the container stops, somewhere between z 39 and 42.
        StandIn.Run(6f);
        Assert.Equal(0f, movement.movementSpeed);
        float stopped = player.position.z;
        StandIn.Run(1f);
        Assert.Equal(stopped, player.position.z);
        Assert.InRange(stopped, 39f, 42f);
    }

    // Each trigger press fires one projectile along the gun's forward until the ammo is gone.
    [Fact]
    public void FiringUsesAmmo()
    {
        Start();
        StandIn.Step();
        right.triggerButton = true;
        // Holding the trigger for 10 steps fires only once; a second shot needs a new press.
        StandIn.Step(10);
        right.triggerButton = false;
        StandIn.Step();
        var shot = Find("Projectile(Clone)").GetComponent<Rigidbody>();
        Assert.Equal(1, Count("Projectile(Clone)"));
        Assert.Equal(0f, Vector3.Distance(shot.velocity, gun.transform.forward * gun.projectileSpeed), 3);
        // One shot takes 0.05 of a full tank, from 1 to 0.95 and then 0.9; the tank display reads
        // the same value.
        Assert.Equal(0.95f, gun.ammo, 4);
        Assert.Equal(gun.ammo, gun.fillAdjustment.tankFill);
        Assert.True(gun.MuzzlePosition.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, gm.projectilesFired);

        Press(right);
        Assert.Equal((2, 0.9f), (Count("Projectile(Clone)"), (float)System.Math.Round(gun.ammo, 4)));

        // Ammo equal to ammoPerShot is not enough: the press fires nothing and plays the empty
        // sound.
        gun.ammo = gun.ammoPerShot;
        Press(right);
        Assert.Equal(2, Count("Projectile(Clone)"));
        Assert.True(gun.noAmmoAudioSource.isPlaying);

        gun.ammo = 1f;
        // With enableGrip set, the grip button fires too, giving a third shot after the refill to
        // 1.
        Get<XRInputManager>("RightHandAnchor").enableGrip = true;
        right.gripButton = true;
        StandIn.Step(2);
        Assert.Equal((3, 3), (Count("Projectile(Clone)"), gm.projectilesFired));

        // The analog trigger value drives the triggerDown float on both the gun and hand
        // animators.
        right.trigger = 0.7f;
        StandIn.Step();
        Assert.Equal(0.7f, gun.GetComponent<Animator>().GetFloat("triggerDown"));
        Assert.Equal(0.7f, gun.handAnimator.GetFloat("triggerDown"));
    }

    // Tilting the gun up or down refills it; the tank follows; a second hand aims the gun.
    [Fact]
    public void ReloadTankAndTwoHands()
    {
        Start();
        gun.ammo = 0.5f;
        // Held level, the gun does not refill.
        StandIn.Run(0.5f);
        Assert.Equal(0.5f, gun.ammo);
        Material tank = gun.fillAdjustment.GetComponent<Renderer>().material;
        Assert.Equal(0.54f - gun.fillAdjustment.tankFill * 0.08f, tank.GetFloat("_FillAmount"), 4);

        Transform hand = Find("RightHandAnchor").transform;
        // Pitching the hand 90 degrees up reloads with the reload sound, raising ammo by about 0.1
        // in 0.5 s (0.5 to 0.58–0.61).
        hand.localRotation = Quaternion.Euler(-90f, 0, 0);
        StandIn.Run(0.5f);
        Assert.True(gun.reloading && gun.reloadAudioSource.isPlaying);
        Assert.InRange(gun.ammo, 0.58f, 0.61f);
        Assert.Equal(0.6f - gun.ammo * 0.205f, tank.GetFloat("_FillAmount"), 2);
        hand.localRotation = Quaternion.Euler(0, 0, 0);
        StandIn.Step(2);
        float ammo = gun.ammo;
        // Back at level, reloading stops and ammo holds; tilting 80 degrees downward starts it
        // again.
        StandIn.Run(0.5f);
        Assert.False(gun.reloading);
        Assert.Equal(ammo, gun.ammo);
        hand.localRotation = Quaternion.Euler(80f, 0, 0);
        StandIn.Run(0.2f);
        Assert.True(gun.reloading);
        hand.localRotation = Quaternion.identity;

        Transform second = Find("LeftHandAnchor").transform;
        // A second hand just beside SecondHandPoint makes the gun two-handed and turns it toward
        // that hand. Moving the hand away resets the gun's local rotation.
        second.position = gun.SecondHandPoint.position + new Vector3(0, 0.03f, 0.05f);
        StandIn.Step();
        Assert.True(gun.twohanded);
        Assert.Equal(0f, Vector3.Angle(gun.transform.forward, second.position - gun.transform.position), 1);
        second.localPosition = new Vector3(-0.25f, 1.2f, 0.3f);
        StandIn.Step();
        Assert.False(gun.twohanded);
        Assert.Equal(Quaternion.identity, gun.transform.localRotation);
    }

    // A shot at a virus scores its Points, removes it and shows the score.
    [Fact]
    public void ShootingViruses()
    {
        Start();
        StandIn.Step();
        var enemies = Any<EnemyManager>();
        var walker = Get<SetupVirusEnemy>("VirusAgent");
        var agent = walker.GetComponent<UnityEngine.AI.NavMeshAgent>();
        Assert.Equal(4, enemies.Enemies.Count);
        // A hit on the walker's head scores its 100 Points, marks it dying, stops its agent and
        // drops it from the manager's list; the projectile is used up.
        Shoot(Head("VirusAgent"));
        Assert.Equal((100, 1), (GlobalVariables.score, gm.enemiesDestroyed));
        Assert.Equal("00000100", gm.ActiveGunDisplay.scoreDisplay.text);
        Assert.True(walker.anim.GetBool("dying"));
        Assert.DoesNotContain(walker.gameObject, enemies.Enemies);
        Assert.True(agent.isStopped);
        Assert.Equal(2, Count("Explosion(Clone)"));
        Assert.Equal(1, Count("ExplosionAudio(Clone)"));
        Assert.Equal(1, Count("ImpactEffect(Clone)"));
        Assert.Equal(0, Count("Projectile(Clone)"));

        // Points set on the instance are what the hit adds: 100 + 150 = 250.
        Get<SetupVirusEnemy>("VirusFlyer").Points = 150;
        Shoot(Head("VirusFlyer"), 3f);
        Assert.Equal((250, 2), (GlobalVariables.score, gm.enemiesDestroyed));
        Assert.Equal("00000250", gm.ActiveGunDisplay.scoreDisplay.text);
        // By then the dying walker is destroyed, leaving 2 of the 4 enemies listed.
        Assert.Null(Find("VirusAgent"));
        Assert.Equal(2, enemies.Enemies.Count);
    }

    // A shot at dirt scores dirtScore once and plays its removal; the clip removes it.
    [Fact]
    public void ShootingDirt()
    {
        Start();
        StandIn.Step();
        GameObject[] dirt = Named("DirtArea");
        // Dirt scores 50 and counts as destroyed.
        Shoot(dirt[0].transform.position);
        Assert.Equal((50, 1), (GlobalVariables.score, gm.enemiesDestroyed));
        // With its collider off, a second shot passes through and scores nothing.
        Assert.False(dirt[0].GetComponent<Collider>().enabled);
        Assert.Equal("DirtAreaRemove", dirt[0].GetComponent<Animator>().state);
        Shoot(dirt[0].transform.position);
        Assert.Equal(50, GlobalVariables.score);
        // Calling RemoveObject, as the removal clip does, destroys the patch.
        dirt[0].SendMessage("RemoveObject");
        StandIn.Step();
        Assert.True(dirt[0] == null);

        Shoot(dirt[1].transform.position, 3f);
        Assert.Equal((100, 2), (GlobalVariables.score, gm.enemiesDestroyed));
    }
}
