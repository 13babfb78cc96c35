/*
 * Controls one spawned enemy from spawn to removal. On Start it registers with EnemyManager and
 * picks one of four walk styles from two random ±1 blend values, which also set its NavMeshAgent
 * speed; it then chases the floor point under the camera. Entering the player's space swaps its
 * agent for a NavMeshObstacle. Hit kills it, and runToNearestExit sends it running to the closest
 * object tagged Exit. Once a dead enemy's remaining path drops under 3 units, RemoveEnemy shrinks
 * it, unregisters it and destroys it. OnAnimatorIK turns the head toward the camera while the
 * camera is within 60 degrees of its facing.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using UnityEngine.AI;
using TMPro;
using Random = UnityEngine.Random;

public class SetupEnemy : MonoBehaviour
{
     private int walkingParam_1 = 1;         // int passed to animation blend tree to define walking speed animation
     private int walkingParam_2 = 1;         // seperate parameter to seperate walking animations & variate in the intended way
     private int fallingInt = 1;             // which falling version of the falling-anim should be played

    /// <summary>
    /// Both walking blend parameters are drawn from these two values, which gives four
    /// combinations.
    /// </summary>
    private int[] availableWalkingInts = { -1, 1};

    /// <summary>
    /// Inclusive top value for FallingInt: integer Random.Range excludes its max, so Start adds one
    /// and draws 0 to 4.
    /// </summary>
    private int fallingIntMax = 4;

    public bool isAlive = true;

    private NavMeshAgent agent;

    private Collider mainCollider;

    private GameObject cam;

    private NavMeshObstacle blocker;

    private float walkingSpeed_normal = 1.5f;
    private float walkingSpeed_heavy = 1.2f;
    private float walkingSpeed_light = 1.5f;
    private float walkingSpeed_drunk = 1.3f;

    private float runningSpeed = 6f;

    private float movementSpeed;

    [Header("SpeechBubbles")]
    public List<Material> bubblesCursing;
    public List<Material> bubblesRegular;

    public Animator anim;

    private Vector3 camPosFloor;


    [Header("Sounds")]
    public AudioSource audioSource;

    public AudioClip[] impactSounds;

    public AudioClip[] talkingSounds;

    public GameObject SmackSoundPrefab;
    public Transform SmackSoundPosition;

    [Header("Enemy Settings")]
    public float baseDamage = 1f;
    public float damageIncreasePerTick = 1f;
    public float tickDuration = 1f;

    public bool inProximity;
    private bool waitingForRemoval;
    private bool runningToExit;
    private bool leaving;

    /// <summary>
    /// Seconds the shrink in RemoveEnemy takes.
    /// </summary>
    private float removeDuration = 1f;
    /// <summary>
    /// Remaining path length below which a dead enemy starts shrinking away.
    /// </summary>
    private float removeAnimStartingDistance = 3f;

    private EnemyManager manager;

    private GameManager gameManager;

    public GameObject particleEmitterPrefab;
    public Transform particlePosition;

    public SkinnedMeshRenderer characterRenderer;

    /// <summary>
    /// The head look-at weight eases from lastLookAtWeight toward targetLookAtWeight;
    /// currentLookAtWeight is the value the Animator gets on each IK pass.
    /// </summary>
    private float currentLookAtWeight;
    private float lastLookAtWeight;
    private float targetLookAtWeight;

    public bool playerInView;

    public bool needsLerping;

    public float angleToPlayer;

    private float time;
    public AnimationCurve animCurve;

    private bool removeAnimStarted;

    void Start()
    {
      PlayRandomSound(talkingSounds);

        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        mainCollider = GetComponent<Collider>();
        cam = GameObject.Find("CenterEyeAnchor");
        manager = FindObjectOfType<EnemyManager>();
        gameManager = FindObjectOfType<GameManager>();
        blocker = GetComponent<NavMeshObstacle>();

        // The spawner's maxEnemyCount check counts this list, and RemoveEnemy takes the entry out
        // again.
        manager.Enemies.Add(this.gameObject);

        // Setting y to 0 makes the agent aim at the floor below the camera instead of at its
        // height.
        camPosFloor = new Vector3(cam.transform.position.x, 0f, cam.transform.position.z);

        walkingParam_1 = availableWalkingInts[Random.Range(0, availableWalkingInts.Length)];
        walkingParam_2 = availableWalkingInts[Random.Range(0, availableWalkingInts.Length)];


        fallingInt = Random.Range(0, fallingIntMax + 1);

        // Blend values to speed: (1, 1) normal 1.5, (1, -1) heavy 1.2, (-1, 1) light 1.5, (-1, -1)
        // drunk 1.3.
        if (walkingParam_1 == 1)
        {
            if (walkingParam_2 == 1)
            {
                movementSpeed = walkingSpeed_normal;
            } else
            {
                movementSpeed = walkingSpeed_heavy;
            }

        }
        else if (walkingParam_2 == 1)
        {
            movementSpeed = walkingSpeed_light;
        } else
        {
            movementSpeed = walkingSpeed_drunk;
        }
        agent.speed = movementSpeed;

        anim.SetFloat("WalkingBlend_1", walkingParam_1);
        anim.SetFloat("WalkingBlend_2", walkingParam_2);
        anim.SetInteger("FallingInt", fallingInt);
    }

    void OnAnimatorIK(int layerIndex)
    {
        Transform point = anim.GetBoneTransform(HumanBodyBones.Head);
        Transform lookTarget = cam.transform;

        // Angle between the body's forward and the direction to the camera, from 0 to 180 degrees.
        float angle = Vector3.Angle(transform.forward, (lookTarget.position - transform.position).normalized);

        // The state changes only when the angle crosses 60 degrees, so the ease toward a new
        // target starts once instead of restarting on every pass.
        if (angle > 60f && playerInView == true)          // larger FOV for character EnemyLookAt
        {
            playerInView = false;
            needsLerping = true;
            targetLookAtWeight = 0f;
        } else if (angle <= 60f && playerInView == false){
            playerInView = true;
            needsLerping = true;
            targetLookAtWeight = 1f;       
        }

        if (needsLerping == true){

            // Each pass covers 2 * deltaTime of the remaining gap; e.g. at 60 fps from 0 toward 1
            // it gives about 0.033, then 0.066, and it snaps to the target once within 0.1.
            currentLookAtWeight = Mathf.Lerp(lastLookAtWeight, targetLookAtWeight, 2f * Time.deltaTime);

            lastLookAtWeight = currentLookAtWeight;

            if (Mathf.Abs(currentLookAtWeight - targetLookAtWeight) < 0.1){
                currentLookAtWeight = targetLookAtWeight;
                needsLerping = false;
            }

        }
        
        // Only the head turns: body weight 0 and head weight 1, both scaled by the eased overall
        // weight.
        anim.SetLookAtWeight(currentLookAtWeight, 0f, 1f);
        anim.SetLookAtPosition(lookTarget.position);

    }


    void Update()
    {
      
        if (isAlive)
        {
            // In proximity or with the agent disabled the enemy holds its spot; otherwise the
            // destination is refreshed every frame.
            if (!inProximity && agent.enabled)
            {
                agent.SetDestination(camPosFloor);
            }
            // This is updated after SetDestination, so the agent chases the floor point from the
            // previous frame.
            camPosFloor = new Vector3(cam.transform.position.x, 0f, cam.transform.position.z);
        }

        // Speed relative to the agent's current top speed, so after the switch to running speed 6
        // the same velocity reads lower.
        float speedPercent = agent.velocity.magnitude / agent.speed;
        anim.SetFloat("speedPercent", speedPercent);

        // removeAnimStarted keeps the shrink coroutine from starting a second time while the
        // condition stays true.
        if (agent.enabled && agent.remainingDistance < removeAnimStartingDistance && isAlive == false && removeAnimStarted == false){
            Debug.Log("exit reached");
            removeAnimStarted = true;
            StartCoroutine(RemoveEnemy());
        }
    }

    public System.Collections.IEnumerator removeBody(float delay){

        yield return new WaitForSeconds(delay);

        Destroy(this.gameObject);
    }
    public void PlayRandomSound(AudioClip[] sources)
    {

        // An empty array has no valid index, so at least one clip is needed.
        var randomClip = sources[UnityEngine.Random.Range(0, sources.Length)];
        audioSource.clip = randomClip;
        audioSource.Play();
    }

    /// <summary>
    /// Disabling the collider and clearing inProximity take the enemy out of later hits and
    /// proximity logic; the agent is stopped only when enabled, because it is switched off while in
    /// proximity.
    /// </summary>
    public void Hit()
    {
        inProximity = false;
        mainCollider.enabled = false;
        isAlive = false;

        anim.SetBool("dead", true);
        anim.SetTrigger("gettingHit");

        audioSource.loop = false;
        Instantiate(SmackSoundPrefab, SmackSoundPosition.position, Quaternion.identity);
        audioSource.Stop();
    
        if(agent.enabled == true){
            agent.isStopped = true;
        }  
    }

    public void runToNearestExit(){

        // The obstacle goes off here and the agent comes back 0.05 s later in WaitThenRunToExit,
        // so the two are never enabled together.
        blocker.enabled = false;
        StartCoroutine(WaitThenRunToExit());

    }

    private System.Collections.IEnumerator WaitThenRunToExit()
    {
              
        // Exits are gathered before the wait; with none found, the destination becomes
        // Vector3.zero.
        GameObject[] exits = GameObject.FindGameObjectsWithTag("Exit");

        yield return new WaitForSeconds(0.05f);

        agent.enabled = true;
        agent.speed = runningSpeed;
        agent.acceleration = 10f;

        agent.SetDestination(GetNearestExit(exits));
        agent.isStopped = false;


    }

    private System.Collections.IEnumerator RemoveEnemy()
    {
              
        float journey = 0f;
        // Needs a child named Root, and only that child's scale shrinks.
        Vector3 startScale = transform.Find("Root").transform.localScale;
        Vector3 targetScale = new Vector3(0.0001f, 0.0001f, 0.0001f);

        // Advances once per frame; percent is clamped so the last step uses the curve's end, e.g.
        // journey 1.02 with removeDuration 1 evaluates the curve at 1. LerpUnclamped lets the
        // curve push the scale past either end.
        while (journey <= removeDuration)
        {
            journey += Time.deltaTime;
            float percent = Mathf.Clamp01(journey / removeDuration);
            float curvePercent = animCurve.Evaluate(percent);
            transform.Find("Root").transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, curvePercent);

            yield return null;
        }
        
        // Unregistering before Destroy frees a slot for the spawner.
        manager.Enemies.Remove(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Logs once per tickDuration for as long as inProximity stays true.
    /// </summary>
    private System.Collections.IEnumerator InflictDamage(){

        while (inProximity){
            yield return new WaitForSeconds(tickDuration);
            Debug.Log("inflicting Damage");
        }
    }

    Vector3 GetNearestExit(GameObject[] exits)
    {
        // Keeps the exit with the smallest straight-line distance rather than the shortest path,
        // and returns Vector3.zero for an empty array.
        Vector3 nearestExit = Vector3.zero;
        float currentClosestDistance = Mathf.Infinity;
        Vector3 startPosition = transform.position;

        foreach (var exit in exits)
        {
            var dist = Vector3.Distance(exit.transform.position, startPosition);
            if (dist < currentClosestDistance)
            {
                nearestExit = exit.transform.position;
                currentClosestDistance = dist;
            }
        }

        return nearestExit;
    }
    /// <summary>
    /// Swaps the agent for the obstacle, so other agents route around this enemy while it stands
    /// near the player.
    /// </summary>
    public void enteredPersonalSpace()
    {
        audioSource.volume = 1f;
        Debug.Log("entered");
        inProximity = true;
        
        if(agent.enabled == true){
            agent.isStopped = true;
        }

        anim.SetTrigger("switchProximityAnimation");
        agent.enabled = false;        
        blocker.enabled = true;
    
    }

    public void selectProximityAnimation(){

        // Integer Random.Range excludes its max, so one of animations 0 to 8 is chosen.
        int randomProximityAnimation = UnityEngine.Random.Range(0, 9);
        anim.SetInteger("proximityAnimation", randomProximityAnimation);
        anim.SetTrigger("switchProximityAnimation");
    
    }

    public void EmitSpeechBubble(int variant){
        GameObject bubbles = Instantiate(particleEmitterPrefab, particlePosition);

        ParticleSystem bubbleSystem = bubbles.GetComponent<ParticleSystem>();

        // The emitter is destroyed after the system's duration plus its constant start lifetime,
        // so the last particle can finish first.
        float totalDuration = bubbleSystem.main.duration + bubbleSystem.main.startLifetime.constant;

        // Variant 1 picks a cursing bubble; any other value picks a regular one.
        if (variant == 1){
        bubbleSystem.GetComponent<ParticleSystemRenderer>().material = bubblesCursing[UnityEngine.Random.Range(0, bubblesCursing.Count)];
        } else
        {
        bubbleSystem.GetComponent<ParticleSystemRenderer>().material = bubblesRegular[UnityEngine.Random.Range(0, bubblesRegular.Count)];
        }

        bubbleSystem.Emit(1);

        Destroy(bubbles, totalDuration);
    }

    public void setupCharacter(Color SkinTintColor, Color hairColor){

      characterRenderer = this.transform.Find("Character_Mesh").GetComponent<SkinnedMeshRenderer>();

      float random = UnityEngine.Random.Range(0.0f, 1.0f);

      // A property block sets colours per renderer without creating new material instances.
      MaterialPropertyBlock block = new MaterialPropertyBlock();

      // Reading the current block first keeps any other properties already set on this renderer.
      characterRenderer.GetPropertyBlock(block);

      block.SetColor("_SkinTint", SkinTintColor);
      block.SetColor("_HairColor", hairColor);

      characterRenderer.SetPropertyBlock(block);

    }

}
