/*
 * Controls one hand that can take up the gun or the mask object; PickupGun and PickupMNS do
 * nothing while either flag is set. Start records each object's local in-hand pose. A pickup
 * coroutine teleports the object to its world pickup point and eases it back to that stored pose
 * over a time proportional to distance. Trigger input goes to GunScript while the gun is active
 * and shown, otherwise to the hand animator. RemoveMNS stops running coroutines, destroys the mask
 * object and restores the hand.
 */
using System.Collections;
using UnityEngine;

public class MenuHandController : MonoBehaviour
{
    public bool gunActive, mnsActive;

    public MenuHandController otherHand;

    public Animator handAnimator;

    public GameObject GunObject;

    public GunScript gunScript;

    public GameObject MNSObject;

    public bool DebugPickup;

    public float SecondPerUnit= 1f;

    /// <summary>
    /// In-hand poses are local to the parent and are captured in Start, before any pickup moves the
    /// objects.
    /// </summary>
    private Vector3 gunInHandPosition;
    private Quaternion gunInHandRotation;
    public GameObject gunPickup;

    private Vector3 gunPickupPosition;
    private Quaternion gunPickupRotation;

    private Vector3 mnsInHandPosition;
    private Quaternion mnsInHandRotation;
    public GameObject mnsPickup;

    private Vector3 mnsPickupPosition;
    private Quaternion mnsPickupRotation;

    public AnimationCurve animCurve_Position, animCurve_Rotation;

    // Start is called before the first frame update
    void Start()
    {
        gunInHandPosition = GunObject.transform.localPosition;
        gunInHandRotation = GunObject.transform.localRotation;
        mnsInHandPosition = MNSObject.transform.localPosition;
        mnsInHandRotation = MNSObject.transform.localRotation;
        gunScript = GunObject.GetComponent<GunScript>();

    }

    void Update()
    {
        if(DebugPickup){
            DebugPickup = false;
            StartCoroutine(MoveGunToHand());
        }
    }

    /// <summary>
    /// The coroutine's first step runs at once, placing the gun at the pickup point before it is
    /// shown.
    /// </summary>
    public void PickupGun(){
        if(!gunActive && !mnsActive){
           StartCoroutine(MoveGunToHand());
            GunObject.SetActive(true);
            gunActive = true;
            handAnimator.SetTrigger("pickUpGun");
        }
    }
    public void PickupMNS(){
        if(!gunActive && !mnsActive){
            StartCoroutine(MoveMNSToHand());
            MNSObject.SetActive(true);
            mnsActive = true;
            handAnimator.SetTrigger("hideHand");
        }
    }

    /// <summary>
    /// gunScript comes from GunObject in Start; all three checks must hold before a shot is fired.
    /// </summary>
    public void TriggerPressed(){
        if(gunActive && gunScript!=null && GunObject.activeSelf){
            gunScript.FireProjectile();
        }
    }

    public void TriggerChanged(float value){
      if(gunActive && gunScript!=null && GunObject.activeSelf){
          gunScript.TriggerChanged(value);
      }  else{
          handAnimator.SetFloat("triggerDown", value);
      }
      
    }

    public void MoveGun(){
        StartCoroutine(MoveGunToHand());
    }

    /// <summary>
    /// The distance is measured before the teleport, from the pickup point to the gun's current
    /// spot; at 2 units with SecondPerUnit 1 the move takes about 2 seconds.
    /// </summary>
    IEnumerator MoveGunToHand()
    {
         gunPickupPosition = gunPickup.transform.position;
         gunPickupRotation = gunPickup.transform.rotation;
        float duration = Vector3.Distance(gunPickupPosition,GunObject.transform.position)* SecondPerUnit;

         GunObject.transform.position = gunPickupPosition;
        GunObject.transform.rotation = gunPickupRotation;

        

        // The start pose is read in local space only after the world-space teleport, so the blend
        // begins at the pickup point expressed relative to the parent.
        Vector3 startPosition= GunObject.transform.localPosition;
        Quaternion startRotation = GunObject.transform.localRotation;

        float journey = 0f;
        // The loop runs while journey is at most duration, so at least one step runs and the last
        // step evaluates both curves at 1; LerpUnclamped lets curve values outside 0 to 1
        // overshoot the pose.
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;
            float percent = Mathf.Clamp01(journey / duration);

             float posValue = animCurve_Position.Evaluate(percent);
            float rotValue = animCurve_Rotation.Evaluate(percent);

            GunObject.transform.localPosition = Vector3.LerpUnclamped(startPosition,gunInHandPosition , posValue);
            GunObject.transform.localRotation = Quaternion.LerpUnclamped (startRotation,gunInHandRotation , rotValue);
            yield return null;
        }
    }

    IEnumerator MoveMNSToHand()
    {
         mnsPickupPosition = mnsPickup.transform.position;
         mnsPickupRotation = mnsPickup.transform.rotation;
        // Uses the same timing and easing as the gun move, with the mask's poses and the shared
        // curves.
        float duration = Vector3.Distance(mnsPickupPosition,MNSObject.transform.position)* SecondPerUnit;

         MNSObject.transform.position = mnsPickupPosition;
        MNSObject.transform.rotation = mnsPickupRotation;

        

        Vector3 startPosition= MNSObject.transform.localPosition;
        Quaternion startRotation = MNSObject.transform.localRotation;

        float journey = 0f;
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;
            float percent = Mathf.Clamp01(journey / duration);

             float posValue = animCurve_Position.Evaluate(percent);
            float rotValue = animCurve_Rotation.Evaluate(percent);

            MNSObject.transform.localPosition = Vector3.LerpUnclamped(startPosition,mnsInHandPosition , posValue);
            MNSObject.transform.localRotation = Quaternion.LerpUnclamped (startRotation,mnsInHandRotation , rotValue);
            yield return null;
        }
    }

    /// <summary>
    /// StopAllCoroutines also ends a gun move still running on this hand; the hand is shown again
    /// only if the mask was held.
    /// </summary>
    public void RemoveMNS(){
        StopAllCoroutines();
        Destroy(MNSObject);
        if(mnsActive){
            handAnimator.SetTrigger("showHand");
            mnsActive = false;
        }

    }
}
