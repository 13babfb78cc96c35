/*
 * Covers small helper components: the shuffle-bag generator on a new GameObject, and in the Menu
 * and Level scenes the objects that face or follow the camera. It also covers menu-button hover
 * scaling, the display sound, the virus explosion with its timed audio, and where a projectile is
 * removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : TestBase
{
    // A batch of picks from the shuffle bag gives each value equally often in each full bag.
    [Fact]
    public void PseudoRandomGeneratorPicksEachValueEquallyOftenPerBag()
    {
        StandIn.Load("Menu");
        var generator = new GameObject("Generator").AddComponent<PseudoRandomGenerator>();
        // Four values, each twice per bag, make bags of 8; 20 calls therefore use two full bags
        // (16 picks) and 4 picks from a third.
        generator.values = new[] { 1, 2, 3, 4 };
        generator.occuranceOfValuesInSeedList = 2;
        generator.numberOfCalls = 20;
        generator.pickRandom = true;
        // One step serves the request and clears pickRandom.
        StandIn.Step();

        Assert.False(generator.pickRandom);
        Assert.Equal(20, generator.pickedValues.Count);
        // Groups the first 16 picks into the two full bags by index / 8; each bag must hold every
        // value exactly twice.
        foreach (var bag in generator.pickedValues.Take(16).Select((v, i) => (v, i)).GroupBy(x => x.i / 8))
            Assert.All(generator.values, v => Assert.Equal(2, bag.Count(x => x.v == v)));
        // The third bag has 8 entries with 4 taken, so 4 are left.
        Assert.Equal(4, generator.availableValues.Count);
    }
}

public class SceneHelperTests : TestBase
{
    // The scene helpers' effects.
    [Fact]
    public void SceneHelpers()
    {
        StandIn.Load("Menu");
        StandIn.Step();
        // Spawns the mask pickup that the facing check below reads.
        Find("Tutorial").SendMessage("InvokeSpawnMNS");
        Transform cam = Find("CenterEyeAnchor").transform;
        cam.position = new Vector3(1f, 1.7f, -0.5f);
        StandIn.Run(1f);
        Transform label = Find("StartLabel").transform, mask = Find("MaskPickup").transform;
        Assert.Equal(0f, Vector3.Angle(label.forward, cam.position - label.position), 1);
        // The mask faces a point 0.08 below the camera rather than the camera itself.
        Assert.Equal(0f, Vector3.Angle(mask.forward, cam.position - new Vector3(0, 0.08f, 0) - mask.position), 1);
        // The background copies the camera's x and z at height 0.
        Assert.Equal(new Vector3(1f, 0, -0.5f), Find("Background").transform.position);
        // The tutorial hand turns 45 degrees per second of game time; the check is to one decimal.
        Assert.Equal(45f * Time.time, Find("TutorialHand").transform.eulerAngles.y, 1);

        StandIn.Load("Level");
        StandIn.Step();
        cam = Find("CenterEyeAnchor").transform;
        cam.localRotation = Quaternion.Euler(10f, 30f, 5f);
        StandIn.Step();
        Vector3 ui = Find("UI").transform.eulerAngles;
        // The UI takes the camera's pitch and roll but keeps its yaw at 0.
        Assert.Equal((10f, 0f, 5f), ((float)System.Math.Round(ui.x), (float)System.Math.Round(ui.y), (float)System.Math.Round(ui.z)));

        var button = Any<UI_Script>().pauseMenu.transform.Find("ResumeButton").GetComponent<MenuButton>();
        button.transform.parent.gameObject.SetActive(true);
        button.hovering = true;
        // Hovering scales the button to 1.1 for one update; the next update, without a new hover,
        // brings it back to 1.
        StandIn.Step();
        Assert.Equal(1.1f, button.transform.localScale.x);
        StandIn.Step();
        Assert.Equal(1f, button.transform.localScale.x);

        var display = Any<GameManager>().GunDisplayRight;
        display.SendMessage("PlaySound");
        Assert.True(display.displayAudio.isPlaying);

        Find("VirusAgent").GetComponent<VirusExplosionOnDeath>().CreateExplosion();
        GameObject explosion = Find("Explosion(Clone)");
        Assert.Equal(Find("VirusAgent").transform.position, explosion.transform.position);
        Get<SetupVirusEnemy>("VirusAgent").Hit(true);
        // The explosion audio exists 0.45 s after the hit and is gone by 0.55 s; the explosion
        // itself is gone within a further 1.5 s.
        StandIn.Run(0.45f);
        Assert.Equal(1, Count("ExplosionAudio(Clone)"));
        StandIn.Run(0.1f);
        Assert.Equal(0, Count("ExplosionAudio(Clone)"));
        StandIn.Run(1.5f);
        Assert.True(explosion == null);

        Press(right);
        Transform shot = Find("Projectile(Clone)").transform;
        // Zeroing velocity keeps the shot where it is placed: touching the gun leaves it in place,
        // touching dirt removes it.
        shot.GetComponent<Rigidbody>().velocity = Vector3.zero;
        shot.position = Find("RightGun").transform.position;
        StandIn.Step(3);
        Assert.NotNull(Find("Projectile(Clone)"));
        shot.position = Find("DirtArea").transform.position;
        StandIn.Step(3);
        Assert.Null(Find("Projectile(Clone)"));
    }
}
