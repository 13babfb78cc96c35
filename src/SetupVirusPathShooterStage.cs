/*
 * Path enemy started by SetActive, which hands it a path and a PathSelector, rather than by
 * detecting the target. After a random delay of up to 1 s it spawns, moves its head along the
 * path, and fires straight at the target whenever a ray from the head reaches it and the shot
 * timer allows. Being hit or reaching the path end calls DestroyEnemy, which gives the path back
 * to the selector and lowers its enemy count.
 */
using UnityEngine;

public class SetupVirusPathShooterStage : MonoBehaviour
{
    public PathCreation.PathCreator pathCreator;
    public PathCreation.EndOfPathInstruction endOfPathInstruction;
    public float distanceTravelled;
    private float distanceTotal;

    public float speed = 2f;
    public Animator MainAnimator;
    public bool inProximity;
    public bool moveOnPath;
    Transform SearchArea;
    public GameObject enemyTarget;
    public GameObject CharacterHead;
    public bool targetAquired;
    PlayerMovement PlayerMovementScript;

    [Header("Enemy Settings")]
    public float projectileSpeed = 0.05f;
    public float shotInterval = 1f;
    public float detectionRange = 8f;
    public float firstShotDelay = 1f;
    private float currentTimer;
    public Transform projectileOrigin;
    public GameObject ProjectilePrefab;

    PathSelector pathSelector;
    float randomDelay;
    bool waitingForSpawn;
    float spawnTimer;

    public bool paused;

    public AudioSource spawnAudio;
    public AudioSource virusAudio;

    // Start is called before the first frame update
    void Start()
    {
        // One random value staggers both spawn and first shot: with 0.4 and firstShotDelay 1,
        // spawn comes at 0.4 s and the timer starts at -1.4, so with shotInterval 1 the earliest
        // shot is 2.4 s after spawn.
        randomDelay = Random.Range(0f, 1f);
        currentTimer = -firstShotDelay - randomDelay;

        enemyTarget = GameObject.Find("EnemyTarget");

        if (pathCreator != null)
        {
            pathCreator.pathUpdated += OnPathChanged;
            distanceTotal = pathCreator.path.length;
        }
    }

    /// <summary>
    /// Start reads the path length and subscribes only if pathCreator is already set, so this must
    /// run before the object's first frame; otherwise distanceTotal stays 0 and the enemy is
    /// removed on its first moving frame.
    /// </summary>
    public void SetActive(PathCreation.PathCreator path, PathSelector selector)
    {
        pathSelector = selector;
        pathCreator = path;
        // Places the head at the path start before it appears; movement waits for Spawn.
        CharacterHead.transform.position = pathCreator.path.GetPointAtDistance(0, endOfPathInstruction);
        waitingForSpawn = true;
    }

    public void Spawn()
    {
        moveOnPath = true;
        MainAnimator.Play("Spawn");
        virusAudio.Play();
    }

    // Update is called once per frame
    void Update()
    {
        CharacterHead.transform.LookAt(enemyTarget.transform.position);
        if (paused)
        {
            return;
        }

        if(waitingForSpawn)
        {
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= randomDelay)
            {
                waitingForSpawn = false;
                Spawn();
            }
        }

        // Shooting begins together with movement; there is no detection range check.
        if (moveOnPath && GetComponent<SetupVirusEnemy>().isAlive)
        {
            currentTimer += Time.deltaTime;


            if (Physics.Raycast(CharacterHead.transform.position, CharacterHead.transform.forward, out RaycastHit hit, 20f))
            {
                if (hit.transform.gameObject == enemyTarget)
                {
                    if(currentTimer >= shotInterval)
                    {
                        currentTimer = 0;
                        FireProjectile();
                    }

                    Debug.DrawRay(CharacterHead.transform.position, CharacterHead.transform.forward * hit.distance, Color.yellow);
                }

            }
        }

        if (pathCreator != null && moveOnPath)
        {
            distanceTravelled += speed * Time.deltaTime;
            CharacterHead.transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);

            // Leaving by the path end passes false; DestroyEnemy decrements numberOfEnemies either way.
            if (distanceTravelled >= distanceTotal)
                DestroyEnemy(false);
        }

    }

    private void OnPathChanged()
    {
        distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(CharacterHead.transform.position);
    }

    public void OnHit()
    {
        DestroyEnemy(true);
    }

    public void FireProjectile()
    {
        var playerPos = enemyTarget.transform.position;
        // Aims at the target's current position; no lead is computed.
        var target = (playerPos - projectileOrigin.position).normalized;

        // spawn projectile and give it direction
        GameObject NewProjectile = Instantiate(ProjectilePrefab, projectileOrigin.position, Quaternion.identity);
        NewProjectile.GetComponent<EnemyBullet>().BulletSpeed = projectileSpeed;
        NewProjectile.GetComponent<EnemyBullet>().BulletTargetVector = target;
    }

    /// <summary>
    /// Needs SetActive to have set pathSelector and pathCreator, since both are used without
    /// checks.
    /// </summary>
    public void DestroyEnemy(bool getPoints)
    {
        pathSelector.MakePathAvailable(pathCreator);
        pathCreator.pathUpdated -= OnPathChanged;
        pathSelector.numberOfEnemies--;
        Destroy(gameObject);
    }
}
