using UnityEngine;

public class HandRotate : MonoBehaviour
{

    public float rotationSpeed = 1f;

    // Update is called once per frame
    void Update()
    {
        // rotationSpeed is in degrees per second about the local Y axis.
        transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
    }
}
