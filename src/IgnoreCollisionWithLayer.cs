using UnityEngine;

/// <summary>
/// Turns off physics contacts between two layers from Start onward.
/// </summary>
public class IgnoreCollisionWithLayer : MonoBehaviour
{
    public int Layer1;
    public int Layer2;
    // Start is called before the first frame update
    void Start()
    {
        // The setting is global to the physics engine, not local to this object.
        Physics.IgnoreLayerCollision (Layer1,Layer2);
        Debug.Log("LAYERMASKS:");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
