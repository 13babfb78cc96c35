/*
 * Checks how the player loses health in the Level scene and how the three mask fills on the active
 * gun display follow it. It also checks that zero health or a finished run ends the game, adds the
 * accuracy bonus and keeps the best score in PlayerPrefs. The constructor loads Level, takes one
 * step and freezes the ride, so each test shoots or places enemies around a still head. The
 * manager, display and head fields are shared by the helpers and tests.
 */
using UnityEngine;
using Xunit;

public class DamageTests : TestBase
{
    readonly GameManager gm;
    readonly GunDisplayScript display;
    readonly Transform head;

    public DamageTests()
    {
        StandIn.Load("Level");
        StandIn.Step();
        gm = Any<GameManager>();
        // Zero speed keeps the player container where it loaded, so enemy positions set relative
        // to the head stay valid while time runs.
        Any<PlayerMovement>().movementSpeed = 0f;
        display = gm.ActiveGunDisplay;
        head = Find("CenterEyeAnchor").transform;
    }

    /// <summary>
    /// Fills of masks 1 to 3 in that order. The asserted values match one mask per 100 health: at
    /// 195 health the second mask shows 0.95.
    /// </summary>
    float[] Masks() => new[] { display.MNS_1.fillAmount, display.MNS_2.fillAmount, display.MNS_3.fillAmount };

    /// <summary>
    /// Reads the hit flag on the display's child named Mask1 to Mask3; if that child is not found,
    /// the call on its result throws.
    /// </summary>
    bool MaskHit(int i) => display.transform.Find("Mask" + i).GetComponent<Animator>().GetBool("hit");

    // Bullets at the head or the gun, a virus's touch and its cloud cost health; the masks follow.
    [Fact]
    public void DamageAndMasks()
    {
        var shooter = Get<SetupVirusShooter>("VirusShooter");
        shooter.FireProjectile();
        StandIn.Run(3.5f);
        Assert.Equal(200f, gm.health);
        Assert.True(gm.hitFeedbackAnimator.GetBool("hit"));
        // At 200 health the third mask is empty, and only that mask's animator is flagged hit.
        Assert.Equal(new[] { 1f, 1f, 0f }, Masks());
        Assert.True(MaskHit(3) && !MaskHit(2));
        Assert.Equal(0, Count("EnemyBullet(Clone)"));

        Transform hand = Find("RightHandAnchor").transform;
        // Puts the gun hand 0.5 units from the head, on the line to the shooter's muzzle, so the
        // next bullet meets the gun first; that hit costs 5 (200 to 195).
        hand.position = head.position + (shooter.projectileOrigin.position - head.position).normalized * 0.5f;
        shooter.FireProjectile();
        StandIn.Run(3.5f);
        Assert.Equal(195f, gm.health);
        Assert.Equal(new[] { 1f, 0.95f, 0f }, Masks());
        Assert.True(MaskHit(2));


        var flyer = Get<SetupVirusEnemy>("VirusFlyer");
        // A flyer 0.3 units in front of the head touches it within three steps; the touch costs
        // 100 (195 to 95) and kills the flyer.
        flyer.transform.position = head.position + new Vector3(0, 0, 0.3f);
        StandIn.Step(3);
        Assert.Equal(95f, gm.health);
        Assert.False(flyer.isAlive);
        Assert.Equal(new[] { 1f, 0f, 0f }, Masks());
        var walker = Get<SetupVirusEnemy>("VirusAgent");
        // Pausing keeps the walker at the spot set next, below and in front of the head; 2.5 s
        // there costs 10 health (95 to 85).
        walker.GetComponent<SetupVirusAgent>().Pause();
        walker.transform.position = head.position + new Vector3(0, -1.5f, 1f);
        StandIn.Run(2.5f);
        Assert.Equal(85f, gm.health);
        Assert.Equal(90, walker.Points);
        Assert.Equal(0.85f, Masks()[0], 4);
        // Damage taken gives no score.
        Assert.Equal(0, GlobalVariables.score);
    }

    // While the head is in an out-of-bounds zone the overlay shows and DOT comes every 0.5 s.
    [Fact]
    public void OutOfBounds()
    {
        Find("PlayerContainer").transform.position = new Vector3(0, 0, 7f);
        head.localPosition = new Vector3(0.9f, 1.6f, 0);
        StandIn.Step(2);
        Assert.True(gm.OutOfBounds && gm.OutOfBoundsOverlay.activeSelf);
        Assert.Single(gm.OutOfBoundsColliders);
        StandIn.Run(1.1f);
        Assert.Equal(290f, gm.health);

        head.localPosition = new Vector3(0, 1.6f, 0);
        StandIn.Step(2);
        Assert.False(gm.OutOfBounds || gm.OutOfBoundsOverlay.activeSelf);
        StandIn.Run(1f);
        Assert.Equal(290f, gm.health);
        head.localPosition = new Vector3(0.9f, 1.6f, 0);
        StandIn.Run(0.6f);
        Assert.Equal(285f, gm.health);
    }

