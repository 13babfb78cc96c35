/*
 * Drives the gun display: an eight-digit score copied from GlobalVariables.score, and three fill
 * images that show how many masks remain. UpdateUI gives the highest active image activeMaskState,
 * keeps the images below it full, and marks an image that has just been emptied as -1. SetDisplay
 * then fires the hit trigger on the parent Animator of each changed image, turns -1 into 0 and
 * applies the fills. Setting DebugUpdate runs UpdateUI once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GunDisplayScript : MonoBehaviour
{
    public int activeMasks = 3;
    public float activeMaskState = 1f;

    public Image MNS_1;
    public Image MNS_2;
    public Image MNS_3;

    private float MNS_1_state = 1f;
    private float MNS_2_state = 1f;
    private float MNS_3_state = 1f;

    public AnimationCurve animationCurve;

    public TextMeshPro scoreDisplay;

    public AudioSource displayAudio;

    public bool DebugUpdate;


    void Start()
    {
        scoreDisplay.text = "00000000";
    }

    public void UpdateScore()
    {
        scoreDisplay.text = GlobalVariables.score.ToString("00000000");
    }

    private void Update()
    {
        if (DebugUpdate){
            DebugUpdate = false;
            UpdateUI();
        }
    }

    public void UpdateUI(){
        
        if (activeMasks == 3){
            MNS_1_state = 1f;
            MNS_2_state = 1f;
            MNS_3_state = activeMaskState;
        } else if (activeMasks == 2){
            MNS_1_state = 1f;
            MNS_2_state = activeMaskState;
            // -1 marks an image that still showed fill and now drops out, so its hit animation
            // plays once; an image already at 0 stays 0 with no animation.
            MNS_3_state = MNS_3_state > 0f ? -1f : 0f;
        } else if (activeMasks == 1){
            MNS_1_state = activeMaskState;
            MNS_2_state = MNS_2_state > 0f ? -1f : 0f;
            MNS_3_state = 0f;
        } else {
            MNS_1_state = MNS_1_state > 0f ? -1f : 0f;
            MNS_2_state = 0;
            MNS_3_state = 0f;
        }

        SetDisplay();
    }

    private void SetDisplay(){


        // An image also gets the trigger when it is the highest active one and not full; e.g.
        // activeMasks 3 with activeMaskState 0.5 triggers the third image.
        if ((MNS_3_state != 1f && activeMasks == 3 ) || MNS_3_state == -1) MNS_3.transform.parent.GetComponent<Animator>().SetTrigger("hit");
        if ((MNS_2_state != 1f && activeMasks == 2 ) || MNS_2_state == -1) MNS_2.transform.parent.GetComponent<Animator>().SetTrigger("hit");
        if ((MNS_1_state != 1f && activeMasks == 1 ) || MNS_1_state == -1)  MNS_1.transform.parent.GetComponent<Animator>().SetTrigger("hit");

        if (MNS_1_state == -1f){
            MNS_1_state = 0f;
        }

        if (MNS_2_state == -1f){
            MNS_2_state = 0f;
        }

        if (MNS_3_state == -1f){
            MNS_3_state = 0f;
        }

        MNS_1.fillAmount = MNS_1_state;   
        MNS_2.fillAmount = MNS_2_state;   
        MNS_3.fillAmount = MNS_3_state;   
    }

    public void PlaySound(){

        displayAudio.Play();

    }

}
