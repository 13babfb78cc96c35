/*
 * Holds an enemy's score value and death handling. Start registers the object in
 * EnemyManager.Enemies. Hit removes it, runs AdditionalHitFunctions, disables every child
 * collider, plays the dying trigger and explosion, and destroys the object three seconds later.
 * AddToScore passes the remaining Points and a kill to GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class SetupVirusEnemy : MonoBehaviour
{


 public Animator anim;


    [Header("Enemy Settings")]
    public int Points =100;

    public float baseDamage =1f;
    public float damageIncreasePerTick = 1f;

    public float tickDuration = 1f;

    public float movementSpeed = 5f;

    /// <summary>
    /// The movement scripts copy this in their Start as their own detection range.
    /// </summary>
    public float detectionRange = 8f;

    public bool isAlive = true;
    GameObject cam;

    private bool inProximity;

    private bool leaving;

    private float runningSpeed = 6f;

    private EnemyManager manager;
    private GameManager gameManager;


     private Transform SearchArea;

    public GameObject enemyTarget,CharacterHead,ExplosionPrefab,ExplosionAudioPrefab;

    public Transform ExplosionOrigin;

    bool targetAquired;

    public UnityEvent AdditionalHitFunctions;

    // Start is called before the first frame update
    void Start()
    {
            manager = FindObjectOfType<EnemyManager>();
            gameManager = FindObjectOfType<GameManager>();
        manager.Enemies.Add(this.gameObject);
    }

    public void DOT(){
        if(isAlive){
            // Each call takes 5 points, so with the default 100, four ticks leave 80 for
            // AddToScore.
            Points -= 5;
            Debug.Log("Points: "+Points);
            gameManager.HandleDOT();
        }
    }
    public void HitAndPlayAudio(){
        Hit(true);
    }
    public void Hit(bool withAudio){
        // Clearing isAlive turns later DOT calls into no-ops; disabling the colliders stops
        // further hits and trigger events on this enemy.
        isAlive = false;
        manager.Enemies.Remove(this.gameObject);
        AdditionalHitFunctions.Invoke();
        foreach(Collider col in GetComponentsInChildren<Collider>()){
            col.enabled = false;
        }
        anim.SetTrigger("dying");
        Instantiate(ExplosionPrefab, ExplosionOrigin.position,Quaternion.identity);
        // The visual explosion always spawns; the sound prefab is added only when requested, as
        // HitAndPlayAudio does.
        if(withAudio){
            Instantiate(ExplosionAudioPrefab, ExplosionOrigin.position,Quaternion.identity);
        }

        // Removed after the dying animation has had time to play.
        StartCoroutine(RemoveEnemy());
    }

    public void AddToScore(){
        Debug.Log("Add "+Points + " to Score");
        gameManager.IncreaseScore(Points);
        gameManager.enemiesDestroyed ++;
    }

    public void PlayerHit(){
        gameManager.HandleHit();
    }

    System.Collections.IEnumerator RemoveEnemy(){
    yield return new WaitForSeconds(3f);
          Destroy(this.gameObject);
    }


}
