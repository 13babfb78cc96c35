/*
 * While the laser is active, casts a ray up to 100 units along this object's forward and stretches
 * a LineRenderer to the hit point. It also tracks the hit object. When that object carries
 * MenuButton, it marks the button as hovered and sets GlobalVariables.laserOverButton.
 * TriggerUIButton then invokes that button's interaction.
 */
using UnityEngine;
using TMPro;

public class UI_Raycaster : MonoBehaviour
{
    public LayerMask layerMask;
    public LineRenderer line;
    private GameObject hitObject;

    public bool targetFound;
    public bool laserActive;


    void Start()
    {
        line = GetComponent<LineRenderer>();
        laserActive = false;
        line.enabled = false;
    }

    void Update()
    {     
        if(laserActive)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 100f, layerMask))
            {              
                line.enabled = true;
                // The hit distance is divided by the parent's x scale to give the line's local
                // length; e.g. a hit at 2 units under a parent scale of 0.5 gives 4.
                float rayDistance = hit.distance / transform.parent.transform.localScale.x;
                line.SetPosition(1, new Vector3(0, 0, rayDistance));

                // The hover check uses hitObject from the previous frame, before it is updated
                // below, so hovering lags the ray by one frame.
                if (hitObject != null && hitObject.GetComponent<MenuButton>() != null ){
                   GlobalVariables.laserOverButton = true;
                   hitObject.GetComponent<MenuButton>().hovering = true;                    
                } else {
                   GlobalVariables.laserOverButton = false;
                }
                if (hitObject != hit.transform.gameObject){
                    hitObject = hit.transform.gameObject;
                }
                
            } else
            {
                line.enabled = false;
                GlobalVariables.laserOverButton = false; 
                line.SetPosition(1, new Vector3 (0,0, 50));
                hitObject = null;
            }
        }
        else if (!laserActive && line.enabled){
            line.enabled = false;

            hitObject = null;
        }
    }

    public void ActivateLaser()
    {
        laserActive = true;
    }
    public void DeactivateLaser()
    {

        laserActive = false;
        GlobalVariables.laserOverButton = false;
    }

    public void TriggerUIButton()
    {
        if (hitObject != null && hitObject.GetComponent<MenuButton>() != null ){
            // Restores normal time before the button acts, so a button pressed while time is
            // scaled runs at full speed.
            Time.timeScale = 1f;
            hitObject.GetComponent<MenuButton>().InvokeInteractionEvent();
        } 
    }
}
