/*
 * Represents the gun lying in the scene before pickup: it toggles the emission keyword on its
 * materials for highlighting, and Pickup flags GameManager, turns the glow off and destroys the
 * shown gun. After Pickup, objectActive blocks further highlight changes.
 */
using UnityEngine;

public class PickupGun : MonoBehaviour
{
    public Color HighlightColor = Color.white;

    public Material[] gunMaterials; 

    private bool objectActive = true;

    public bool highlight;

    public bool DebugHighlight;

    public GameObject gunObject;

    public GameManager gameManager;

    void Start(){
        gameManager = FindObjectOfType<GameManager>();
    }

    public void SetHighlight(bool active){
        if(!objectActive){
            return;
        }

        Debug.Log("Set Highlight: "+ active.ToString());
        highlight = active;


        foreach(Material mat in gunMaterials){
            if(active){
                mat.EnableKeyword("_EMISSION");
            } else {
                 mat.DisableKeyword("_EMISSION");
            }

        }
    }

    public void Pickup(){
        gameManager.gunPickedUp = true;
        // Must run before objectActive turns false, since SetHighlight returns early afterwards.
        SetHighlight(false);
        objectActive = false;
        Destroy(gunObject);

    }
    public void SpawnMNS(){
    }

    /// <summary>
    /// Stores handedness in a static field other scripts read.
    /// </summary>
    public void SetGlobalGunRight(bool isRight){
        GlobalVariables.gunRight = isRight;
    }
}
