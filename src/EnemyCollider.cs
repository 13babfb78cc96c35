/*
 * On Hit, disables its own collider so it cannot be hit again, then raises HitEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyCollider : MonoBehaviour
{

    public UnityEvent HitEvent;

    public void Hit(){

        GetComponent<Collider>().enabled = false;

        HitEvent.Invoke();
    }

}
