/*
 * Handles a projectile's single collision. A menu button reacts even while paused; during play it
 * hits enemies, cleans dirt or starts the game, then spawns an impact effect turned to the surface
 * and destroys itself. Start caps its lifetime at three seconds.
 */
using UnityEngine;

public class ProjectileCollision : MonoBehaviour
{

    public GameObject ProjectileVisual;
    public ParticleSystem ImpactEffect;

    void Start(){
        Destroy(this.gameObject,3f);
    }

     void OnCollisionEnter(Collision collision)
    {

        if(collision.gameObject.GetComponent<MenuButton>()!= null){
            collision.gameObject.GetComponent<MenuButton>().InvokeInteractionEvent();
        }

        // Returning here skips the impact effect and self-destruct, so a paused projectile lives
        // until the three-second timer.
        if(GlobalVariables.gamePaused){
            return;
        }


        if(collision.gameObject!= null && collision.gameObject.GetComponent<EnemyCollider>()!=null){
            collision.gameObject.GetComponent<EnemyCollider>().Hit();
            // The struck collider is disabled so the same enemy part cannot be hit again.
            collision.collider.enabled = false;
        }

         if(collision.gameObject.GetComponent<DirtArea>()!= null){
            collision.gameObject.GetComponent<DirtArea>().RemoveDirt();
        }

         if(collision.gameObject.GetComponent<StartButton>()!= null){
            collision.gameObject.GetComponent<StartButton>().StartGame();
        }

        // The rotation turns the projectile's forward onto the first contact's normal.
        Instantiate(ImpactEffect, transform.position, Quaternion.FromToRotation(transform.forward, collision.contacts[0].normal) *transform.rotation);


        GetComponent<Rigidbody>().velocity = Vector3.zero;
       GetComponent<Collider>().enabled = false;
        Destroy(this.gameObject);
    }
}
