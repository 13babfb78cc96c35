/*
 * Provides shared setup and helpers for the scene tests. Each test gets a StandIn reset, a fixed
 * random seed, reset GlobalVariables, registered scenes and two connected controllers, and fails
 * at disposal if StandIn collected errors. The helpers find objects by name, press a trigger over
 * four steps, and aim and shoot with whichever hand GlobalVariables marks as the gun hand.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from the stand-in's reset, with the example's scenes registered.</summary>
public abstract class TestBase : IDisposable
{
    protected readonly XRController left, right;

    protected TestBase()
    {
        StandIn.Reset();
        // A fixed seed makes random picks repeat from run to run.
        UnityEngine.Random.InitState(3);
        // GlobalVariables are static and outlive a test, so they are reset here; the assembly runs
        // tests one at a time for the same shared state.
        GlobalVariables.score = 0;
        GlobalVariables.gamePaused = false;
        GlobalVariables.laserOverButton = false;
        GlobalVariables.gunRight = true;
        Scenes.Register();
        left = InputDevices.Connect(XRNode.LeftHand);
        right = InputDevices.Connect(XRNode.RightHand);
    }

    /// <summary>
    /// Fails the test if StandIn collected any errors while it ran.
    /// </summary>
    public void Dispose() => Assert.Empty(StandIn.Errors);

    protected static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Throws if no object has the name, where Find returns null instead.
    /// </summary>
    protected static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    protected static T Any<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static void Press(XRController controller)
    {
        // The trigger is held for two steps and released for two, so one press registers once.
        controller.triggerButton = true;
        StandIn.Step(2);
        controller.triggerButton = false;
        StandIn.Step(2);
    }

    /// <summary>Aims the gun hand at a point and presses its trigger, then lets the shot fly.</summary>
    protected void Shoot(Vector3 at, float flight = 1.5f)
    {
        Transform hand = Find(GlobalVariables.gunRight ? "RightHandAnchor" : "LeftHandAnchor").transform;
        hand.LookAt(at);
        Press(GlobalVariables.gunRight ? right : left);
        StandIn.Run(flight);
    }

    protected static Vector3 Head(string virus) => Find(virus).transform.Find("CharacterHead").position;

    protected static void Ride() => Find("Countdown").SendMessage("CountdownFinished");

    /// <summary>
    /// Only objects tagged Untagged are counted, matched by exact name such as "Projectile(Clone)".
    /// </summary>
    protected static GameObject[] Named(string name) => GameObject.FindGameObjectsWithTag("Untagged").Where(o => o.name == name).ToArray();

    protected static int Count(string name) => Named(name).Length;
}
