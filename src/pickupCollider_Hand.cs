/*
 * Marks a hand collider; its input manager's xrNode tells touched objects which hand.
 */
using UnityEngine;
using UnityEngine.Events;

public class pickupCollider_Hand : MonoBehaviour
{
    public XRInputManager inputManager;

}
