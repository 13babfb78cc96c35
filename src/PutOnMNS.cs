/*
 * Marker component with empty methods; the head trigger looks for it to detect the mask.
 */
using UnityEngine;

public class PutOnMNS : MonoBehaviour
{
    void Start(){
        
    }

    void Update()
    {
      
    }
}
