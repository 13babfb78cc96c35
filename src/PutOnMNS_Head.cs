/*
 * When a collider carrying PutOnMNS enters this trigger, invokes the RemoveMNS event.
 */
using UnityEngine;
using UnityEngine.Events;

public class PutOnMNS_Head : MonoBehaviour
{
   public UnityEvent RemoveMNS;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<PutOnMNS>()!= null){
            Debug.Log("putting on mask!");
            RemoveMNS.Invoke();
        }
    }
}
