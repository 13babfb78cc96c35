/*
 * Invokes DotEvent repeatedly while an object carrying PlayerHeadCollider stays inside this
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerDOTCollisionTest : MonoBehaviour
{

    public float dotInterval = 1f;

   public UnityEvent DotEvent;
   
   private bool dealDOT;

   private float timer;

    void Update(){
        if(dealDOT){
            timer+=Time.deltaTime;
            // With dotInterval 1, the first event fires on the first frame past one second inside.
            // The timer is not reset on exit, so re-entering resumes the leftover time.
            if(timer > dotInterval){
                timer = 0;
                  Debug.Log("Deal DOT");
                  DotEvent.Invoke();
            }

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<PlayerHeadCollider>()!= null && !dealDOT){
            Debug.Log("START DOT");
            dealDOT = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.GetComponent<PlayerHeadCollider>()!= null && dealDOT){
            Debug.Log("END DOT");
            dealDOT = false;
        }
    }
}
