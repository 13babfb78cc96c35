/*
 * Drives the loaded scene through the host's time controls and checks the crowd from end to end:
 * how people are spawned, coloured and set walking, and how one behaves near the player, after a
 * hit and at an exit. xUnit builds a new instance for each test, so the constructor loads the
 * scene anew each time and finds the spawner and manager the tests read. StandIn.Step advances the
 * scene in steps and StandIn.Run by a span of scene time. Block and Archetype read back the
 * colours a spawned person was given and sort them into the spawner's three archetypes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CrowdTests : TestBase
{
    readonly EnemyVirusSpawner spawner;
    readonly EnemyManager manager;

    public CrowdTests()
    {
        StandIn.Load("kungFU");
        spawner = Any<EnemyVirusSpawner>();
        manager = Any<EnemyManager>();
    }

    static Color Block(GameObject person, string property)
    {
        var block = new MaterialPropertyBlock();
        person.transform.Find("Character_Mesh").GetComponent<SkinnedMeshRenderer>().GetPropertyBlock(block);
        return block.GetColor(property);
    }

    /// <summary>
    /// Buckets a skin tint by its red channel: above 0.8 is archetype 0, above 0.4 is 1, anything
    /// else 2; a red of 0.5 gives 1.
    /// </summary>
    static int Archetype(Color skin) => skin.r > 0.8f ? 0 : skin.r > 0.4f ? 1 : 2;

    // A coloured person spawns at a spawn point every spawnInterval up to maxEnemyCount, and walks.
    [Fact]
    public void CrowdSpawnsColouredPeople()
    {
        StandIn.Step(2);
        GameObject first = Assert.Single(manager.Enemies);
        Vector3[] points = GameObject.FindGameObjectsWithTag("SpawnPoints").Select(p => p.transform.position).ToArray();
        Assert.Contains(points, p => Vector3.Distance(p, first.transform.position) < 0.1f);
        Color skin = Block(first, "_SkinTint");
        EnemyType type = spawner.EnemyArchetypes[Archetype(skin)];
        // Only green is compared with the archetype's skinTint.y, allowing its variation plus a
        // small float tolerance.
        Assert.InRange(skin.g - type.skinTint.y, -type.skinTintVariation - 1e-4f, type.skinTintVariation + 1e-4f);
        Color hair = Block(first, "_HairColor");
        // An archetype with no hair colours is expected to give red hair.
        Assert.Contains(hair, type.hairColors.Length > 0 ? type.hairColors : new[] { Color.red });

        var agent = first.GetComponent<NavMeshAgent>();
        Animator anim = first.GetComponent<Animator>();
        // Expected speed from the two blend parameters: the second at 1 gives 1.5, otherwise the
        // first at 1 gives 1.2, otherwise 1.3.
        float gait = anim.GetFloat("WalkingBlend_1") == 1 ? (anim.GetFloat("WalkingBlend_2") == 1 ? 1.5f : 1.2f) : (anim.GetFloat("WalkingBlend_2") == 1 ? 1.5f : 1.3f);
        Assert.Equal(gait, agent.speed);
        Assert.InRange(anim.GetInteger("FallingInt"), 0, 4);
        Assert.True(first.GetComponent<SetupEnemy>().audioSource.isPlaying);
        Vector3 start = first.transform.position;
        StandIn.Run(1f);
        // After one second, the person's distance from the origin has shrunk by its speed, to one
        // decimal place.
        Assert.Equal(agent.speed, start.magnitude - first.transform.position.magnitude, 1);

        StandIn.Run(1f);
        // Two seconds in, a second person has come, and 8 seconds more fill the crowd to
        // maxEnemyCount.
        Assert.Equal(2, manager.Enemies.Count);
        StandIn.Run(8f);
        Assert.Equal(spawner.maxEnemyCount, manager.Enemies.Count);
        Assert.All(manager.Enemies, p => Assert.NotEqual(default, Block(p, "_SkinTint")));

        // Drains the picks left in availableValues, so the twelve that follow are expected to give
        // each archetype exactly four times.
        for (int left = spawner.availableValues.Count; left > 0; left--) spawner.PickRandomEnemyArchetype();
        var picks = Enumerable.Range(0, 12).Select(_ => spawner.PickRandomEnemyArchetype()).ToList();
        Assert.All(new[] { 0, 1, 2 }, a => Assert.Equal(4, picks.Count(p => Archetype(p.skinTint) == a)));
        Assert.All(picks.Where(p => Archetype(p.skinTint) == 2), p => Assert.Equal(Color.red, p.hairColor));

        // With no object tagged as a spawn point, the freed place stays empty, so the count stays
        // one below the maximum.
        foreach (GameObject point in GameObject.FindGameObjectsWithTag("SpawnPoints")) point.tag = "Untagged";
        Object.Destroy(manager.Enemies[0]);
        manager.Enemies.RemoveAt(0);
        StandIn.Run(4f);
        Assert.Equal(spawner.maxEnemyCount - 1, manager.Enemies.Count);
    }

    // A person walks up and stops in the personal space, is shot, runs to the nearest exit, shrinks there and goes.
    [Fact]
    public void PersonIsHitAndLeaves()
    {
        StandIn.Step(2);
        GameObject person = manager.Enemies[0];
        var enemy = person.GetComponent<SetupEnemy>();
        var agent = person.GetComponent<NavMeshAgent>();
        Transform head = Find("CenterEyeAnchor").transform;
        // Facing the head, on the floor plane, turns the look-at weight fully on; turned away by
        // 180 degrees, it drops to zero.
        person.transform.LookAt(new Vector3(head.position.x, 0, head.position.z));
        StandIn.Run(1.5f);
        Assert.Equal(1f, enemy.anim.lookAtWeight);
        person.transform.rotation = Quaternion.Euler(0, 180f, 0) * person.transform.rotation;
        StandIn.Run(1.5f);
        Assert.Equal(0f, enemy.anim.lookAtWeight);

        while (!enemy.inProximity && Time.time < 30f) StandIn.Step();
        // Stopping swaps the agent for an obstacle 0.6 to 0.75 from the head on the floor plane,
        // and the person then stays put.
        Assert.True(!agent.enabled && person.GetComponent<NavMeshObstacle>().enabled);
        Vector3 stopped = person.transform.position;
        Assert.InRange(Vector3.Distance(stopped, new Vector3(head.position.x, 0, head.position.z)), 0.6f, 0.75f);
        StandIn.Run(0.5f);
        Assert.Equal(stopped, person.transform.position);
        enemy.SendMessage("selectProximityAnimation");
        Assert.InRange(enemy.anim.GetInteger("proximityAnimation"), 0, 8);
        // One bubble is emitted with the Cursing material, and the bubble system is gone 2.1
        // seconds later.
        enemy.SendMessage("EmitSpeechBubble", 1);
        var bubbles = enemy.particlePosition.GetChild(0).GetComponent<ParticleSystem>();
        Assert.Equal((1, "Cursing"), (bubbles.emitted, bubbles.GetComponent<ParticleSystemRenderer>().material.name));
        StandIn.Run(2.1f);
        Assert.True(bubbles == null);

        // The hit ends the person's life, stops its voice and sets dead; a smack sound is spawned,
        // plays from the next step and is destroyed once its clip has run.
        Shoot(stopped, 0.2f);
        Assert.False(enemy.isAlive || enemy.audioSource.isPlaying);
        Assert.True(enemy.anim.GetBool("dead"));
        var smack = Find("SmackSound(Clone)").GetComponent<AudioSource>();
        StandIn.Step();
        Assert.True(smack.isPlaying);
        StandIn.Run(smack.clip.length + 0.05f);
        Assert.True(smack == null);

        // Running off turns the agent back on at speed 6; the expected exit is whichever of x = 12
        // or x = -12 is nearer, so a person at x = 3 heads for 12.
        enemy.SendMessage("runToNearestExit");
        StandIn.Run(0.1f);
        Assert.True(agent.enabled && !person.GetComponent<NavMeshObstacle>().enabled);
        Assert.Equal(6f, agent.speed);
        float exitX = Mathf.Abs(12f - person.transform.position.x) < Mathf.Abs(-12f - person.transform.position.x) ? 12f : -12f;
        while (agent.remainingDistance >= 3f && Time.time < 30f) StandIn.Step();
        StandIn.Run(0.5f);
        Assert.InRange(person.transform.Find("Root").localScale.x, 0.2f, 0.8f);
        Assert.Equal(exitX, person.transform.position.x, 0);
        StandIn.Run(0.6f);
        Assert.True(person == null);
        Assert.DoesNotContain(person, manager.Enemies);
    }
}
