/*
 * Holds a HitEvent for the inspector; nothing in this class raises it.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyVirus : MonoBehaviour
{
    public UnityEvent HitEvent;
}
