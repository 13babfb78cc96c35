/*
 * Works as the mask pickup: it highlights by toggling the emission keyword on its materials, and
 * Pickup sets GameManager.mnsPickedUp, removes the glow and destroys pickupObject.
 */
using UnityEngine;

public class PickupMNS : MonoBehaviour
{
    public Color HighlightColor = Color.white;

    public Material[] objectMaterials; 

    private bool objectActive = true;

    public bool highlight;

    public bool DebugHighlight;

    public GameObject pickupObject;

    public GameManager gameManager;

    void Start(){
        gameManager = FindObjectOfType<GameManager>();
    }

    public void SetHighlight(bool active){
        if(!objectActive){
            return;
        }

        highlight = active;


        foreach(Material mat in objectMaterials){
            if(active){
                mat.EnableKeyword("_EMISSION");
            } else {
                 mat.DisableKeyword("_EMISSION");
            }

        }
    }

    public void Pickup(){
        gameManager.mnsPickedUp = true;
        // Must come before objectActive is cleared, or SetHighlight would return without turning
        // the glow off.
        SetHighlight(false);
        objectActive = false;
        Destroy(pickupObject);

    }
}
