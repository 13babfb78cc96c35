/*
 * Enemy that waits until the target is within detection range of its SearchArea child, then plays
 * its spawn animation and audio, moves its head along a PathCreator path and shoots at the
 * player's predicted position. Each Update checks detection, runs the shot timer while the enemy
 * is alive, fires only when a ray from the head reaches the target, and advances the head until
 * the cached path length is reached, when the object destroys itself. A pathUpdated handler,
 * removed in OnDestroy, keeps the head on an edited path.
 */
using UnityEngine;

public class SetupVirusPathShooter : MonoBehaviour
{
    public PathCreation.PathCreator pathCreator;
    public PathCreation.EndOfPathInstruction endOfPathInstruction;
    public float distanceTravelled; 
    /// <summary>
    /// Read once in Start; OnPathChanged only re-projects distanceTravelled, so a changed path
    /// length is not picked up.
    /// </summary>
    private float distanceTotal;

    public float speed = 5f;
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

    public bool paused;

    public AudioSource spawnAudio;
    public AudioSource virusAudio;

    // Start is called before the first frame update
    void Start()
    {
        // The negative start delays the first shot: with firstShotDelay and shotInterval both 1,
        // it comes at least 2 s after acquisition. The timer keeps running while the view is
        // blocked, so a shot follows as soon as the ray clears.
        currentTimer = -firstShotDelay;
        detectionRange = GetComponent<SetupVirusEnemy>().detectionRange;
        PlayerMovementScript = GameObject.Find("PlayerContainer").GetComponent<PlayerMovement>();
        enemyTarget = GameObject.Find("EnemyTarget");
        SearchArea = transform.Find("SearchArea");

        if(pathCreator != null)
        {
            pathCreator.pathUpdated += OnPathChanged;
            distanceTotal = pathCreator.path.length;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the pause check, so the head stays aimed at the target while paused; the
        // raycast below depends on this aim.
        CharacterHead.transform.LookAt(enemyTarget.transform.position);
        if(paused)
        {
            return;
        }

        // if target is found switch to move and play animation
        if(!targetAquired && (Vector3.Distance(SearchArea.position, enemyTarget.transform.position) <= detectionRange))
        {
            targetAquired = true;
            moveOnPath = true;
            MainAnimator.Play("Spawn");
            spawnAudio.Play();
            virusAudio.Play();
        }

        if (targetAquired && GetComponent<SetupVirusEnemy>().isAlive)
        {
            
            currentTimer += Time.deltaTime;


            // A hit counts only when the first collider within 20 units along that aim belongs to
            // the target itself.
            if (Physics.Raycast(CharacterHead.transform.position, CharacterHead.transform.forward, out RaycastHit hit, 20f))
            {
                if(hit.transform.gameObject == enemyTarget)
                {
                    if (currentTimer >= shotInterval)
                    {
                        currentTimer = 0;
                        FireProjectile();
                    }

                    Debug.DrawRay(CharacterHead.transform.position, CharacterHead.transform.forward * hit.distance, Color.yellow);
                }

            }
            
        }

        // move
        if (pathCreator != null && moveOnPath)
        {
            distanceTravelled += speed * Time.deltaTime;
            CharacterHead.transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);

            if (distanceTravelled >= distanceTotal)
                Destroy(gameObject);
        }

    }

    void OnDestroy()
    {
        if(pathCreator != null)
            pathCreator.pathUpdated -= OnPathChanged;
    }

    private void OnPathChanged()
    {
        distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(CharacterHead.transform.position);
    }

    public void OnHit()
    {
        inProximity = false;
    }

    /// <summary>
    /// Solves the intercept triangle by the law of sines, with lambda the angle at the target
    /// between its velocity and the direction back to the shooter. Example: distance 10, lambda
    /// 90°, target speed 1 and projectile speed 2 give gamma 30° and a third angle of 60°, so the
    /// target is led 10·0.5/0.866 ≈ 5.77 units along its velocity.
    /// </summary>
    Vector3 predictedPosition(Vector3 targetPosition, Vector3 shooterPosition, Vector3 targetVelocity, float projectileSpeed)
    {
        Vector3 AH = targetPosition - shooterPosition;
        float lambda = Vector3.Angle(-(AH), targetVelocity) * Mathf.Deg2Rad;
        // A still target, or a faster one that the angle test shows cannot be caught, gets its
        // current position back.
        if (targetVelocity.magnitude == 0 || targetVelocity.magnitude > projectileSpeed && Mathf.Sin(lambda) / projectileSpeed > Mathf.Cos(lambda) / targetVelocity.magnitude)
        {
            Debug.Log("Position prediction is not feasible.");
            return targetPosition;
        }
        float gamma = Mathf.Asin(Mathf.Sin(lambda) * targetVelocity.magnitude / projectileSpeed);
        return targetPosition + targetVelocity * AH.magnitude / Mathf.Sin(Mathf.PI - lambda - gamma) * Mathf.Sin(gamma) / targetVelocity.magnitude;
    }

    public void FireProjectile()
    {
        // Calculate the time it takes for a projectile to travel between me and the player
        Debug.Log("Fire!");

        // Velocity is estimated from facing times movementSpeed, not measured from motion.
        var playerVelocity = PlayerMovementScript.gameObject.transform.forward * PlayerMovementScript.movementSpeed;
        var playerPos = enemyTarget.transform.position;
        var target = (predictedPosition(playerPos, projectileOrigin.position, playerVelocity, projectileSpeed) - projectileOrigin.position).normalized;

        // spawn projectile and give it direction
        GameObject NewProjectile = Instantiate(ProjectilePrefab, projectileOrigin.position, Quaternion.identity);
        NewProjectile.GetComponent<EnemyBullet>().BulletSpeed = projectileSpeed;
        NewProjectile.GetComponent<EnemyBullet>().BulletTargetVector = target;

    }
}
