/*
 * Stationary enemy that, once the target comes within detection range of its SearchArea child,
 * plays its spawn animation and audio and then fires on a fixed interval, each shot aimed at the
 * player's predicted position. No line of sight is required. When the player's z passes the
 * enemy's z plus despawnDistance, it reports a hit to its SetupVirusEnemy component, so an enemy
 * the player has walked past is removed.
 */
using UnityEngine;

public class SetupVirusShooter : MonoBehaviour
{
    public Animator MainAnimator;
    public bool inProximity;
    Transform SearchArea;
    public GameObject enemyTarget;
    public GameObject CharacterHead;
    public bool targetAquired;
    PlayerMovement PlayerMovementScript;

    [Header("Enemy Settings")]
    public float projectileSpeed = 0.05f;
    public float shotInterval = 1f;
    public float detectionRange = 8f;
    public float despawnDistance = 3f;
    private float currentTimer;
    public Transform projectileOrigin;
    public GameObject ProjectilePrefab;

    public bool paused;

    public AudioSource spawnAudio;
    public AudioSource virusAudio;

    // Start is called before the first frame update
    void Start()
    {
        // The range comes from SetupVirusEnemy, replacing the Inspector value.
        detectionRange = GetComponent<SetupVirusEnemy>().detectionRange;
        PlayerMovementScript = GameObject.Find("PlayerContainer").GetComponent<PlayerMovement>();
        enemyTarget = GameObject.Find("EnemyTarget");
        SearchArea = transform.Find("SearchArea");
    }

    // Update is called once per frame
    void Update()
    {
        CharacterHead.transform.LookAt(enemyTarget.transform.position);
        if (paused)
        {
            return;
        }

        // if target is found switch to move and play animation
        if (!targetAquired && (Vector3.Distance(SearchArea.position, enemyTarget.transform.position) <= detectionRange))
        {
            targetAquired = true;
            MainAnimator.Play("Spawn");

            Debug.Log("PLAY AUDIO ------------------------------------------");
            spawnAudio.Play();
            virusAudio.Play();

            // Starts three quarters through the interval, so the first shot follows after a
            // quarter interval: 0.25 s when shotInterval is 1.
            currentTimer = shotInterval * 0.75f;
        }

        if (targetAquired && GetComponent<SetupVirusEnemy>().isAlive)
        {
            // shoot and spawn projectile
            currentTimer += Time.deltaTime;

            if (currentTimer >= shotInterval)
            {
                currentTimer = 0;
                FireProjectile();
            }

            // destroy object passed through player without being destroyed
            if (PlayerMovementScript.gameObject.transform.position.z > transform.position.z + despawnDistance)
            {
                // Called every frame the condition holds for as long as isAlive stays true; the
                // comparison assumes the player advances along +z.
                GetComponent<SetupVirusEnemy>().Hit(true);
            }

        }

    }

    public void OnHit()
    {
        inProximity = false;
    }

    /// <summary>
    /// Same intercept solution as the path shooter: law of sines on the shooter, target and
    /// meeting-point triangle, falling back to the current position when the target is still or
    /// cannot be caught.
    /// </summary>
    Vector3 predictedPosition(Vector3 targetPosition, Vector3 shooterPosition, Vector3 targetVelocity, float projectileSpeed)
    {
        Vector3 AH = targetPosition - shooterPosition;
        float lambda = Vector3.Angle(-(AH), targetVelocity) * Mathf.Deg2Rad;
        if (targetVelocity.magnitude == 0 || targetVelocity.magnitude > projectileSpeed && Mathf.Sin(lambda) / projectileSpeed > Mathf.Cos(lambda) / targetVelocity.magnitude)
        {
            return targetPosition;
        }
        float gamma = Mathf.Asin(Mathf.Sin(lambda) * targetVelocity.magnitude / projectileSpeed);
        return targetPosition + targetVelocity * AH.magnitude / Mathf.Sin(Mathf.PI - lambda - gamma) * Mathf.Sin(gamma) / targetVelocity.magnitude;
    }

    public void FireProjectile()
    {
        // Calculate the time it takes for a projectile to travel between me and the player
        

        var playerVelocity = PlayerMovementScript.gameObject.transform.forward * PlayerMovementScript.movementSpeed;
        var playerPos = enemyTarget.transform.position;
        // Velocity comes from the player's facing and movementSpeed; the bullet receives the unit
        // direction to the predicted point.
        var target = (predictedPosition(playerPos, projectileOrigin.position, playerVelocity, projectileSpeed) - projectileOrigin.position).normalized;

        // spawn projectile and give it direction
        GameObject NewProjectile = Instantiate(ProjectilePrefab, projectileOrigin.position, Quaternion.identity);
        NewProjectile.GetComponent<EnemyBullet>().BulletSpeed = projectileSpeed;
        NewProjectile.GetComponent<EnemyBullet>().BulletTargetVector = target;

    }
}
