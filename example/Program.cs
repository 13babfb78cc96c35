// The start: the host's part. Builds the scene named on the command line (default "Menu") from the
// real classes, steps the engine stand-in and plays the stand-in controllers with a short fixed
// script of poses and presses, calling by name only what a clip would call.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

/// <summary>
/// Drives one scripted session against the scene that Scenes builds. Each pose or press is followed
/// by StandIn.Step or StandIn.Run, so components get frames to react before the next action or the
/// next Report reads their state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set in Main before any scene loads. Press and Pause write their button and trigger fields
    /// directly, and Level and KungFu pick one of the two through GlobalVariables.gunRight.
    /// </summary>
    static XRController left, right;

    public static void Main(string[] args)
    {
        // A fixed seed makes every use of UnityEngine.Random produce the same sequence on each
        // run.
        UnityEngine.Random.InitState(7);
        // The sceneLoaded handler has to be subscribed before StandIn.Load, because that handler
        // is what builds a scene's objects.
        Scenes.Register();
        left = InputDevices.Connect(XRNode.LeftHand);
        right = InputDevices.Connect(XRNode.RightHand);
        // With no argument the Menu script runs, and after it the Level script.
        string scene = args.Length > 0 ? args[0] : "Menu";
        StandIn.Load(scene);
        // "kungFU" runs only its own script. "Menu" runs Menu and then continues into Level,
        // because Menu ends by pressing Start, which loads Level. Any other name goes straight to
        // Level.
        if (scene == "kungFU") KungFu();
        else
        {
            if (scene == "Menu") Menu();
            Level();
        }
    }

    /// <summary>
    /// Expects an object with that name to exist in the active scene.
    /// </summary>
    static Transform Find(string name) => GameObject.Find(name).transform;

    /// <summary>
    /// One call is one complete press and release. The button flag and a full trigger value are
    /// held for the given number of frames, then both are cleared and held off for as long. With
    /// the default of 2 this costs four frames.
    /// </summary>
    static void Press(XRController controller, int frames = 2)
    {
        controller.triggerButton = true;
        controller.trigger = 1f;
        StandIn.Step(frames);
        controller.triggerButton = false;
        controller.trigger = 0f;
        StandIn.Step(frames);
    }

    static void Report(string what)
    {
        // Each manager's part of the line is printed only if that manager is found, so the same
        // call works in Menu, Level and kungFU.
        var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        var enemies = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        var gun = UnityEngine.Object.FindObjectOfType<GunScript>();
        // The alignment ,6:F2 right-aligns the time in six characters with two decimals, so 3.5
        // prints as "  3.50".
        Console.WriteLine($"[{Time.time,6:F2}s {SceneManager.GetActiveScene().name}] {what}: score {GlobalVariables.score}"
            + (gm != null ? $", health {gm.health}, shots {gm.projectilesFired}, hits {gm.enemiesDestroyed}" : "")
            + (gun != null ? $", ammo {gun.ammo:F2}" : "")
            + (enemies != null ? $", enemies {enemies.Enemies.Count(e => e != null)}" : "")
            + $", highscore {PlayerPrefs.GetInt("highscore", 0)}");
    }

    /// <summary>
    /// The pickups start inactive and only appear after the spawn messages. Each hand then has to
    /// overlap its pickup for a few frames before its trigger is pressed.
    /// </summary>
    static void Menu()
    {
        StandIn.Step();
        Report("menu");
        GameObject tutorial = GameObject.Find("Tutorial");
        // These three messages reach TriggerAnimation and TriggerAnimationByEvent on Tutorial. As
        // wired in Scenes.Menu, they activate GunPickup and MaskPickup and call symbols.correctIn.
        tutorial.SendMessage("InvokeSpawnGun");
        tutorial.SendMessage("InvokeSpawnMNS");
        tutorial.SendMessage("TriggerEvent1");
        StandIn.Run(1f);

        // Places the right hand's trigger sphere on the gun pickup's zone. The three steps let the
        // overlap register before Press.
        Find("RightHandAnchor").position = Find("GunPickup").position;
        StandIn.Step(3);
        Press(right);
        // Returns the hand to the rest pose that Scenes.Hand gives the right anchor.
        Find("RightHandAnchor").localPosition = new Vector3(0.25f, 1.2f, 0.3f);
        Find("LeftHandAnchor").position = Find("MaskPickup").position;
        StandIn.Step(3);
        Press(left);
        StandIn.Run(1f);
        // Brings the held mask to just below and in front of the head, where the head's trigger
        // is, then moves the hand back to rest.
        Find("LeftHandAnchor").position = Find("CenterEyeAnchor").position + new Vector3(0, -0.05f, 0.05f);
        StandIn.Step(3);
        Find("LeftHandAnchor").localPosition = new Vector3(-0.25f, 1.2f, 0.3f);
        // The mask counts as put on when the left hand's LeftMNS object no longer exists.
        Console.WriteLine($"gun in right hand: {GlobalVariables.gunRight}, mask put on: {GameObject.Find("LeftMNS") == null}");

        // Aims at the start button. The loop that follows waits until the scene changes or 30 s of
        // game time pass.
        Find("RightHandAnchor").LookAt(Find("StartButton").position);
        Press(right);
        while (SceneManager.GetActiveScene().name == "Menu" && Time.time < 30f) StandIn.Step();
    }

    static void Level()
    {
        Report("level loaded");
        // After 4 s the countdown is ended by message. Its CountdownFinishedEvent is wired to
        // PlayerMovement.StartMovement, which starts the ride.
        StandIn.Run(4f);
        GameObject.Find("Countdown").SendMessage("CountdownFinished");
        var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        var enemies = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        // GlobalVariables.gunRight is set by the menu pickup. If the run starts directly in Level,
        // whatever value it holds picks the hand.
        Transform hand = Find(GlobalVariables.gunRight ? "RightHandAnchor" : "LeftHandAnchor");
        XRController gunHand = GlobalVariables.gunRight ? right : left;
        Transform head = Find("CenterEyeAnchor");
        GunScript gun = hand.GetComponentsInChildren<GunScript>()[0];
        // Obj never sets a tag, so every dirt area is "Untagged". They are then told apart by
        // name.
        GameObject[] dirtAreas = GameObject.FindGameObjectsWithTag("Untagged").Where(o => o.name == "DirtArea").ToArray();
        // Each flag makes its scripted event happen only once per ride.
        bool paused = false, leaned = false;
        float nextReport = 0f;
        var ui = UnityEngine.Object.FindObjectOfType<UI_Script>();
        // The ride ends on death, when the score menu shows, or after 90 s of game time.
        while (gm.health > 0 && !ui.scoreMenu.activeSelf && Time.time < 90f)
        {
            // The head's z grows as PlayerMovement carries the container toward the goal.
            float ride = head.position.z;
            // With the rig near x 0, leaning one metre puts the head about 1.3 m from the
            // OutOfBounds sphere's centre line. That is inside its 2 m radius while z is within
            // about 1.5 of 7.
            if (!leaned && ride > 4f) { head.localPosition += new Vector3(1f, 0, 0); leaned = true; Report("leaning out"); }
            // The x check keeps this from subtracting twice once the head is back at 0.
            if (leaned && ride > 8f && head.localPosition.x > 0.5f) { head.localPosition -= new Vector3(1f, 0, 0); Report("back in"); }
            if (!paused && ride > 12f) { paused = true; Pause(gunHand, hand); }

            // Candidates are live enemy heads and dirt areas whose collider is still enabled, at
            // least 1 m ahead of the hand and within 13 m. The nearest one is chosen.
            Transform target = enemies.Enemies.Where(e => e != null).Select(e => e.transform.Find("CharacterHead"))
                .Concat(dirtAreas.Where(d => d != null && d.GetComponent<Collider>().enabled).Select(d => d.transform))
                .Where(t => t != null && t.position.z > hand.position.z + 1f && Vector3.Distance(t.position, hand.position) < 13f)
                .OrderBy(t => Vector3.Distance(t.position, hand.position)).FirstOrDefault();
            // When ammo is low, the hand is tilted to -90 degrees about x and held there 1.5 s
            // instead of shooting.
            if (gun.ammo < 0.2f)
            {
                hand.localRotation = Quaternion.Euler(-90f, 0, 0);
                StandIn.Run(1.5f);
            }
            else if (target != null)
            {
                // Leads a moving target by where it goes while the shot flies.
                Vector3 before = target.position;
                StandIn.Step(3);
                // A target destroyed during those steps compares equal to null. The pass is then
                // skipped without aiming.
                if (target == null) continue;
                Vector3 velocity = (target.position - before) * 24f;
                // The aim is ahead by velocity times flight time. At 5 m with projectileSpeed 10,
                // that is velocity × 0.5.
                hand.LookAt(target.position + velocity * (Vector3.Distance(target.position, hand.position) / gun.projectileSpeed));
                Press(gunHand);
                StandIn.Run(0.1f);
            }
            else StandIn.Step(4);
            // Dirt areas whose collider has been disabled are removed by message.
            foreach (GameObject dirt in dirtAreas.Where(d => d != null && !d.GetComponent<Collider>().enabled))
                dirt.SendMessage("RemoveObject");
            if (Time.time >= nextReport) { Report("riding"); nextReport = Time.time + 3f; }
        }
        // One more frame after the score menu appears, before the final report.
        if (ui.scoreMenu.activeSelf) StandIn.Step();
        Report(gm.health <= 0 ? "game over" : "stage finished");
        Console.WriteLine($"Summary: scene {SceneManager.GetActiveScene().name}, score {GlobalVariables.score}, health {gm.health}, "
            + $"shots {gm.projectilesFired}, hits {gm.enemiesDestroyed}, highscore {PlayerPrefs.GetInt("highscore", 0)}");
    }

    /// <summary>
    /// A two-frame press of the secondary button reaches ui.ToggleMenu through
    /// SecondaryButtonPressed. Pressing ResumeButton, whose MenuButton calls ToggleMenu, toggles
    /// the menu again.
    /// </summary>
    static void Pause(XRController controller, Transform hand)
    {
        controller.secondaryButton = true;
        StandIn.Step(2);
        controller.secondaryButton = false;
        Report("paused: " + GlobalVariables.gamePaused);
        hand.LookAt(Find("ResumeButton").position);
        StandIn.Step(3);
        Press(controller);
        Report("resumed: " + !GlobalVariables.gamePaused);
    }

    static void KungFu()
    {
        // Three seconds cover more than one of the spawner's 2 s intervals before the first person
        // is picked.
        StandIn.Run(3f);
        Report("crowd");
        var enemies = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        GameObject person = enemies.Enemies.First(e => e != null);
        var target = person.GetComponent<SetupEnemy>();
        Console.WriteLine($"{person.name}: skin {GetSkin(person)}");
        Transform hand = Find(GlobalVariables.gunRight ? "RightHandAnchor" : "LeftHandAnchor");
        GunScript gun = hand.GetComponentsInChildren<GunScript>()[0];
        // Shoots once per second until the person is no longer alive or 10 s have passed.
        while (target.isAlive && Time.time < 10f)
        {
            // Leads the walking person by where it goes while the shot flies.
            Vector3 at = person.transform.position;
            // Leads the person by the NavMeshAgent's velocity times the shot's flight time.
            hand.LookAt(at + person.GetComponent<UnityEngine.AI.NavMeshAgent>().velocity * (Vector3.Distance(at, hand.position) / gun.projectileSpeed));
            Press(GlobalVariables.gunRight ? right : left);
            StandIn.Run(1f);
        }
        Report("person hit by a shot: " + !target.isAlive);
        // The person heads for the nearest object tagged Exit that Scenes.KungFu placed.
        person.SendMessage("runToNearestExit");

        // Any other person is taken, and the script waits until it reports being in the player's
        // personal space.
        var near = enemies.Enemies.First(e => e != null && e != person).GetComponent<SetupEnemy>();
        while (!near.inProximity && Time.time < 30f) StandIn.Step();
        // The vertical part is dropped, so only the floor distance to the head is reported.
        Vector3 gap = near.transform.position - Find("CenterEyeAnchor").position;
        Report($"{near.name} stopped in the personal space {new Vector3(gap.x, 0, gap.z).magnitude:F2} from the player");
        near.SendMessage("selectProximityAnimation");
        near.SendMessage("EmitSpeechBubble", 1);
        while (person != null && Time.time < 30f) StandIn.Step();
        Report("the person hit has left");
        Console.WriteLine($"Summary: scene {SceneManager.GetActiveScene().name}, person hit: {!target.isAlive}, person left: {person == null}, "
            + $"stopped in the personal space: {near.inProximity}, enemies {enemies.Enemies.Count}");
    }

    /// <summary>
    /// Reads _SkinTint from the property block of the Character_Mesh child's SkinnedMeshRenderer.
    /// </summary>
    static Color GetSkin(GameObject person)
    {
        var block = new MaterialPropertyBlock();
        person.transform.Find("Character_Mesh").GetComponent<SkinnedMeshRenderer>().GetPropertyBlock(block);
        return block.GetColor("_SkinTint");
    }
}
