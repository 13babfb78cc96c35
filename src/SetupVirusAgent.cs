/*
 * Walks an enemy toward the player with a NavMeshAgent once it notices them. Start takes
 * detectionRange from SetupVirusEnemy and finds the target and the SearchArea child by name. Each
 * frame the head faces the target. The first time the target comes within range of SearchArea, the
 * spawn animation and sounds start. From then on the agent is steered to the target every frame
 * while alive and enabled; OnHit and Pause stop it and Resume restarts it.
 */
using UnityEngine;
using UnityEngine.AI;

public class SetupVirusAgent : MonoBehaviour
{
    public Animator MainAnimator;
    [Header("Enemy Settings")]
    public float baseDamage =1f;
    public float damageIncreasePerTick = 1f;

    public float tickDuration = 1f;

    public float movementSpeed = 5f;

    public bool isAlive = true;
    private NavMeshAgent agent;

    /// <summary>
    /// Overwritten in Start with the value from SetupVirusEnemy.
    /// </summary>
    private float detectionRange = 8f;


    GameObject cam;
    public bool inProximity;
     private EnemyManager manager;
     private Transform SearchArea;
    public GameObject enemyTarget,CharacterHead;


    bool targetAquired;

    public AudioSource spawnAudio,virusAudio;

    // Start is called before the first frame update
     void Start()
    {
        detectionRange = GetComponent<SetupVirusEnemy>().detectionRange;
        agent = GetComponent<NavMeshAgent>();

        cam = GameObject.Find("CenterEyeAnchor");
        enemyTarget = GameObject.Find("EnemyTarget");
       SearchArea = transform.Find("SearchArea");
       agent.speed = movementSpeed;
    }

    void Update()
    {
        CharacterHead.transform.LookAt(enemyTarget.transform.position);
        
        Vector3 enemyPosition = enemyTarget.transform.position;
        // Only the target's height is zeroed, not SearchArea's, so SearchArea's height still
        // counts toward the range test.
        enemyPosition.y = 0f;

        if(!targetAquired && Vector3.Distance(SearchArea.position,enemyPosition) < detectionRange){
            targetAquired = true;
            MainAnimator.Play("Spawn");
            Debug.Log("PLAY AUDIO ------------------------------------------");
            spawnAudio.Play();
            virusAudio.Play();
        } 


        // SetDestination is repeated each frame so the path follows a moving target.
        if(targetAquired && agent.enabled && isAlive){
            agent.SetDestination(enemyTarget.transform.position);
        }

    }

    public void OnHit(){
        inProximity = false;
        if(agent.enabled){
             agent.isStopped = true;
        }
       
    }

    public void Pause(){
        agent.isStopped = true;
    }

    public void Resume(){
        agent.isStopped = false;
    }
}
