/*
 * Marks the player's head collider so trigger scripts can recognise it.
 */
using UnityEngine;

public class PlayerHeadCollider : MonoBehaviour
{

}
