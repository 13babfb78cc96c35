/*
 * Switches the symbol Animator straight into correctPose or incorrectPose, and fades out through
 * the fadeOut trigger instead.
 */
using UnityEngine;

public class TutorialSymbolSwitcher : MonoBehaviour
{
    public Animator symbolAnimator;

    public void correctIn()
    {
        symbolAnimator.Play("correctPose");
    }

    public void incorrectIn()
    {
        symbolAnimator.Play("incorrectPose");
    }

    public void symbolOut()
    {
        symbolAnimator.SetTrigger("fadeOut");
    }
}
