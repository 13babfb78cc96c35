/*
 * Spawns enemy waves along child paths during a timed shooter stage. Each enemy takes a random
 * path out of AvailablePaths into PathsInUse, and MakePathAvailable moves it back. Update advances
 * three timers: the spawn timer triggers a batch, the difficulty timer steps through
 * DifficultySetting rows (x spawn interval, y batch size, z enemy shot interval), and the wave
 * timer ends the stage and reports to GameManager. Start has to run before spawning because it
 * reads row 0 and collects the paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

public class PathSelector : MonoBehaviour
{
    public int numberOfEnemiesToSpawn =3;

    public float spawnInterval = 4f, increaseDifficultyInterval = 10f;

    public float WaveTime = 60f;

    public int maximumNumberOfEnemies = 10;

    public List<PathCreator> AvailablePaths,PathsInUse;

    public GameObject enemyPrefab;

    public bool debugSpawn;

    private float spawnTimer;
    private float waveTimer,difficultyTimer;

    [Header("Difficulties: SpawnInterval/SpawnCount/FireFrequency")]
    public Vector3[] DifficultySetting;
    public int numberOfDifficultySettings,currentDifficulty;
    private float difficultyInterval;

    public bool shooterstageEnded;

    public int numberOfEnemies;

    private GameManager gameManager;

    void Start(){
        gameManager = FindObjectOfType<GameManager>();
        numberOfDifficultySettings = DifficultySetting.Length;
        // Difficulty steps are spread evenly over the wave: 60 seconds with four rows gives a step
        // every 15 seconds.
        difficultyInterval = WaveTime/numberOfDifficultySettings;
         spawnInterval = DifficultySetting[0].x;
        numberOfEnemiesToSpawn = (int)DifficultySetting[0].y;
        foreach (PathCreator path in GetComponentsInChildren<PathCreator>())
        {
            AvailablePaths.Add(path);
        }
    }

    public PathCreator SelectPath(){
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be
        // picked; SpawnEnemy only calls this when the list is not empty.
        int selection = Random.Range(0,AvailablePaths.Count);
        PathCreator chosenPath = AvailablePaths[selection];
        PathsInUse.Add(chosenPath);
        AvailablePaths.Remove(chosenPath);
        return chosenPath;
    }

    public void MakePathAvailable(PathCreator path){
        if(PathsInUse.Contains(path)){
            PathsInUse.Remove(path);
            AvailablePaths.Add(path);
        }
    }

    public void SpawnEnemy(){
        if(AvailablePaths.Count>0){
            numberOfEnemies ++;
            GameObject virusInstance = Instantiate(enemyPrefab, transform.position,Quaternion.identity);
            virusInstance.GetComponent<SetupVirusPathShooterStage>().SetActive(SelectPath(),this);
            virusInstance.GetComponent<SetupVirusPathShooterStage>().shotInterval = DifficultySetting[currentDifficulty].z;
        }
    }

    /// <summary>
    /// Each pass spawns one enemy now and schedules another after up to 0.8 seconds, so a count of
    /// 3 asks for up to 6 enemies, each needing a free path at that moment.
    /// </summary>
    public void SpawnEnemies(int numberOfEnemies){
        for(int i = 0;i<numberOfEnemies;i++){
            SpawnEnemy();
            StartCoroutine(SpawnEnemyWithDelay());
        }
    }

   IEnumerator SpawnEnemyWithDelay()
    {
        float delay = Random.Range(0f,0.8f);
        yield return new WaitForSeconds(delay);
        SpawnEnemy();

    }
    // Update is called once per frame
    void Update()
    {
        if(shooterstageEnded){
            StopAllCoroutines();
        } else {
            spawnTimer += Time.deltaTime;
            waveTimer += Time.deltaTime;
            difficultyTimer += Time.deltaTime;

            // The maximum is checked once per batch, so a batch that starts at 9 of 10 can push
            // numberOfEnemies well past it.
            if(debugSpawn || (spawnTimer >=spawnInterval && numberOfEnemies<maximumNumberOfEnemies)){
                spawnTimer= 0;
                debugSpawn = false;
                // With no free paths, the first two in-use paths are released for reuse, which
                // requires at least two paths in use.
                if(AvailablePaths.Count == 0){
                    PathCreator path1 = PathsInUse[0];
                    PathCreator path2 = PathsInUse[1];

                    AvailablePaths.Add(path1);
                    AvailablePaths.Add(path2);
                    PathsInUse.Remove(path1);
                    PathsInUse.Remove(path2);
                }
                SpawnEnemies(numberOfEnemiesToSpawn);
            }


            // Stops at the last row, so currentDifficulty never goes beyond Length-1.
            if(difficultyTimer >= difficultyInterval && currentDifficulty<numberOfDifficultySettings-1){
                //Set timer to zero and increase difficulty setting
                difficultyTimer = 0;
                currentDifficulty++;
                spawnInterval = DifficultySetting[currentDifficulty].x;
                numberOfEnemiesToSpawn = (int)DifficultySetting[currentDifficulty].y;

            }

            // After this, the next Update stops pending delayed spawns and no timer advances
            // again.
            if(waveTimer >= WaveTime)
            {
                shooterstageEnded = true;
                gameManager.GameFinished();
            }
        }
    }

    public void DisableShooterstage(){

        shooterstageEnded = true;
    }
}
