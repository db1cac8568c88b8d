/*
 * Receives animation events for a climbing character. It sets climbing and fallen flags, passes
 * footstep sounds to the sound manager and moves one dust particle system to whichever foot
 * landed. It also slows or restores the time scale around a fall.
 */
using UnityEngine;

public class ClimbAnimationControl : MonoBehaviour
{

    public bool IsClimbing = false;
    public bool IsFallen = false;
    public ParticleSystem footStepDust;
    public Transform leftFootPoint;
    public Transform rightFootPoint;
    public void OnClimb()
    {
        IsClimbing = true;
    }

    public void OnDismount()
    {
        IsClimbing = false;
    }

    public void OnFallDown()
    {
        IsFallen = true;
    }

    public void leftFoot()
    {

        SoundManager.soundInstance.LeftFoot(transform);
    }
    void PlayLeftDelayed()
    {
        // One shared dust system is moved to the foot before it replays, so a later call for the
        // other foot pulls it away from the first.
        footStepDust.transform.position=leftFootPoint.position;
        footStepDust.Play();

    }
    void PlayRightDelayed()
    {
        footStepDust.transform.position = rightFootPoint.position;
        footStepDust.Play();
    }
    public void rightFoot()
    {
        SoundManager.soundInstance.RightFoot(transform);
    }

    /// <summary>
    /// Slows the game to a tenth of normal speed.
    /// </summary>
    public void SlowDownTime()
    {
        Time.timeScale = 0.1f;
    }

    public void ResetTime()
    {
        // Restores the speed chosen by the game manager's current speed index rather than simply
        // 1.
        Time.timeScale = GameManager.Instance.gameSpeeds[GameManager.Instance.currentGameSpeedIndex];
    }

    public void PlayDust()
    {

        AnimationController.instance.boyFallParticles.transform.position=GameManager.Instance.currentPlayer.thisTransform.position;
        AnimationController.instance.boyFallParticles.SetActive(true);
        
    }
    public void Scream()
    {
        SoundManager.soundInstance.DoorClose(transform);
        SoundManager.soundInstance.Scared(transform, true);
    }
    
}
