/*
 * A component with no members; EnemyBullet checks for it to tell a hit on the gun from other
 * collisions.
 */
using UnityEngine;

public class GunCollider : MonoBehaviour
{   
    
}
