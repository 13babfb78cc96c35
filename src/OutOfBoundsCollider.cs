using UnityEngine;

/// <summary>
/// Out-of-bounds zone: stands in GameManager.OutOfBoundsColliders while the player's head is inside.
/// </summary>
public class OutOfBoundsCollider : MonoBehaviour
{
    private GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<PlayerHeadCollider>()!= null && !gameManager.OutOfBoundsColliders.Contains(gameObject)){
            gameManager.OutOfBoundsColliders.Add(gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.GetComponent<PlayerHeadCollider>()!= null){
            gameManager.OutOfBoundsColliders.Remove(gameObject);
        }
    }
}
