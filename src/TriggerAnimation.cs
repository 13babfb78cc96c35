/*
 * Parameterless public wrappers that raise the Inspector-assigned SpawnGun and SpawnMNS events.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerAnimation : MonoBehaviour
{
    public UnityEvent SpawnGun;
    public UnityEvent SpawnMNS;

    public void InvokeSpawnGun()
    {
        SpawnGun.Invoke();
    }

    public void InvokeSpawnMNS()
    {
        SpawnMNS.Invoke();
    }

}
