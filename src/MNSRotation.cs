/*
 * Turns this object every frame to face a point 0.08 units below the main camera, which Start
 * stores as PlayerHead.
 */
using UnityEngine;

public class MNSRotation : MonoBehaviour
{
    public GameObject PlayerHead;

    void Start()
    {
        PlayerHead = Camera.main.gameObject;
    }


    // Update is called once per frame
    void Update()
    {
        Vector3 target = PlayerHead.transform.position;
        target.y -= 0.08f;

        transform.LookAt(target);
    }
}
