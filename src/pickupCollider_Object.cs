/*
 * Tracks which hand colliders overlap this pickup and registers it in the GameManager's left or
 * right proximity list according to the hand's xrNode. Entering raises EnterEvent, each exit
 * raises ExitEvent, and DefaultEvent follows once no tracked collider remains. PickUp removes the
 * item from both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class pickupCollider_Object : MonoBehaviour
{
    public List<Collider> activeColliders;

    public UnityEvent EnterEvent;
    public UnityEvent ExitEvent;
    public UnityEvent DefaultEvent;

    public UnityEvent InteractionEventLeft;
    public UnityEvent InteractionEventRight;

    public pickupCollider_Hand handColliderScript;

    public GameManager gameManager;

    private void Start()
    {
        // The Inspector value is replaced by the scene's GameManager, which the proximity lists
        // need.
        gameManager = FindObjectOfType<GameManager>();
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only colliders carrying pickupCollider_Hand are tracked; the Contains checks keep each
        // proximity list free of repeats.
        if (other.gameObject.GetComponent<pickupCollider_Hand>() != null)
        {
            handColliderScript = other.gameObject.GetComponent<pickupCollider_Hand>();
            if(handColliderScript.inputManager.xrNode == UnityEngine.XR.XRNode.LeftHand)
            {
                if (gameManager.proximityItem_Left.Contains(this) == false)
                {
                    gameManager.proximityItem_Left.Add(this);
                }
            } else if(handColliderScript.inputManager.xrNode == UnityEngine.XR.XRNode.RightHand)
            {
                if (gameManager.proximityItem_Right.Contains(this) == false)
                {
                    gameManager.proximityItem_Right.Add(this);
                }
                
            }
          
            // Unlike the proximity lists, this list takes repeats: a collider entering twice is
            // listed twice and each exit removes one copy.
            activeColliders.Add(other);
            EnterEvent.Invoke();
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (activeColliders.Contains(other))
        {
            pickupCollider_Hand exitingHand = other.gameObject.GetComponent<pickupCollider_Hand>();
            // If the hand component is gone, the last hand that entered is used instead.
            if (exitingHand == null)
                exitingHand = handColliderScript;

            if (exitingHand.inputManager.xrNode == UnityEngine.XR.XRNode.LeftHand && gameManager.proximityItem_Left.Contains(this))
            {
                gameManager.proximityItem_Left.Remove(this);
            }
                
            if (exitingHand.inputManager.xrNode == UnityEngine.XR.XRNode.RightHand && gameManager.proximityItem_Right.Contains(this))
            {
                gameManager.proximityItem_Right.Remove(this);
            }
            activeColliders.Remove(other);
            ExitEvent.Invoke();

            if (activeColliders.Count == 0)
                DefaultEvent.Invoke();
        }

    }

    /// <summary>
    /// Leaves activeColliders untouched, so later exits still raise ExitEvent and DefaultEvent.
    /// </summary>
    public void PickUp()
    {
        if (gameManager.proximityItem_Left.Contains(this))
        {
            gameManager.proximityItem_Left.Remove(this);
        }

        if (gameManager.proximityItem_Right.Contains(this))
        {
            gameManager.proximityItem_Right.Remove(this);
        }
    }




}
