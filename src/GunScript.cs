/*
 * Drives a handheld projectile gun each frame: it aims at the second controller while that
 * controller is near the grip point, fires when fireNow is set or FireProjectile is called, and
 * refills ammo while the tank is tilted. Ammo counts down from 1 by ammoPerShot and is copied into
 * fillAdjustment.tankFill after every change, so the fill display follows both shooting and
 * reloading. Update starts and stops the reload coroutine based on fillAdjustment.AngleDifference,
 * and the reloading flag keeps it from restarting every frame.
 */
using UnityEngine;

public class GunScript : MonoBehaviour
{

    public float projectileSpeed =1f;
    public Rigidbody Projectile;
    
    public float ammo =1f;

    public float ammoPerShot = 0.05f;

    public Transform MuzzlePosition;

    public bool fireNow;

    public GunFillAdjustment fillAdjustment;

    public float reloadAngle = 15f;
    
    public float reloadRate = 0.01f;

    public bool reloading;

    public float secondHandDistance = 1f;

    private System.Collections.IEnumerator coroutine;

    private AudioSource audioSource;

    public AudioClip shotAudio;
    public AudioSource noAmmoAudioSource;
   public AudioSource reloadAudioSource;

    public GameObject secondController;

    public Transform SecondHandPoint;
    public bool twohanded;
    private Animator gunAnimator;

    public Animator handAnimator;

    void Start()
    {
        audioSource = MuzzlePosition.GetComponent<AudioSource>();
        audioSource.clip = shotAudio;
        gunAnimator = GetComponent<Animator>();
    }


    // Update is called once per frame
    void Update()
    {
        // Two-handed mode holds only while the second controller stays within secondHandDistance
        // of SecondHandPoint; on leaving, the local rotation resets so the gun drops the last
        // LookAt aim and returns to its in-hand pose.
        if(Vector3.Distance(secondController.transform.position,SecondHandPoint.position)<secondHandDistance){
            if(!twohanded){
                twohanded = true;
            }
        } else if (twohanded){
            twohanded = false;
            transform.localRotation = Quaternion.identity;
        }
        if(twohanded){
            this.transform.LookAt(secondController.transform.position);
        }


        // fireNow is a one-shot request, cleared before firing so one set gives one shot.
        if(fireNow){
            fireNow = false;
            FireProjectile();
        }


        // With reloadAngle 15, an AngleDifference below 15 or above 165 counts as tilted and
        // anything between stops the refill; any running coroutine is stopped before a new one
        // starts, so two refills never add ammo at once.
        if(fillAdjustment.AngleDifference < reloadAngle || fillAdjustment.AngleDifference > (180f-reloadAngle) ){
            if(!reloading){
                reloading = true;
                if(coroutine != null) StopCoroutine(coroutine);
                coroutine = ReloadCoroutine();
                StartCoroutine(coroutine);
               
            }
        } else {
            if(reloading){
                reloading = false;
                if(coroutine != null) StopCoroutine(coroutine);
            }
        }


    }


    public void FireProjectile(){

        // The comparison is strict: with ammo 0.05 and ammoPerShot 0.05 the shot is refused. The
        // empty sound is only started if it is not already playing, so holding the trigger does
        // not stack it.
        if(ammo>ammoPerShot){
        audioSource.Play();
        Rigidbody newProjectile =Instantiate(Projectile,MuzzlePosition.position,Quaternion.identity);
         // The projectile spawns unrotated at the muzzle but travels along the gun's own forward
         // axis.
         newProjectile.velocity = transform.forward* projectileSpeed;
        ammo-=ammoPerShot;
        fillAdjustment.tankFill = ammo;
        }else{
            if(!noAmmoAudioSource.isPlaying){
             noAmmoAudioSource.Play();
            }
        }
    }

    public System.Collections.IEnumerator ReloadCoroutine(){
        // Adds reloadRate every 0.05 seconds: at 0.01 that is 0.2 per second, so an empty tank
        // refills in about five seconds. The last step can push ammo slightly above 1.
        while(ammo<1f){
             if(!reloadAudioSource.isPlaying){
                 reloadAudioSource.Play();
             }
            ammo += reloadRate;
            fillAdjustment.tankFill = ammo;
                yield return new WaitForSeconds(0.05f);
        }
        // Full: a shot fired while still tilted lets Update start a new refill.
        reloading = false;
        yield return null;
    }


    /// <summary>
    /// Sends the trigger value to each animator that is set: the gun's own, found in Start, and the
    /// hand's, set from outside.
    /// </summary>
    public void TriggerChanged(float value){
        if(gunAnimator!=null){
             gunAnimator.SetFloat("triggerDown", value);
        }
     if(handAnimator != null){
            handAnimator.SetFloat("triggerDown", value);
        }
    }


}
