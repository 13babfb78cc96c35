/*
 * Fires HitEvents each time an object with PlayerHeadCollider enters this trigger; other colliders
 * are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerHitCollisionTest : MonoBehaviour
{
   public UnityEvent HitEvents;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<PlayerHeadCollider>()!= null){
            Debug.Log("ENEMY HIT");
            HitEvents.Invoke();
        }
    }
}
