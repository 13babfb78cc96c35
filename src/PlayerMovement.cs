/*
 * Moves the player forward a fixed step per physics tick while allowed. Within stoppingDistance of
 * the goal, it activates the shooter stage and slows the speed down to zero.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float movementSpeed = 0.1f;

    public Transform goalPosition;

    public float stoppingDistance = 3f;

    public bool movementAllowed;

    private bool goalreached;

    private bool stopScript;

    public GameObject ShooterStage;

    void FixedUpdate(){
        if(movementAllowed){
            // The step is per tick, not per second: 0.1 at the default 50 ticks per second is 5
            // units per second.
            transform.position = transform.position + transform.forward*movementSpeed;
        }
    }

    public void StartMovement(){
        movementAllowed = true;
    }

    public void StopMovement(){
        movementAllowed = false;
    }

    void Start(){
    }

    void Update(){
        if(!goalreached && Vector3.Distance(transform.position, goalPosition.position) < stoppingDistance ){
            goalreached = true;
        }

        if(goalreached && !stopScript){

                ShooterStage.SetActive(true);

            if(movementSpeed>0.0001f){
               // Speed shrinks 2% per frame with a floor of 0.0001; reaching the floor zeroes it
               // and ends this block, about 342 frames from 0.1.
               movementSpeed = Mathf.Max(0.0001f , movementSpeed*0.98f);
               if(movementSpeed == 0.0001f){
                   movementSpeed = 0;
                   stopScript = true;
               }

            }
        }
    }
}
