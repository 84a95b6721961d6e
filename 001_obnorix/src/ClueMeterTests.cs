/*
 * Plays clue meter animations by firing named triggers on a single Animator; each public method
 * sets exactly one trigger and keeps no other state, so the Animator controller's transitions
 * decide what is shown.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// This is for the clue meter art
/// </summary>
public class ClueMeterTests : MonoBehaviour
{
    private const string SHAKE = "ShowShake";
    private const string SHAKE_VIDEO = "ShowShakeVideo";
    private const string PRESS = "ShowPress";
    private const string SHOW_VIDEO_ICON = "ShowVideoIcon";
    private const string PRESS_VIDEO = "ShowPressVideo";
    private const string NEW_CLUE = "ShowNewClue";
    private const string INACTIVE = "ShowInactive";
    private const string SHOW_CLUE = "ShowClue";
    /// <summary>
    /// Must be assigned before any method is called, since every method uses it without a null
    /// check.
    /// </summary>
    public Animator clueMeterAnimator;

    public void PlayShake()
    {
        clueMeterAnimator.SetTrigger(SHAKE);
    }

    public void PlayVideo()
    {
        clueMeterAnimator.SetTrigger(SHAKE_VIDEO);
    }

    public void Press()
    {
        clueMeterAnimator.SetTrigger(PRESS);
    }

    public void PlayVideoIcon()
    {
        clueMeterAnimator.SetTrigger(SHOW_VIDEO_ICON);
    }

    public void PlayPressVideoIcon()
    {
        clueMeterAnimator.SetTrigger(PRESS_VIDEO);
    }

    public void PlayInactive()
    {
        clueMeterAnimator.SetTrigger(INACTIVE);
    }

    public void PlayShowClue()
    {
        clueMeterAnimator.SetTrigger(SHOW_CLUE);
    }

    public void PlayShowTutorial()
    {
        // Literal trigger name; it must match a trigger parameter in the controller exactly.
        clueMeterAnimator.SetTrigger("ShakeForTutorial");
    }

    public void PlayNewClue()
    {
        clueMeterAnimator.SetTrigger(NEW_CLUE);
    }
}
