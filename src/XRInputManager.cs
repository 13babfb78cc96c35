/*
 * Reads one XR controller, chosen by xrNode, each frame and turns its trigger, secondary and
 * optional grip buttons into UnityEvents. Button events fire only on the frame a button goes from
 * released to pressed, found by comparing with the stored state fields. Outside menus, Start
 * strips the trigger events from the hand not holding the gun, so only one hand shoots. Trigger
 * presses while paused or with the laser over a button go to the UI event instead, and gameplay
 * presses are counted on the GameManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR;

/// <summary>
/// Concrete subclass so a float-carrying UnityEvent can be serialized and wired in the Inspector.
/// </summary>
[System.Serializable]
public class ParameterUnityEvent : UnityEvent<float>
{
}

public class XRInputManager : MonoBehaviour
{
    [SerializeField]
    public XRNode xrNode = XRNode.LeftHand;
    List<InputDevice> devices = new List<InputDevice>();
    public bool isMenu = false;
    InputDevice device;

    public bool triggerButtonState = false;
    public bool gripButtonState = false;
    public bool secondaryButtonState = false;

    public bool LogUsage;

    [Header("InputEvents")]
    public UnityEvent TriggerPressed;
    public ParameterUnityEvent TriggerChanging;
    public UnityEvent SecondaryButtonPressed;

    public UnityEvent TriggerPressed_UI;

    public bool enableGrip;

    private GameManager gameManager;

    void GetDevice()
    {
        InputDevices.GetDevicesAtXRNode(xrNode, devices);
        // With no device at the node, the default InputDevice is invalid, so OnEnable and Update
        // keep querying.
        device = devices.FirstOrDefault();
    }

    void OnEnable()
    {
        if (!device.isValid)
        {
            GetDevice();
        }


    }

    public void disableGrip()
    {
        enableGrip = false;
    }

    // Start is called before the first frame update
    void Start()
    {

        gameManager = FindObjectOfType<GameManager>();
        // initiate events
        if(TriggerChanging == null)
            TriggerChanging = new ParameterUnityEvent();

        if(!isMenu)
        {
            // The gun hand comes from GlobalVariables.gunRight; nulling the events on the other
            // hand also silences its UI trigger path, which sits inside the same null check.
            if (GlobalVariables.gunRight == false && xrNode == XRNode.RightHand)
            {
                TriggerPressed = null;
                TriggerChanging = null;
            }

            if (GlobalVariables.gunRight == true && xrNode == XRNode.LeftHand)
            {
                TriggerPressed = null;
                TriggerChanging = null;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!device.isValid)
        {
            GetDevice();
        }

        // bool state initialisation for states
        bool triggerDown = false;
        bool secondaryDown = false;
        bool gripDown = false;

        #region ButtonStates

        // Trigger Button States
        bool TriggerButtonValue = false;
        // A failed read counts as released. Example: released, pressed, pressed over three frames
        // invokes once, on the second frame.
        TriggerButtonValue = device.TryGetFeatureValue(CommonUsages.triggerButton, out triggerDown) ? triggerDown : false;

        

        if (TriggerButtonValue != triggerButtonState)
        {
            if (TriggerButtonValue == true)
            {
                
                if (TriggerPressed != null)
                {
                    Debug.Log(GlobalVariables.gamePaused);
                    if(GlobalVariables.gamePaused || GlobalVariables.laserOverButton)
                    {
                        TriggerPressed_UI.Invoke();
                    } else
                    {
                        TriggerPressed.Invoke();
                        // Only gameplay trigger presses are counted; grip presses below are not.
                        gameManager.projectilesFired += 1;
                    }

                    
                }
            }
            triggerButtonState = TriggerButtonValue;
        }

        // Float Trigger Values
        float triggerFloatValue = 0;
        if (device.TryGetFeatureValue(CommonUsages.trigger, out triggerFloatValue))
        {
            if (LogUsage)
                Debug.Log(triggerFloatValue);
            // The analog value is forwarded every frame the device reports it, not only on change.
            if (TriggerChanging != null)
                TriggerChanging.Invoke(triggerFloatValue);
        }

        // Fire SecondaryButton Event
        bool SecondaryButtonValue = false;

        SecondaryButtonValue = device.TryGetFeatureValue(CommonUsages.secondaryButton, out secondaryDown) ? secondaryDown : false;

        if (SecondaryButtonValue != secondaryButtonState)
        {
            if (SecondaryButtonValue == true)
            {
                if (SecondaryButtonPressed != null)
                    SecondaryButtonPressed.Invoke();
            }
            secondaryButtonState = SecondaryButtonValue;
        }

        //Button Grip press
        if (enableGrip){
            bool GripButtonValue = false;
            // Grip acts as a second fire button with no UI routing; its state is tracked only
            // while grip is enabled.
            GripButtonValue = device.TryGetFeatureValue(CommonUsages.gripButton, out gripDown) ? gripDown : false;
            if (GripButtonValue != gripButtonState)
            {
                if (GripButtonValue == true)
                {
                    if (TriggerPressed != null)
                    {
                        Debug.Log(GlobalVariables.gamePaused);
                        if (!GlobalVariables.gamePaused && !GlobalVariables.laserOverButton)
                        {
                           TriggerPressed.Invoke();
                            
                        }


                    }
                }
                gripButtonState = GripButtonValue;
            }
        }




        #endregion
    }


}
