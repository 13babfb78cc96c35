/*
 * Invokes the assigned start event when pressed, then disables its collider; Start creates an
 * empty event if none was assigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class StartButton : MonoBehaviour
{
    Collider col;

    public UnityEvent StartButtonEvent;

    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<Collider>();
        if (StartButtonEvent == null)
            StartButtonEvent = new UnityEvent();
    }

    public void StartGame()
    {
        StartButtonEvent.Invoke();
        col.enabled = false;
    }
}
