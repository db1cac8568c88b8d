/*
 * Wraps an Animator so game code can request character animations by enum instead of by trigger
 * name, and remembers the last state requested. Each enum value maps to one Animator trigger, and
 * the trigger names must match the parameters in the controller. The stored currentState is what
 * GetState reports, whatever the Animator actually does.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour {

    public Animator thisAnimator;
    public ClimbAnimationControl climbController;

    public PlayerIKController ikController;

    internal Transform thisTransform;
    
    /// <summary>
    /// Both switch methods handle every value here except TakeOff. stopIdel fires the trigger
    /// spelled "stopIdle".
    /// </summary>
    public enum AnimatorState
    {
        idle,
        walk,
        back,
        stop,
        fall,
        win,
        stopIdel,
        FlyTake,
        FlyLand,
        TakeOff,
        TurnAround,
        Hit
    }
    internal AnimatorState currentState;
    
    /// <summary>
    /// Triggers go to whichever Animator was set last, so call this before changing state if the
    /// Animator is replaced.
    /// </summary>
    public void InitializeAnimator(Animator anim)
    {
        thisAnimator = anim;
    }
    /// <summary>
    /// Uses the same mapping as ChangeAnimatorState but has no TakeOff case. Passing TakeOff here
    /// fires no trigger yet still records TakeOff as the current state.
    /// </summary>
    public void ChangeAnimatorStateOld(AnimatorState state)
    {
        switch (state)
        {
            case AnimatorState.idle:
                thisAnimator.SetTrigger("idle");
                break;
            case AnimatorState.walk:
                thisAnimator.SetTrigger("isWalking");
                break;
            case AnimatorState.back:
                thisAnimator.SetTrigger("isBack");
                break;
            case AnimatorState.stop:
                thisAnimator.SetTrigger("stop");
                break;
            case AnimatorState.fall:
                thisAnimator.SetTrigger("IsFallDown");
                break;
            case AnimatorState.win:
                thisAnimator.SetTrigger("IsWin");
                break;
            case AnimatorState.stopIdel:
                thisAnimator.SetTrigger("stopIdle");
                break;
			case AnimatorState.FlyTake:
				thisAnimator.SetTrigger("FlyTake");
				break;
			case AnimatorState.FlyLand:
				thisAnimator.SetTrigger("FlyLand");
				break;
            case AnimatorState.TurnAround:
                thisAnimator.SetTrigger("TurnAround");
                break;
            case AnimatorState.Hit:
                thisAnimator.SetTrigger("Hit");
                break;
        }
        // Set after the switch for every value, so GetState reports the requested state even when
        // no trigger matched.
        currentState = state;
    }

    /// <summary>
    /// An Animator trigger stays set until a transition uses it, so two calls before the Animator
    /// updates can leave an unused trigger that fires later.
    /// </summary>
    public void ChangeAnimatorState(AnimatorState state)
    {
        switch (state)
        {
            case AnimatorState.idle:
                thisAnimator.SetTrigger("idle");
                break;
            case AnimatorState.walk:
                thisAnimator.SetTrigger("isWalking");
                break;
            case AnimatorState.back:
                thisAnimator.SetTrigger("isBack");
                break;
            case AnimatorState.stop:
                thisAnimator.SetTrigger("stop");
                break;
            case AnimatorState.fall:
                thisAnimator.SetTrigger("IsFallDown");
                break;
            case AnimatorState.win:
                thisAnimator.SetTrigger("IsWin");
                break;
            case AnimatorState.stopIdel:
                thisAnimator.SetTrigger("stopIdle");
                break;
            case AnimatorState.FlyTake:
                thisAnimator.SetTrigger("FlyTake");
                break;
            case AnimatorState.FlyLand:
                thisAnimator.SetTrigger("FlyLand");
                break;
            case AnimatorState.TakeOff:
                thisAnimator.SetTrigger("TakeOff");
                break;
            case AnimatorState.TurnAround:
                thisAnimator.SetTrigger("TurnAround");
                break;
            case AnimatorState.Hit:
                thisAnimator.SetTrigger("Hit");
                break;
        }
        currentState = state;
    }

    /// <summary>
    /// Returns the last requested state, not one read back from the Animator.
    /// </summary>
    public AnimatorState GetState()
    {
        return currentState;
    }
}
