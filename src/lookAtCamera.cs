using UnityEngine;

public class lookAtCamera : MonoBehaviour
{
    public Transform mainCamera;

    // Update is called once per frame
    void Update()
    {
        // Turns this object's +z axis toward the camera every frame.
        transform.LookAt(mainCamera.position);
    }
}
