using UnityEngine;

/// <summary>
/// Flying virus that wakes when the player draws near on z and then flies straight to an intercept
/// point.
/// </summary>
public class SetupVirusFlyer : MonoBehaviour
{
    public Animator MainAnimator;

    [Header("Enemy Settings")]

    public float movementSpeed = 5f;

    public float detectionRange = 8f;
    GameObject cam;
    public bool inProximity;


    private Transform SearchArea;
    public GameObject enemyTarget,CharacterHead;


    public bool targetAquired;
    private PlayerMovement PlayerMovementScript;

    public Vector3 MovementVector = Vector3.zero;
    public Vector3 FuturePosition= Vector3.zero;

    public bool paused;
    public AudioSource spawnAudio,virusAudio;

    // Start is called before the first frame update
     void Start()
    {

        detectionRange = GetComponent<SetupVirusEnemy>().detectionRange;
        PlayerMovementScript = GameObject.Find("PlayerContainer").GetComponent<PlayerMovement>();
        cam = GameObject.Find("CenterEyeAnchor");
        enemyTarget = GameObject.Find("EnemyTarget");
        SearchArea = transform.Find("SearchArea");
    }


     void FixedUpdate(){
        if(targetAquired && !paused){
            // A fixed step per physics tick along a direction set once at wake-up; it does not
            // steer afterward.
            CharacterHead.transform.position += MovementVector*movementSpeed;
        }
    }
    void Update()
    {
        CharacterHead.transform.LookAt(enemyTarget.transform.position);
        
        // Wakes when the z-gap drops below detectionRange, as the other kinds do.
        if(!targetAquired && Mathf.Abs(SearchArea.position.z - enemyTarget.transform.position.z) < detectionRange){
            targetAquired = true;
            MainAnimator.Play("Spawn");
            spawnAudio.Play();
            virusAudio.Play();
            TargetPlayer();
        } 
    }

    public void OnHit(){
        inProximity = false;
    }

       /// <summary>
       /// Aims once at where the moving player will be when the flyer arrives.
       /// </summary>
       public void TargetPlayer() {
       //Flying speed of object
       float objectSpeed = movementSpeed;
       //Shooting position
       Vector3 shooterPosition = transform.position;
       //Velocity of target
       Vector3 targetVelocity = PlayerMovementScript.gameObject.transform.forward*PlayerMovementScript.movementSpeed;
       //Position of target
       Vector3 targetPosition = enemyTarget.transform.position;
        //Predicted position of target when static object should be shot
       FuturePosition = predictedPosition(targetPosition,shooterPosition,targetVelocity,objectSpeed);
       //direction to move to
       MovementVector = (FuturePosition-transform.position).normalized;
       
    }

    Vector3 predictedPosition(Vector3 targetPosition, Vector3 shooterPosition, Vector3 targetVelocity, float projectileSpeed)
    {
   
   Vector3 targetToShooter = targetPosition - shooterPosition;
   // Angle at the target between the way back to the shooter and the target's velocity, in
   // radians.
   float angleBetweenTargetToShooterVelocity = Vector3.Angle(- targetToShooter, targetVelocity) * Mathf.Deg2Rad;
   
   // The targets's velocity is faster than the projectile and the enemy to player direction isn't opposite to the player's direction.
   // In that case the equation has no real solution, because the projectile is too slow, so it falls back to the target's position.
   if (targetVelocity.magnitude == 0 || (targetVelocity.magnitude > projectileSpeed && (Mathf.Sin(angleBetweenTargetToShooterVelocity) / projectileSpeed) > (Mathf.Cos(angleBetweenTargetToShooterVelocity)/targetVelocity.magnitude)))
   {
      Debug.Log("Position prediction is not feasible.");
      return targetPosition;
   }
   // Law of sines: the target's speed over the flyer's speed times sin(angle) gives the lead angle
   // at the shooter.
   float shooterToTargetAngle = Mathf.Asin(Mathf.Sin(angleBetweenTargetToShooterVelocity) * targetVelocity.magnitude / projectileSpeed );
   
   //triangle calculation, returns enemy position which is predicted to be hit by player's projectile
   return targetPosition + targetVelocity * targetToShooter.magnitude / Mathf.Sin(Mathf.PI - angleBetweenTargetToShooterVelocity - shooterToTargetAngle) * Mathf.Sin(shooterToTargetAngle) / targetVelocity.magnitude;
}


}
