/*
 * Exposes two inspector events for a countdown. One second after Start it fires
 * StartCountdownEvent, and CountdownFinishedEvent fires only when another caller uses
 * CountdownFinished.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class CountdownScript : MonoBehaviour
{
    public UnityEvent StartCountdownEvent;
    public UnityEvent CountdownFinishedEvent;

    /// <summary>
    /// Creates empty events when none were assigned, so the Invoke calls below never run on null.
    /// </summary>
    private void Awake()
    {
        if (StartCountdownEvent == null)
        {
            StartCountdownEvent = new UnityEvent();
        }
        if (CountdownFinishedEvent == null)
        {
            CountdownFinishedEvent = new UnityEvent();
        }
    }

    void Start()
    {
        StartCoroutine(WaitUntilCountdown());
    }

    private IEnumerator WaitUntilCountdown()
    {
        yield return new WaitForSeconds(1f);
        StartCountdown();
    }

    public void StartCountdown()
    {
        StartCountdownEvent.Invoke();
    }

    public void CountdownFinished()
    {
        CountdownFinishedEvent.Invoke();
    }
}
