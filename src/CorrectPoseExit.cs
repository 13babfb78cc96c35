/*
 * An Animator state behaviour with no overrides, so it adds nothing.
 */
using UnityEngine;

public class CorrectPoseExit : StateMachineBehaviour
{
}
