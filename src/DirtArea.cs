/*
 * A removable dirt patch. RemoveDirt turns off its collider, counts one destroyed enemy, adds
 * dirtScore through GameManager and plays the removal animation. RemoveObject destroys the object,
 * and ticking debugHit in the Inspector runs RemoveDirt once.
 */
using UnityEngine;

public class DirtArea : MonoBehaviour
{

    private Animator dirtAnimator;
    public bool debugHit = false;
    public GameManager gameManager;
    public int dirtScore = 50;
    // Start is called before the first frame update
    void Start()
    {
        dirtAnimator = GetComponent<Animator>();
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(debugHit)
        {
            debugHit = false;
            RemoveDirt();
        }
    }

    public void RemoveDirt()
    {
        // With the collider off, collider-based hits can't reach the patch while the removal
        // animation plays.
        GetComponent<Collider>().enabled = false;
        gameManager.enemiesDestroyed += 1;
        gameManager.IncreaseScore(dirtScore);
        dirtAnimator.Play("DirtAreaRemove");
    }

    public void RemoveObject()
    {
        Destroy(gameObject);

    }
}
