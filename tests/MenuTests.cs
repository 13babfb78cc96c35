/*
 * Exercises the Menu scene: picking up the gun and the mask with either hand and putting the mask
 * on. It also covers shooting the start button or hitting the start guy to change scene, and the
 * tutorial's relays and the Level countdown. The constructor loads Menu and has the tutorial spawn
 * both pickups, so every test starts with them present. MoveHand places a hand and takes three
 * steps, so trigger entries and exits register before the test checks them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : TestBase
{
    public MenuTests()
    {
        StandIn.Load("Menu");
        StandIn.Step();
        Find("Tutorial").SendMessage("InvokeSpawnGun");
        Find("Tutorial").SendMessage("InvokeSpawnMNS");
        StandIn.Step();
    }

    void MoveHand(string hand, Vector3 position)
    {
        Find(hand).transform.position = position;
        StandIn.Step(3);
    }

    /// <summary>
    /// A hand position away from both pickups.
    /// </summary>
    static readonly Vector3 Rest = new Vector3(0, 1.2f, -1f);

    // A hand entering the gun's zone lights the gun; its trigger picks the gun up into that hand.
    [Fact]
    public void GunPickup()
    {
        var gm = Any<GameManager>();
        var zone = Get<pickupCollider_Object>("GunPickup");
        var pickup = Get<PickupGun>("GunPickup");
        var rightHand = Get<MenuHandController>("RightHandAnchor");
        int exits = 0, defaults = 0;
        zone.ExitEvent.AddListener(() => exits++);
        zone.DefaultEvent.AddListener(() => defaults++);

        // Before any pickup, the trigger activates no gun.
        Press(left);
        Assert.False(Get<MenuHandController>("LeftHandAnchor").gunActive);
        Vector3 gunAt = Find("GunPickup").transform.position;
        MoveHand("RightHandAnchor", gunAt);
        MoveHand("LeftHandAnchor", gunAt);
        // Each hand inside the zone holds it as its single proximity item, and the gun glows.
        Assert.Equal(zone, Assert.Single(gm.proximityItem_Right));
        Assert.Equal(zone, Assert.Single(gm.proximityItem_Left));
        Assert.True(pickup.gunMaterials[0].IsKeywordEnabled("_EMISSION"));
        MoveHand("LeftHandAnchor", Rest);
        // One hand leaving raises ExitEvent but not DefaultEvent, and the highlight stays while
        // the other hand is inside. The last hand leaving raises both and turns the glow off.
        Assert.Equal((1, 0), (exits, defaults));
        Assert.True(pickup.highlight);
        MoveHand("RightHandAnchor", Rest);
        Assert.Equal((2, 1), (exits, defaults));
        Assert.False(pickup.gunMaterials[0].IsKeywordEnabled("_EMISSION"));

        // 0.15 above the gun is still inside the zone, so the trigger picks the gun up into the
        // right hand.
        MoveHand("RightHandAnchor", gunAt + new Vector3(0, 0.15f, 0));
        Press(right);
        Assert.True(gm.gunPickedUp && GlobalVariables.gunRight && rightHand.gunActive);
        Assert.Null(Find("GunPickup"));
        Assert.Empty(gm.proximityItem_Right);
        Assert.False(pickup.gunMaterials[0].IsKeywordEnabled("_EMISSION"));
        Assert.True(rightHand.GunObject.activeSelf);
        Assert.True(rightHand.handAnimator.GetBool("pickUpGun"));
        // The held gun starts offset from the hand and moves into it within 1 s.
        Assert.NotEqual(Vector3.zero, rightHand.GunObject.transform.localPosition);
        StandIn.Run(1f);
        Assert.Equal(0f, rightHand.GunObject.transform.localPosition.magnitude, 3);

        // The hand that holds the gun takes no mask.
        MoveHand("RightHandAnchor", Find("MaskPickup").transform.position);
        Press(right);
        Assert.False(rightHand.mnsActive);
        Assert.False(rightHand.MNSObject.activeSelf);
    }

    // The left hand takes the mask and puts it on at the head.
    [Fact]
    public void MaskPickupAndPutOn()
    {
        var leftHand = Get<MenuHandController>("LeftHandAnchor");
        MoveHand("LeftHandAnchor", Find("MaskPickup").transform.position);
        Press(left);
        Assert.True(Any<GameManager>().mnsPickedUp && leftHand.mnsActive && leftHand.MNSObject.activeSelf);
        Assert.True(leftHand.handAnimator.GetBool("hideHand"));
        Assert.Null(Find("MaskPickup"));

        // A hand holding the mask takes no gun.
        MoveHand("LeftHandAnchor", Find("GunPickup").transform.position);
        Press(left);
        Assert.False(leftHand.gunActive);

        // After 1 s, bringing the mask to the head puts it on: the held mask is removed and the
        // hand is shown again.
        StandIn.Run(1f);
        MoveHand("LeftHandAnchor", Find("CenterEyeAnchor").transform.position);
        Assert.Null(Find("LeftMNS"));
        Assert.False(leftHand.mnsActive);
        Assert.True(leftHand.handAnimator.GetBool("showHand"));
    }

    // A shot at the start button raises StartButtonEvent once and loads Level behind a fade.
    [Fact]
    public void StartButtonLoadsLevel()
    {
        MoveHand("RightHandAnchor", Find("GunPickup").transform.position);
        Press(right);
        MoveHand("RightHandAnchor", new Vector3(0.25f, 1.2f, 0.3f));
        StandIn.Run(1f);
        var button = Get<StartButton>("StartButton");
        var overlay = Any<GameManager>().ScreenOverlay;
        var collider = button.GetComponent<Collider>();
        int starts = 0;
        button.StartButtonEvent.AddListener(() => starts++);
        // Zero flight time; the loop then steps until the scene changes, capped at 10 s of game
        // time.
        Shoot(button.transform.position, 0f);
        while (SceneManager.GetActiveScene().name == "Menu" && Time.time < 10f) StandIn.Step();

        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(1, starts);
        // The button's collider is off after the first hit, so starts stays at 1; the overlay ends
        // fully opaque.
        Assert.False(collider.enabled);
        Assert.Equal(1f, overlay.color.a);
        Assert.NotNull(Any<PlayerMovement>());
    }

    // The start guy, hit, spawns the smack sound and loads kungFU once.
    [Fact]
    public void StartGuyLoadsKungFu()
    {
        var guy = Get<StartGuyScript>("StartGuy");
        guy.GetComponent<EnemyCollider>().Hit();
        // Two hits, one through the collider and one direct, give one smack sound and one scene
        // load.
        guy.Hit();
        Assert.Equal(1, Count("SmackSound(Clone)"));
        StandIn.Step();
        Assert.Equal("kungFU", SceneManager.GetActiveScene().name);
        Assert.NotNull(Any<EnemyVirusSpawner>());
    }

    // The tutorial relays raise their events when a clip calls them.
    [Fact]
    public void TutorialRelays()
    {
        var symbols = Get<TutorialSymbolSwitcher>("TutorialSymbols");
        Find("Tutorial").SendMessage("TriggerEvent1");
        // TriggerEvent1 shows the correct pose; the incorrectIn relay on the switcher swaps it for
        // the incorrect one.
        Assert.Equal("correctPose", symbols.symbolAnimator.state);
        symbols.SendMessage("incorrectIn");
        Assert.Equal("incorrectPose", symbols.symbolAnimator.state);
        Find("Tutorial").SendMessage("TriggerEvent2");
        Assert.True(symbols.symbolAnimator.GetBool("fadeOut"));
        // TriggerEvent2 fades the symbols out while the pickups stay active.
        Assert.True(Find("GunPickup").activeSelf && Find("MaskPickup").activeSelf);

        StandIn.Load("Level");
        var countdown = Get<CountdownScript>("Countdown");
        int started = 0, finished = 0;
        countdown.StartCountdownEvent.AddListener(() => started++);
        countdown.CountdownFinishedEvent.AddListener(() => finished++);
        // The countdown starts between 0.9 and 1.1 s after Level loads.
        StandIn.Run(0.9f);
        Assert.Equal(0, started);
        StandIn.Run(0.2f);
        Assert.Equal(1, started);
        Assert.Equal("Countdown", countdown.GetComponent<Animator>().state);
        // Sending CountdownFinished, as Ride does, raises its event once and allows movement.
        countdown.SendMessage("CountdownFinished");
        Assert.Equal(1, finished);
        Assert.True(Any<PlayerMovement>().movementAllowed);
    }
}
