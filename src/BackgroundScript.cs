/*
 * Moves this object under the main camera every frame and pins its height to zero.
 */
using UnityEngine;

public class BackgroundScript : MonoBehaviour
{
    void Update()
    {
        Vector3 pos = Camera.main.transform.position;
        pos.y = 0f;
        transform.position = pos;
    }
}
