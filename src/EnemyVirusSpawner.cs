/*
 * Spawns an enemy every spawnInterval seconds at a random object tagged SpawnPoints, as long as
 * the EnemyManager list holds fewer than maxEnemyCount. Each enemy is tinted with a skin and hair
 * colour drawn from EnemyArchetypes. Archetypes come from a shuffled bag: GenerateNewRandomList
 * puts each archetype index into availableValues several times in random order.
 * PickRandomEnemyArchetype draws and removes one entry per spawn and refills the bag when it is
 * empty, so the archetype mix stays even over each full bag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyVirusSpawner : MonoBehaviour
{

    public GameObject[] enemies;
    public float spawnInterval = 4f;

    public EnemyManager manager;

    private GameObject[] spawnLocations;

    public int maxEnemyCount = 20;

    [Header("Enemy Archetypes")]

    public Material BaseMaterial;                   // Material of Enemy Variant
    /// <summary>
    /// Copies of each archetype index per bag; e.g. with 3 archetypes a bag holds 12 entries and
    /// each archetype comes up exactly 4 times in those 12 spawns.
    /// </summary>
    private int occuranceOfValuesInSeedList = 4;    // Thickness of Bell curve
    public List<Material> MaterialArchetypes;       // Materials, used during builder view
    
    public EnemyType[] EnemyArchetypes;             // define varient stats for skinColor

    public List<int> seedList;                      // create new list of seeds

    public List<int> availableValues;               // create new list of not-used (yet?) seeds


    void Start()
    {
        GenerateNewRandomList();
        StartCoroutine(Spawn());
        spawnLocations = GameObject.FindGameObjectsWithTag("SpawnPoints");
    }

    public System.Collections.IEnumerator Spawn()
    {
        while (true)
        {
           if (manager.Enemies.Count < maxEnemyCount){
                // Tags are looked up again on each cycle, so spawn points added or removed at
                // runtime take effect; with none found the cycle spawns nothing.
                spawnLocations = GameObject.FindGameObjectsWithTag("SpawnPoints");

                if (spawnLocations.Length >= 1){
                    Vector3 spawnPos;

                    if (spawnLocations.Length == 1){
                        spawnPos = spawnLocations[0].transform.position;
                    } else{
                        spawnPos = spawnLocations[UnityEngine.Random.Range(0, spawnLocations.Length)].transform.position;
                    }

                    SkinAndHair archetype = PickRandomEnemyArchetype();
                    // The chosen prefab must carry SetupEnemy, because setupCharacter is called on
                    // it straight after Instantiate, before its Start registers it with the
                    // manager.
                    Instantiate(enemies[UnityEngine.Random.Range(0, enemies.Length)], spawnPos, Quaternion.identity).GetComponent<SetupEnemy>().setupCharacter(archetype.skinTint, archetype.hairColor);
                    Debug.Log("enemy spawned");

                }
            }
            else {
                Debug.Log("max number of enemies spawned");
            }

            // The wait runs whether or not an enemy was spawned, so a full or blocked cycle
            // retries after the same interval.
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    public void GenerateNewRandomList()
    {
        seedList = new List<int>();
        availableValues = new List<int>();

        int seedCount;
        for (int j = 0; j < EnemyArchetypes.Length; j++)
        {
            for (int i = 0; i < occuranceOfValuesInSeedList; i++)
            {
                seedList.Add(j);
            }
        }

        seedCount = seedList.Count;
        // Moves one random entry at a time from seedList into availableValues, so seedList ends
        // empty and availableValues holds the shuffled bag.
        for (int i = 0; i < seedCount; i++)
        {
            int index = UnityEngine.Random.Range(0, seedList.Count);
            availableValues.Add(seedList[index]);
            seedList.RemoveAt(index);
        }
    }


    public SkinAndHair PickRandomEnemyArchetype()
    {
        int index = UnityEngine.Random.Range(0, availableValues.Count);
        Vector3 randomSkinColorVector = EnemyArchetypes[availableValues[index]].skinTint;

        // One offset is added to all three channels, which shifts brightness but keeps the channel
        // gaps; e.g. tint (0.8, 0.6, 0.5) with variation 0.1 lands between (0.7, 0.5, 0.4) and
        // (0.9, 0.7, 0.6).
        float skinColorVariation = UnityEngine.Random.Range(-1f * EnemyArchetypes[availableValues[index]].skinTintVariation,
                                                            EnemyArchetypes[availableValues[index]].skinTintVariation);

        randomSkinColorVector.x = randomSkinColorVector.x + skinColorVariation;
        randomSkinColorVector.y = randomSkinColorVector.y + skinColorVariation;
        randomSkinColorVector.z = randomSkinColorVector.z + skinColorVariation;

        Color randomSkinColor = new Color(randomSkinColorVector.x, randomSkinColorVector.y, randomSkinColorVector.z, 1);

        SkinAndHair skinAndHair = new SkinAndHair();

        skinAndHair.skinTint = randomSkinColor;
        // Red is the fallback when the archetype lists no hair colours.
        skinAndHair.hairColor = Color.red;

        if (EnemyArchetypes[availableValues[index]].hairColors.Length != 0){
            int maxHairColors = EnemyArchetypes[availableValues[index]].hairColors.Length;
            skinAndHair.hairColor = EnemyArchetypes[availableValues[index]].hairColors[UnityEngine.Random.Range(0, maxHairColors)];
        }

        availableValues.RemoveAt(index);

        // Refills as soon as the bag empties, so the next call never indexes an empty list.
        if (availableValues.Count <= 0)
        {
            GenerateNewRandomList();
        }
        
        return skinAndHair;
    }
}
