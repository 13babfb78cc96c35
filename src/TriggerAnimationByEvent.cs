/*
 * Lets other callers fire one of two inspector-assigned UnityEvents through TriggerEvent1 and
 * TriggerEvent2.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerAnimationByEvent : MonoBehaviour
{
    public UnityEvent Event1ToTrigger;

    public UnityEvent Event2ToTrigger;

    public void TriggerEvent1()
    {
        Event1ToTrigger.Invoke();
    }
    public void TriggerEvent2()
    {
        Event2ToTrigger.Invoke();
    }

}