    // Health reaching 0 ends the game once: sound, enemies gone, game-over menu, damage ignored.
    [Fact]
    public void GameOver()
    {
        // A bullet that costs 100 on 50 health leaves 0, not -50.
        gm.health = 50f;
        Get<SetupVirusShooter>("VirusShooter").FireProjectile();
        StandIn.Run(3.5f);
        Assert.Equal(0f, gm.health);
        Assert.Same(gm.gameOverSound, gm.soundtrack.clip);
        Assert.True(gm.soundtrack.isPlaying);
        Assert.Empty(Any<EnemyManager>().Enemies);
        Assert.Null(Find("VirusAgent"));
        Assert.True(Find("GameOverMenu").activeSelf);
        Assert.True(Get<UI_Raycaster>("Laser").laserActive);

        // After game over the pause button no longer pauses, and a later hit or a second finish
        // changes neither health nor the menus.
        right.secondaryButton = true;
        StandIn.Step(2);
        Assert.False(GlobalVariables.gamePaused);
        gm.HandleHit();
        gm.GameFinished();
        StandIn.Step();
        Assert.Equal(0f, gm.health);
        Assert.False(Any<UI_Script>().scoreMenu.activeSelf);
    }

    // The finish adds the accuracy bonus, stores a new best and shows it; a lower score is not stored.
    [Fact]
    public void FinishAndScore()
    {
        // Two of these three shots hit and one goes up into the air, giving 3 fired, 2 destroyed
        // and 100 points.
        Shoot(new Vector3(0.5f, 1f, 10f));
        Shoot(new Vector3(0, 10f, 10f), 0.2f);
        Shoot(new Vector3(-0.6f, 1.3f, 18f), 3f);
        Assert.Equal((100, 3, 2), (GlobalVariables.score, gm.projectilesFired, gm.enemiesDestroyed));

        gm.GameFinished();
        // The second call adds nothing: 100 + 666 is expected, not a doubled bonus.
        gm.GameFinished();
        StandIn.Step();
        Assert.Same(gm.finishedSound, gm.soundtrack.clip);
        Assert.Empty(Any<EnemyManager>().Enemies);
        Assert.Equal(100 + 666, GlobalVariables.score);
        // The score shows zero-padded to eight digits.
        Assert.Equal("00000766", Get<TMPro.TextMeshPro>("ScoreText").text);
        Assert.Equal(766, PlayerPrefs.GetInt("highscore"));
        Assert.True(Find("NewHighscore").activeSelf);
        Assert.Equal("00000766", Get<TMPro.TextMeshPro>("Highscore").text);

        // PlayerPrefs outlive the reload, so a finish with score 0 leaves the stored 766, hides
        // the new-best marker and still shows the best.
        StandIn.Load("Level");
        StandIn.Step();
        Any<GameManager>().GameFinished();
        StandIn.Step();
        Assert.Equal(0, GlobalVariables.score);
        Assert.Equal(766, PlayerPrefs.GetInt("highscore"));
        Assert.False(Any<SetScore>().HighscoreObj.activeSelf);
        Assert.Equal("00000766", Get<TMPro.TextMeshPro>("Highscore").text);
    }

    // Pause, hover, a laser press on resume (not a shot), then the trigger fires again.
    [Fact]
    public void PauseAndLaser()
    {
        Transform hand = Find("RightHandAnchor").transform;
        var laser = Get<UI_Raycaster>("Laser");
        Transform resume = Any<UI_Script>().pauseMenu.transform.Find("ResumeButton");
        right.secondaryButton = true;
        StandIn.Step(2);
        right.secondaryButton = false;
        Assert.True(GlobalVariables.gamePaused && Find("PauseMenu").activeSelf && laser.laserActive);

        hand.LookAt(resume.position);
        StandIn.Step(3);
        // The laser line ends 0.15 short of the button in local z; the check is to two decimals.
        float distance = Vector3.Distance(hand.position, resume.position) - 0.15f;
        Assert.Equal(distance, laser.line.GetPosition(1).z, 2);
        Assert.True(laser.line.enabled && GlobalVariables.laserOverButton);
        Assert.Equal(1.1f, resume.localScale.x);
        // This press acts on the resume button only: the game resumes, and no projectile is fired
        // or counted.
        Press(right);
        Assert.False(GlobalVariables.gamePaused || GlobalVariables.laserOverButton || laser.laserActive);
        Assert.Null(Find("PauseMenu"));
        Assert.Equal(0, gm.projectilesFired);
        Assert.Equal(0, Count("Projectile(Clone)"));

        // The next press fires normally, giving a fired count of 1; after the pause that follows,
        // 0.5 s later the game runs again at time scale 1.
        Press(right);
        right.secondaryButton = true;
        StandIn.Step(2);
        right.secondaryButton = false;
        Assert.True(GlobalVariables.gamePaused);
        StandIn.Run(0.5f);
        Assert.False(GlobalVariables.gamePaused);
        Assert.Equal(1, gm.projectilesFired);
        Assert.Equal(1f, Time.timeScale);
    }
}
