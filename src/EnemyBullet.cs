/*
 * Moves a bullet along a fixed vector on every physics step, and on any collision spawns an
 * explosion and destroys itself. When the object it hits carries GunCollider, it first reports to
 * GameManager.HandleDOT and spawns an explosion sound.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{

    public Vector3 BulletTargetVector = Vector3.zero;

    public float BulletSpeed = 0.05f;

    public LayerMask enemyLayer;

    private GameManager gameManager;

    public GameObject ExplosionPrefab;

    public GameObject ExplosionAudioPrefab;

    void Start()
    {
        gameManager = GameObject.FindObjectOfType<GameManager>();
    }
    void FixedUpdate()
    {
        // Each step moves by BulletTargetVector times BulletSpeed, so the vector's length also
        // sets the speed; e.g. a unit vector at 0.05 moves 0.05 units per step.
        transform.position = transform.position + (BulletTargetVector * BulletSpeed);
    }

    public void Explode(){

        Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }

    public void PlayerHit(){

        Instantiate(ExplosionAudioPrefab, transform.position, Quaternion.identity);
        gameManager.HandleHit();

    }

    public void PlayAudio(){
    }

    void OnCollisionEnter(Collision collision){

        if (collision.gameObject != null){

            if (collision.gameObject.GetComponent<GunCollider>() != null){
                gameManager.HandleDOT();
                Instantiate(ExplosionAudioPrefab, transform.position, Quaternion.identity);
            }
            Explode();
        }
    }
}
