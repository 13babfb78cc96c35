/*
 * Copies the camera's pitch and roll, but not its yaw, onto this object's rotation every frame.
 */
using UnityEngine;

public class UiCameraAdjustment : MonoBehaviour
{
    public Transform mainCamera;

    void Start()
    {
        
    }

    void Update()
    {
        Vector3 projectedForward = Vector3.ProjectOnPlane(mainCamera.forward, Vector3.up).normalized;
        Vector3 projectedRight = Vector3.ProjectOnPlane(mainCamera.right, Vector3.up).normalized;

        // Pitch is the signed angle from the level forward to the real forward about the camera's
        // right axis; roll is measured the same way about its forward axis.
        float xAngle = Vector3.SignedAngle(projectedForward, mainCamera.forward, mainCamera.right);
        float zAngle = Vector3.SignedAngle(projectedRight, mainCamera.right, mainCamera.forward);

        transform.eulerAngles = new Vector3(xAngle, 0, zAngle);
    }
}
