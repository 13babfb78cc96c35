/*
 * Exposes interaction and hover events that other scripts fire, and enlarges the button while
 * hovering is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class MenuButton : MonoBehaviour
{
    public float hoverScale = 1.1f;

    public UnityEvent  InteractionEvent,HoverEvent;

    public bool hovering;

    public void InvokeInteractionEvent(){
        InteractionEvent.Invoke();
    }

    public void InvokeHoverEvent(){
        HoverEvent.Invoke();
    }

    /// <summary>
    /// Update clears hovering after scaling, so the button shrinks back next frame unless hovering
    /// is set again.
    /// </summary>
    void Update(){
        if(hovering){
            transform.localScale = new Vector3(hoverScale,hoverScale,hoverScale);
            hovering = false;
        } else {
            transform.localScale = Vector3.one;
        }
    }

}
