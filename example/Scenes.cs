// The host's part: builds the game's three scenes from the real classes, wired as the engine's
// scenes would wire them (fields as the inspector sets them, event listeners as method groups).
// Art is blank: plain objects with sphere colliders, empty materials and silent clips.
using System.Collections.Generic;
using PathCreation;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>
/// Each scene is built by code when SceneManager reports it loaded. Fields and listeners are set
/// the way the scene's components expect them.
/// </summary>
public static class Scenes
{
    // Layers: 2 ignores raycasts (the head), 5 UI, 8 player, 9 shots, 10 enemies, 11 enemy bullets.
    const int IgnoreRaycast = 2, UI = 5, Player = 8, Shot = 9, Enemy = 10, EnemyShot = 11;

    /// <summary>
    /// Scenes are dispatched by name, and a scene with any other name gets no objects. Each call
    /// adds another handler, so calling it twice would build every scene twice.
    /// </summary>
    public static void Register() => SceneManager.sceneLoaded += (scene, mode) =>
    {
        if (scene.name == "Menu") Menu();
        else if (scene.name == "Level") Level();
        else if (scene.name == "kungFU") KungFu();
    };

    /// <summary>
    /// Because worldPositionStays is false, position is local to the parent, and with no parent it
    /// is a world position. Components added after this returns may go onto an object that is
    /// already inactive, as with the pickups, overlays and the stage.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default, int layer = 0, bool active = true)
    {
        var o = new GameObject(name) { layer = layer };
        // A null parent leaves the object at the root of the scene.
        o.transform.SetParent(parent, false);
        o.transform.localPosition = position;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Used both as a solid collider (shots, buttons, heads) and, with trigger set, as an overlap
    /// zone.
    /// </summary>
    static SphereCollider Sphere(GameObject o, float radius, bool trigger = false)
    {
        var c = o.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Mono, 44100 Hz, not streamed. The sample count is seconds × 44100, truncated, so 0.5 s gives
    /// 22050 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// The default clip is half a second long and named after its object.
    /// </summary>
    static AudioSource Audio(GameObject o, float seconds = 0.5f)
    {
        var a = o.AddComponent<AudioSource>();
        a.clip = Clip(o.name, seconds);
        return a;
    }

    /// <summary>
    /// A kinematic body is not moved by physics. The head and hand anchors use one so that their
    /// positions follow only what the code sets.
    /// </summary>
    static Rigidbody Body(GameObject o, bool kinematic)
    {
        var body = o.AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        return body;
    }

    /// <summary>
    /// Each effect is a prefab from StandIn.Prefab carrying a ParticleSystem.
    /// </summary>
    static ParticleSystem Effect(string name) => StandIn.Prefab(name).AddComponent<ParticleSystem>();

    /// <summary>
    /// The prefab carries an AudioSource with a short clip and DestroyAudioOnComplete.
    /// </summary>
    static GameObject AudioPrefab(string name)
    {
        GameObject prefab = StandIn.Prefab(name);
        Audio(prefab);
        prefab.AddComponent<DestroyAudioOnComplete>();
        return prefab;
    }

    /// <summary>
    /// One object per layer pair carries IgnoreCollisionWithLayer. It is used for player and shots,
    /// and for enemies and enemy bullets.
    /// </summary>
    static void Layers(int a, int b)
    {
        var ignore = Obj("IgnoreCollision" + a + "_" + b).AddComponent<IgnoreCollisionWithLayer>();
        ignore.Layer1 = a;
        ignore.Layer2 = b;
    }

    /// <summary>
    /// Creates the GameManager and fills the fields it reads. Level adds the enemy manager and the
    /// per-hand objects later.
    /// </summary>
    static GameManager Manager()
    {
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.ScreenOverlay = Obj("ScreenOverlay").AddComponent<Image>();
        gm.fadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        gm.soundtrack = Audio(Obj("Soundtrack"), 60f);
        gm.gameOverSound = Clip("GameOver", 3f);
        gm.finishedSound = Clip("Finished", 3f);
        gm.hitFeedbackAnimator = Obj("HitFeedback").AddComponent<Animator>();
        gm.OutOfBoundsOverlay = Obj("OutOfBoundsOverlay", active: false);
        return gm;
    }

    /// <summary>
    /// A non-kinematic body with a 5 cm solid sphere on the shot layer. Rig builds one per scene
    /// and both guns share it.
    /// </summary>
    static GameObject Projectile()
    {
        GameObject prefab = StandIn.Prefab("Projectile");
        prefab.layer = Shot;
        Body(prefab, false);
        Sphere(prefab, 0.05f);
        var shot = prefab.AddComponent<ProjectileCollision>();
        shot.ProjectileVisual = Obj("Visual", prefab.transform);
        shot.ImpactEffect = Effect("ImpactEffect");
        return prefab;
    }

    /// <summary>
    /// Sits just above the gun. Each of the three mask images hangs under its own holder with an
    /// Animator, and a local function builds them.
    /// </summary>
    static GunDisplayScript Display(Transform gun)
    {
        GameObject o = Obj("GunDisplay", gun, new Vector3(0, 0.06f, 0));
        var display = o.AddComponent<GunDisplayScript>();
        Image Mask(int i)
        {
            GameObject holder = Obj("Mask" + i, o.transform);
            holder.AddComponent<Animator>();
            return Obj("MNS_" + i, holder.transform).AddComponent<Image>();
        }
        display.MNS_1 = Mask(1);
        display.MNS_2 = Mask(2);
        display.MNS_3 = Mask(3);
        display.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        display.scoreDisplay = Obj("Score", o.transform).AddComponent<TextMeshPro>();
        display.displayAudio = Audio(Obj("DisplayAudio", o.transform));
        return display;
    }

    /// <summary>One hand of the rig: controller anchor, hand model, gun, mask and laser.</summary>
    static (XRInputManager input, MenuHandController hand, GunScript gun, UI_Raycaster laser) Hand(Transform rig, bool right, bool level, GameObject projectile, GameManager gm)
    {
        string side = right ? "Right" : "Left";
        // The anchor carries a kinematic body and a trigger sphere, so it can overlap pickup zones
        // and other triggers.
        GameObject anchor = Obj(side + "HandAnchor", rig, new Vector3(right ? 0.25f : -0.25f, 1.2f, 0.3f), Player);
        var input = anchor.AddComponent<XRInputManager>();
        input.xrNode = right ? XRNode.RightHand : XRNode.LeftHand;
        input.isMenu = !level;
        Body(anchor, true);
        Sphere(anchor, 0.08f, true);
        anchor.AddComponent<pickupCollider_Hand>().inputManager = input;
        var hand = anchor.AddComponent<MenuHandController>();
        GameObject model = Obj(side + "Hand", anchor.transform);
        hand.handAnimator = model.AddComponent<Animator>();
        hand.animCurve_Position = AnimationCurve.EaseInOut(0, 0, 1, 1);
        hand.animCurve_Rotation = AnimationCurve.EaseInOut(0, 0, 1, 1);

        // The gun starts active only in a level. In the menu it is inactive until picked up.
        GameObject gunObject = Obj(side + "Gun", anchor.transform, Vector3.zero, Player, level);
        var gun = gunObject.AddComponent<GunScript>();
        gunObject.AddComponent<Animator>();
        Sphere(gunObject, 0.06f);
        if (level) gunObject.AddComponent<GunCollider>();
        gun.projectileSpeed = 10f;
        gun.secondHandDistance = 0.1f;
        // Both hands' guns point at the same projectile prefab body.
        gun.Projectile = projectile.GetComponent<Rigidbody>();
        gun.MuzzlePosition = Obj("Muzzle", gunObject.transform, new Vector3(0, 0, 0.2f)).transform;
        gun.shotAudio = Clip("Shot", 0.2f);
        Audio(gun.MuzzlePosition.gameObject);
        gun.noAmmoAudioSource = Audio(Obj("NoAmmoAudio", gunObject.transform));
        gun.reloadAudioSource = Audio(Obj("ReloadAudio", gunObject.transform));
        GameObject tank = Obj("Tank", gunObject.transform);
        tank.transform.localRotation = Quaternion.Euler(90, 0, 0);
        gun.fillAdjustment = tank.AddComponent<GunFillAdjustment>();
        // The same new material becomes the tank renderer's shared material and the fill
        // adjustment's material.
        gun.fillAdjustment.FillMaterial = tank.AddComponent<Renderer>().sharedMaterial = new Material { name = "Fill" };
        gun.SecondHandPoint = Obj("SecondHandPoint", gunObject.transform, new Vector3(0, -0.05f, 0.25f)).transform;
        // The gun drives the same Animator as the hand model.
        gun.handAnimator = hand.handAnimator;
        hand.GunObject = gunObject;
        hand.gunActive = level;

        // The mask starts inactive, on the player layer, as a small trigger.
        GameObject mask = Obj(side + "MNS", anchor.transform, new Vector3(0, 0.05f, 0.05f), Player, false);
        mask.AddComponent<PutOnMNS>();
        Sphere(mask, 0.05f, true);
        hand.MNSObject = mask;

        var laser = Obj("Laser", model.transform).AddComponent<UI_Raycaster>();
        laser.gameObject.AddComponent<LineRenderer>();
        // The laser's raycasts hit only layer 5, UI.
        laser.layerMask = 1 << UI;

        // Listeners run in the order added. In the menu, a trigger press reaches the hand
        // controller first and then the GameManager's pickup for that side.
        input.TriggerPressed.AddListener(hand.TriggerPressed);
        input.TriggerChanging.AddListener(hand.TriggerChanged);
        input.TriggerPressed_UI.AddListener(laser.TriggerUIButton);
        if (!level) input.TriggerPressed.AddListener(right ? gm.PickupWithRight : gm.PickupWithLeft);
        if (level)
        {
            // Each side's gun display is created only in a level.
            if (right) { gm.RightGun = gunObject; gm.RightHand = model; gm.GunDisplayRight = Display(gunObject.transform); }
            else { gm.LeftGun = gunObject; gm.LeftHand = model; gm.GunDisplayLeft = Display(gunObject.transform); }
        }
        return (input, hand, gun, laser);
    }

    /// <summary>The player rig: head (camera, head colliders, EnemyTarget) and both hands.</summary>
    static (MenuHandController left, MenuHandController right, XRInputManager leftInput, XRInputManager rightInput, UI_Raycaster leftLaser, UI_Raycaster rightLaser)
        Rig(Transform container, bool level, GameManager gm)
    {
        // The head sits 1.6 m up on layer 2 and is tagged MainCamera. Other code finds it by its
        // name, CenterEyeAnchor.
        GameObject head = Obj("CenterEyeAnchor", container, new Vector3(0, 1.6f, 0), IgnoreRaycast);
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        Body(head, true);
        Sphere(head, 0.15f, true);
        head.AddComponent<PlayerHeadCollider>();
        var putOn = head.AddComponent<PutOnMNS_Head>();
        // A small trigger on the player layer at the head's centre.
        Sphere(Obj("EnemyTarget", head.transform, Vector3.zero, Player), 0.1f, true);

        GameObject projectile = Projectile();
        var left = Hand(container, false, level, projectile, gm);
        var right = Hand(container, true, level, projectile, gm);
        // The two hands are cross-linked. Each hand controller knows the other, and each gun knows
        // the opposite anchor as its second controller.
        left.hand.otherHand = right.hand;
        right.hand.otherHand = left.hand;
        left.gun.secondController = right.input.gameObject;
        right.gun.secondController = left.input.gameObject;
        // One RemoveMNS event from the head notifies both hands.
        putOn.RemoveMNS.AddListener(left.hand.RemoveMNS);
        putOn.RemoveMNS.AddListener(right.hand.RemoveMNS);
        Layers(Player, Shot);
        return (left.hand, right.hand, left.input, right.input, left.laser, right.laser);
    }

    /// <summary>
    /// A 15 cm trigger sphere with the pickup component that raises the zone's events.
    /// </summary>
    static pickupCollider_Object Zone(GameObject o)
    {
        Sphere(o, 0.15f, true);
        return o.AddComponent<pickupCollider_Object>();
    }

    static void Menu()
    {
        GameManager gm = Manager();
        Transform container = Obj("PlayerContainer").transform;
        var rig = Rig(container, false, gm);
        Obj("Background").AddComponent<BackgroundScript>();

        // Both pickups start inactive. The Tutorial's SpawnGun and SpawnMNS events activate them.
        GameObject gunPickup = Obj("GunPickup", null, new Vector3(0.3f, 1f, 0.5f), 0, false);
        var gunZone = Zone(gunPickup);
        var pickupGun = gunPickup.AddComponent<PickupGun>();
        pickupGun.gunMaterials = new[] { new Material { name = "Gun" } };
        pickupGun.gunObject = gunPickup;
        gunZone.EnterEvent.AddListener(() => pickupGun.SetHighlight(true));
        gunZone.DefaultEvent.AddListener(() => pickupGun.SetHighlight(false));
        // Each interaction event gets four listeners, run in order: set the global side, pick up
        // the gun, give it to that hand, close the zone. The foreach variable is fresh on each
        // pass, so each lambda keeps its own side.
        foreach (bool right in new[] { true, false })
        {
            UnityEngine.Events.UnityEvent interaction = right ? gunZone.InteractionEventRight : gunZone.InteractionEventLeft;
            interaction.AddListener(() => pickupGun.SetGlobalGunRight(right));
            interaction.AddListener(pickupGun.Pickup);
            interaction.AddListener((right ? rig.right : rig.left).PickupGun);
            interaction.AddListener(gunZone.PickUp);
        }

        GameObject maskPickup = Obj("MaskPickup", null, new Vector3(-0.3f, 1f, 0.5f), 0, false);
        var maskZone = Zone(maskPickup);
        var pickupMask = maskPickup.AddComponent<PickupMNS>();
        pickupMask.objectMaterials = new[] { new Material { name = "Mask" } };
        pickupMask.pickupObject = maskPickup;
        maskPickup.AddComponent<MNSRotation>();
        maskZone.EnterEvent.AddListener(() => pickupMask.SetHighlight(true));
        maskZone.DefaultEvent.AddListener(() => pickupMask.SetHighlight(false));
        // Each tuple pairs a side's interaction event with that side's hand controller.
        foreach (var (interaction, hand) in new[] { (maskZone.InteractionEventRight, rig.right), (maskZone.InteractionEventLeft, rig.left) })
        {
            interaction.AddListener(pickupMask.Pickup);
            interaction.AddListener(hand.PickupMNS);
            interaction.AddListener(maskZone.PickUp);
        }
        // Both hands reference both pickups.
        foreach (MenuHandController hand in new[] { rig.left, rig.right })
        {
            hand.gunPickup = gunPickup;
            hand.mnsPickup = maskPickup;
        }

        GameObject startButton = Obj("StartButton", null, new Vector3(0, 1.2f, 4f));
        Sphere(startButton, 0.3f);
        // The start button's event loads Level through the GameManager.
        startButton.AddComponent<StartButton>().StartButtonEvent.AddListener(() => gm.LoadLevel("Level"));
        // The lookup succeeds because Rig has already created the head.
        Obj("StartLabel", startButton.transform).AddComponent<lookAtCamera>().mainCamera = GameObject.Find("CenterEyeAnchor").transform;

        GameObject guy = Obj("StartGuy", null, new Vector3(2f, 1f, 4f));
        Sphere(guy, 0.4f);
        var startGuy = guy.AddComponent<StartGuyScript>();
        startGuy.SmackSoundPrefab = SmackSound();
        startGuy.SmackSoundPosition = guy.transform;
        // A hit from a shot calls the guy's Hit, which plays a smack from the two-clip prefab.
        guy.AddComponent<EnemyCollider>().HitEvent.AddListener(startGuy.Hit);

        GameObject tutorial = Obj("Tutorial", null, new Vector3(0, 1.5f, 2f));
        tutorial.AddComponent<Animator>();
        var spawn = tutorial.AddComponent<TriggerAnimation>();
        spawn.SpawnGun.AddListener(() => gunPickup.SetActive(true));
        spawn.SpawnMNS.AddListener(() => maskPickup.SetActive(true));
        var symbols = Obj("TutorialSymbols", tutorial.transform).AddComponent<TutorialSymbolSwitcher>();
        symbols.symbolAnimator = symbols.gameObject.AddComponent<Animator>();
        // Event1 and Event2 on the Tutorial drive the symbol switcher's in and out.
        var relay = tutorial.AddComponent<TriggerAnimationByEvent>();
        relay.Event1ToTrigger.AddListener(symbols.correctIn);
        relay.Event2ToTrigger.AddListener(symbols.symbolOut);
        Obj("TutorialHand", tutorial.transform).AddComponent<HandRotate>().rotationSpeed = 45f;
    }

    static GameObject SmackSound()
    {
        GameObject prefab = StandIn.Prefab("SmackSound");
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<SmackSoundScript>().audioClips = new[] { Clip("Smack1", 0.4f), Clip("Smack2", 0.6f) };
        return prefab;
    }

    /// <summary>A virus: SetupVirusEnemy on the root, the head that shots hit, its touch and its cloud.</summary>
    static (GameObject root, SetupVirusEnemy enemy, GameObject head) Virus(string name, Transform parent, Vector3 position, GameObject explosionAudio, ParticleSystem explosion)
    {
        GameObject root = Obj(name, parent, position, Enemy);
        var enemy = root.AddComponent<SetupVirusEnemy>();
        enemy.anim = root.AddComponent<Animator>();
        Audio(root);
        Audio(root, 5f).loop = true;
        Obj("SearchArea", root.transform).AddComponent<SearchAreaIndicator>();
        // The head is the 0.4 m solid sphere that shots hit. A hit plays audio and then adds to
        // the score.
        GameObject head = Obj("CharacterHead", root.transform, new Vector3(0, 1.5f, 0), Enemy);
        Sphere(head, 0.4f);
        var shootable = head.AddComponent<EnemyCollider>();
        shootable.HitEvent.AddListener(enemy.HitAndPlayAudio);
        shootable.HitEvent.AddListener(enemy.AddToScore);
        // Touch and Cloud are triggers on the enemy layer. Touch reports a player hit, and the 1.5
        // m cloud reports damage over time.
        GameObject touch = Obj("Touch", head.transform, Vector3.zero, Enemy);
        Sphere(touch, 0.4f, true);
        var touchTest = touch.AddComponent<PlayerHitCollisionTest>();
        touchTest.HitEvents.AddListener(enemy.PlayerHit);
        touchTest.HitEvents.AddListener(enemy.HitAndPlayAudio);
        GameObject cloud = Obj("Cloud", head.transform, Vector3.zero, Enemy);
        Sphere(cloud, 1.5f, true);
        cloud.AddComponent<PlayerDOTCollisionTest>().DotEvent.AddListener(enemy.DOT);
        enemy.ExplosionPrefab = explosion.gameObject;
        enemy.ExplosionAudioPrefab = explosionAudio;
        enemy.ExplosionOrigin = head.transform;
        enemy.CharacterHead = head;
        var onDeath = root.AddComponent<VirusExplosionOnDeath>();
        onDeath.Explosion = explosion;
        // Every hit also triggers the death explosion through AdditionalHitFunctions.
        enemy.AdditionalHitFunctions.AddListener(onDeath.CreateExplosion);
        return (root, enemy, head);
    }

    static AudioSource[] Sounds(GameObject root) => root.GetComponentsInChildren<AudioSource>();

    /// <summary>
    /// A kinematic bullet on the enemy-bullet layer. Touching the player calls PlayerHit and then
    /// Explode.
    /// </summary>
    static GameObject Bullet(GameObject explosionAudio, ParticleSystem explosion)
    {
        GameObject prefab = StandIn.Prefab("EnemyBullet");
        prefab.layer = EnemyShot;
        Body(prefab, true);
        Sphere(prefab, 0.1f);
        var bullet = prefab.AddComponent<EnemyBullet>();
        bullet.ExplosionPrefab = explosion.gameObject;
        bullet.ExplosionAudioPrefab = explosionAudio;
        var hit = prefab.AddComponent<PlayerHitCollisionTest>();
        hit.HitEvents.AddListener(bullet.PlayerHit);
        hit.HitEvents.AddListener(bullet.Explode);
        return prefab;
    }

    /// <summary>
    /// A path creator whose VertexPath passes through the given points.
    /// </summary>
    static PathCreator Path(string name, Transform parent, params Vector3[] points)
    {
        var path = Obj(name, parent).AddComponent<PathCreator>();
        path.path = new VertexPath(points);
        return path;
    }

    /// <summary>
    /// The menu starts inactive on the UI layer. Each button is a 15 cm sphere whose MenuButton
    /// event runs the given action.
    /// </summary>
    static GameObject Menus(Transform ui, string name, params (string label, Vector3 position, UnityEngine.Events.UnityAction action)[] buttons)
    {
        GameObject menu = Obj(name, ui, Vector3.zero, UI, false);
        foreach (var (label, position, action) in buttons)
        {
            GameObject button = Obj(label, menu.transform, position, UI);
            Sphere(button, 0.15f);
            button.AddComponent<MenuButton>().InteractionEvent.AddListener(action);
        }
        return menu;
    }

    static void Level()
    {
        GameManager gm = Manager();
        gm.enemyManager = Obj("EnemyManager").AddComponent<EnemyManager>();
        // The soundtrack starts with the GameManager's StartEvent.
        gm.StartEvent.AddListener(gm.soundtrack.Play);
        GameObject container = Obj("PlayerContainer");
        var movement = container.AddComponent<PlayerMovement>();
        var rig = Rig(container.transform, true, gm);
        Layers(Enemy, EnemyShot);

        // The UI is a child of the container, 2 m ahead and 1.5 m up, so it rides along with the
        // player.
        var ui = Obj("UI", container.transform, new Vector3(0, 1.5f, 2f)).AddComponent<UI_Script>();
        ui.gameObject.AddComponent<UiCameraAdjustment>().mainCamera = GameObject.Find("CenterEyeAnchor").transform;
        ui.enemyManager = gm.enemyManager;
        ui.movementScript = movement;
        // Program.Pause finds ResumeButton by this label.
        ui.pauseMenu = Menus(ui.transform, "PauseMenu", ("ResumeButton", Vector3.zero, ui.ToggleMenu), ("MenuButton", new Vector3(0.6f, 0, 0), () => gm.LoadLevel("Menu")));
        ui.gameOverMenu = Menus(ui.transform, "GameOverMenu", ("RetryButton", Vector3.zero, () => gm.LoadLevel("Level")));
        ui.scoreMenu = Menus(ui.transform, "ScoreMenu", ("BackButton", new Vector3(0, -0.5f, 0), () => gm.LoadLevel("Menu")));
        var score = ui.scoreMenu.AddComponent<SetScore>();
        score.mainText = Obj("Title", ui.scoreMenu.transform).AddComponent<TextMeshPro>();
        score.scoreText = Obj("ScoreText", ui.scoreMenu.transform).AddComponent<TextMeshPro>();
        score.HighscoreObj = Obj("NewHighscore", ui.scoreMenu.transform, active: false);
        Obj("Highscore", ui.scoreMenu.transform).AddComponent<TextMeshPro>().gameObject.AddComponent<DisplayHighscore>();
        foreach (UI_Raycaster laser in new[] { rig.leftLaser, rig.rightLaser })
        {
            ui.activatePointer.AddListener(laser.ActivateLaser);
            ui.deactivatePointer.AddListener(laser.DeactivateLaser);
        }
        // Either hand's secondary button toggles the pause menu.
        foreach (XRInputManager input in new[] { rig.leftInput, rig.rightInput }) input.SecondaryButtonPressed.AddListener(ui.ToggleMenu);
        gm.GameOverEvent.AddListener(ui.ToggleGameOver);
        gm.GameFinishedEvent.AddListener(ui.ShowScore);

        var countdown = Obj("Countdown", container.transform, new Vector3(0, 2f, 3f)).AddComponent<CountdownScript>();
        var countdownAnimator = countdown.gameObject.AddComponent<Animator>();
        countdown.StartCountdownEvent.AddListener(() => countdownAnimator.Play("Countdown"));
        // The ride starts only when the countdown finishes.
        countdown.CountdownFinishedEvent.AddListener(movement.StartMovement);

        // The ride goes toward a goal 40 m ahead on z.
        movement.goalPosition = Obj("Goal", null, new Vector3(0, 0, 40f)).transform;
        GameObject explosionAudio = AudioPrefab("ExplosionAudio");
        ParticleSystem explosion = Effect("Explosion");
        GameObject bullet = Bullet(explosionAudio, explosion);

        // Four viruses stand along the ride at z 14, 22, 28 and 33, and each adds its own OnHit
        // after the explosion listener.
        var walker = Virus("VirusAgent", null, new Vector3(1.5f, 0, 14f), explosionAudio, explosion);
        walker.root.AddComponent<NavMeshAgent>();
        var agent = walker.root.AddComponent<SetupVirusAgent>();
        agent.movementSpeed = 1.5f;
        (agent.MainAnimator, agent.CharacterHead, agent.spawnAudio, agent.virusAudio) = (walker.enemy.anim, walker.head, Sounds(walker.root)[0], Sounds(walker.root)[1]);
        walker.enemy.AdditionalHitFunctions.AddListener(agent.OnHit);

        var flying = Virus("VirusFlyer", null, new Vector3(-2f, 1f, 22f), explosionAudio, explosion);
        flying.head.transform.localPosition = Vector3.zero; // the flyer's head is the body that flies out from its root
        var flyer = flying.root.AddComponent<SetupVirusFlyer>();
        flyer.movementSpeed = 0.15f;
        (flyer.MainAnimator, flyer.CharacterHead, flyer.spawnAudio, flyer.virusAudio) = (flying.enemy.anim, flying.head, Sounds(flying.root)[0], Sounds(flying.root)[1]);
        flying.enemy.AdditionalHitFunctions.AddListener(flyer.OnHit);

        var standing = Virus("VirusShooter", null, new Vector3(3f, 0, 28f), explosionAudio, explosion);
        var shooter = standing.root.AddComponent<SetupVirusShooter>();
        shooter.projectileSpeed = 0.2f;
        shooter.ProjectilePrefab = bullet;
        shooter.projectileOrigin = standing.head.transform;
        (shooter.MainAnimator, shooter.CharacterHead, shooter.spawnAudio, shooter.virusAudio) = (standing.enemy.anim, standing.head, Sounds(standing.root)[0], Sounds(standing.root)[1]);
        standing.enemy.AdditionalHitFunctions.AddListener(shooter.OnHit);

        var gliding = Virus("VirusPathShooter", null, new Vector3(-3f, 0, 33f), explosionAudio, explosion);
        var pathShooter = gliding.root.AddComponent<SetupVirusPathShooter>();
        pathShooter.pathCreator = Path("VirusPath", null, new Vector3(-3f, 1.5f, 33f), new Vector3(3f, 1.5f, 36f));
        pathShooter.speed = 1f;
        pathShooter.projectileSpeed = 0.2f;
        pathShooter.ProjectilePrefab = bullet;
        pathShooter.projectileOrigin = gliding.head.transform;
        (pathShooter.MainAnimator, pathShooter.CharacterHead, pathShooter.spawnAudio, pathShooter.virusAudio) = (gliding.enemy.anim, gliding.head, Sounds(gliding.root)[0], Sounds(gliding.root)[1]);
        gliding.enemy.AdditionalHitFunctions.AddListener(pathShooter.OnHit);

        // Two dirt areas are named DirtArea and left untagged. Program finds them by that name.
        foreach (Vector3 position in new[] { new Vector3(0.5f, 1f, 10f), new Vector3(-0.6f, 1.3f, 18f) })
        {
            GameObject dirt = Obj("DirtArea", null, position);
            dirt.AddComponent<Animator>();
            Sphere(dirt, 0.3f);
            dirt.AddComponent<DirtArea>();
        }
        // A 2 m trigger beside the ride at z 7, which a leaning head can enter.
        GameObject outOfBounds = Obj("OutOfBounds", null, new Vector3(2.3f, 1.6f, 7f));
        Sphere(outOfBounds, 2f, true);
        outOfBounds.AddComponent<OutOfBoundsCollider>();

        // The stage starts inactive at z 46, beyond the goal, and PlayerMovement holds a reference
        // to it.
        GameObject stage = Obj("ShooterStage", null, new Vector3(0, 0, 46f), 0, false);
        movement.ShooterStage = stage;
        var selector = stage.AddComponent<PathSelector>();
        selector.DifficultySetting = new[] { new Vector3(3f, 1, 2f), new Vector3(2f, 2, 1.5f) };
        selector.WaveTime = 20f;
        selector.maximumNumberOfEnemies = 6;
        // Three stage paths, stepped by i. Path 0 runs from (-4, 1, 48) to (4, 1.4, 48), and path
        // 2 from (-4, 2.2, 50) to (4, 2.2, 50).
        for (int i = 0; i < 3; i++)
            Path("StagePath" + i, stage.transform, new Vector3(-4f, 1f + i * 0.6f, 48f + i), new Vector3(4f, 1.4f + i * 0.4f, 48f + i));

        var stageVirus = Virus("StageVirus", null, Vector3.zero, explosionAudio, explosion);
        // The virus is built at the origin and parented under a prefab. The selector still gets
        // the virus root itself, not that parent.
        stageVirus.root.transform.SetParent(StandIn.Prefab("StageVirusPrefab").transform, false);
        var staged = stageVirus.root.AddComponent<SetupVirusPathShooterStage>();
        staged.projectileSpeed = 0.2f;
        staged.ProjectilePrefab = bullet;
        staged.projectileOrigin = stageVirus.head.transform;
        staged.endOfPathInstruction = EndOfPathInstruction.Stop;
        (staged.MainAnimator, staged.CharacterHead, staged.spawnAudio, staged.virusAudio) = (stageVirus.enemy.anim, stageVirus.head, Sounds(stageVirus.root)[0], Sounds(stageVirus.root)[1]);
        stageVirus.enemy.AdditionalHitFunctions.AddListener(staged.OnHit);
        selector.enemyPrefab = stageVirus.root;
    }

    /// <summary>
    /// One prefab serves every spawned person. A hit from a shot calls Hit, and the NavMeshObstacle
    /// starts disabled.
    /// </summary>
    static GameObject Person()
    {
        GameObject prefab = StandIn.Prefab("Person");
        var person = prefab.AddComponent<SetupEnemy>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<NavMeshAgent>();
        prefab.AddComponent<NavMeshObstacle>().enabled = false;
        Sphere(prefab, 0.4f);
        prefab.AddComponent<EnemyCollider>().HitEvent.AddListener(person.Hit);
        person.audioSource = prefab.AddComponent<AudioSource>();
        person.talkingSounds = new[] { Clip("Talk1", 2f), Clip("Talk2", 3f) };
        person.impactSounds = new[] { Clip("Impact", 0.5f) };
        person.SmackSoundPrefab = SmackSound();
        person.SmackSoundPosition = prefab.transform;
        Obj("Root", prefab.transform);
        // A 0.55 m trigger at head height calls enteredPersonalSpace when the player touches it.
        GameObject personalSpace = Obj("PersonalSpace", prefab.transform, new Vector3(0, 1.6f, 0));
        Sphere(personalSpace, 0.55f, true);
        personalSpace.AddComponent<PlayerHitCollisionTest>().HitEvents.AddListener(person.enteredPersonalSpace);
        // Program.GetSkin reads the tint from this child by the name Character_Mesh.
        person.characterRenderer = Obj("Character_Mesh", prefab.transform).AddComponent<SkinnedMeshRenderer>();
        person.particlePosition = Obj("BubblePosition", prefab.transform, new Vector3(0, 2f, 0)).transform;
        ParticleSystem bubbles = Effect("SpeechBubbles");
        bubbles.gameObject.AddComponent<ParticleSystemRenderer>();
        person.particleEmitterPrefab = bubbles.gameObject;
        person.bubblesCursing = new List<Material> { new Material { name = "Cursing" } };
        person.bubblesRegular = new List<Material> { new Material { name = "Regular" } };
        person.animCurve = AnimationCurve.Linear(0, 0, 1, 1);
        return prefab;
    }

    static void KungFu()
    {
        var manager = Obj("EnemyManager").AddComponent<EnemyManager>();
        // The GameManager is created but not kept. The rig is built with level true, so both guns
        // start active.
        Rig(Obj("PlayerContainer").transform, true, Manager());
        var spawner = Obj("EnemyVirusSpawner").AddComponent<EnemyVirusSpawner>();
        spawner.manager = manager;
        // The spawner has a single person prefab, at most four people, and a 2 s interval. Each
        // archetype sets a skin tint with a variation and a set of hair colours, which may be
        // empty.
        spawner.enemies = new[] { Person() };
        spawner.spawnInterval = 2f;
        spawner.maxEnemyCount = 4;
        spawner.EnemyArchetypes = new[]
        {
            new EnemyType { skinTint = new Vector3(0.9f, 0.75f, 0.65f), skinTintVariation = 0.05f, hairColors = new[] { Color.black, new Color(0.9f, 0.8f, 0.4f) } },
            new EnemyType { skinTint = new Vector3(0.55f, 0.4f, 0.3f), skinTintVariation = 0.1f, hairColors = new[] { Color.black } },
            new EnemyType { skinTint = new Vector3(0.3f, 0.2f, 0.15f), skinTintVariation = 0.05f, hairColors = new Color[0] },
        };
        // Spawn points and exits are found by their tags, "SpawnPoints" and "Exit".
        foreach (Vector3 p in new[] { new Vector3(-6f, 0, 10f), new Vector3(0, 0, 12f), new Vector3(6f, 0, 10f) })
            Obj("SpawnPoint", null, p).tag = "SpawnPoints";
        foreach (float x in new[] { -12f, 12f })
            Obj("Exit", null, new Vector3(x, 0, 6f)).tag = "Exit";
    }
}
