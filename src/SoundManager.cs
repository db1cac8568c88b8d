/*
 * Plays and stops named audio clips through AudioController, with one method per game event. Other
 * scripts reach it through the static soundInstance set in Awake. Music methods switch the music
 * track and parent the returned AudioObject under this object. Positional effects give
 * AudioController a Transform. Looping effects such as ladder spark, teleport, tower, helicopter,
 * wings and shield each have a matching Stop method.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager soundInstance;
    public Transform thunderParent;
    public AudioObject cameraAudioObject;

    private void Awake()
    {
        soundInstance = this;
    }

    void Start () {
	}
	
	void LateUpdate () {
		
	}

    /// <summary>
    /// DarkAmbient is stopped before the menu music starts. PlayGamePlayMusic is the only method
    /// that starts it.
    /// </summary>
    public void PlayAsBackGroundMusic()
    {
        AudioController.Stop("DarkAmbient");
        AudioObject a = AudioController.PlayMusic("MenuMusic");
        // The null check skips reparenting when PlayMusic returns null.
        if (a != null)
            a.transform.SetParent(transform);

    }

    public void PlayGamePlayMusic()
    {
        AudioObject a =  AudioController.PlayMusic("GameplayMusic");
        if (a != null)
            a.transform.SetParent(transform);
        // Ambient layer played alongside the gameplay music, under this transform.
        AudioController.Play("DarkAmbient", transform);
    }

    public void PlayLoadingMusic()
    {
        AudioController.Stop("DarkAmbient");
        AudioObject a = AudioController.PlayMusic("Loading");
        if (a != null)
            a.transform.SetParent(transform);
    }

    public void PlayUIWoosh()
    {
        AudioController.Play("Whip");
    }

    public void PlayBeginOfEnd()
    {
        AudioController.Play("BeginOfEnd") ;
    }

    public void StopBeginOfEnd()
    {
        AudioController.Stop("BeginOfEnd", 1);
    }

    public void PlayScoreRumble()
    {
        AudioController.Play("ScoreRumble") ;
    }
    
    /// <summary>
    /// Moves the shared thunderParent to the target's position and plays the warp there. Repeated
    /// calls therefore reposition one object instead of using each target directly.
    /// </summary>
    public void PlaySciFiWrap(Transform position)
    {
        thunderParent.position = position.position;
        AudioController.Play("SciFiWarp",thunderParent) ;
    }
    public void PlayLevelUp()
    {
        AudioController.Play("LevelUp");
    }
    
    public void SnakeHiss(Transform snakeTransform)
    {
        AudioController.Play("SnakeEntry", snakeTransform);
    }

    
    public void SnakeDrag(Transform snakeTransform)
    {
        AudioController.Play("SnakeDrag", snakeTransform);;
    }

    /// <summary>
    /// A ladder end spark also plays the warp sound at the same ladder.
    /// </summary>
    public void LadderStartEndSpark(Transform ladder)
    {
        AudioController.Play("LadderSpark", ladder);
        PlaySciFiWrap(ladder);
    }

    public void LadderSparkLoop(Transform ladder)
    {
        AudioController.Play("LadderSparkLoop", ladder);
    }

    public void StopLadderSpark()
    {
        AudioController.Stop("LadderSparkLoop");
    }

    public void TeleportLoop(Transform ladder)
    {
        AudioController.Play("TeleportLoop", ladder);
    }

    public void StopTelepotyLoop()
    {
        AudioController.Stop("TeleportLoop");
    }

    public void LadderMoveEffects(Transform ladder)
    {
        AudioController.Play("LadderExtremeZoom", ladder);
    }

    public void TowerEffectLoopable()
    {
        AudioController.Play("TowerLoop");
    } 
    
    public void StopTowerEffectLoopable()
    {
        AudioController.Stop("TowerLoop");
    }




    public void PlayHelicopterSound()
    {
        AudioController.Play("Helicopter");
    }

    public void StopHelicopterSound()
    {
        AudioController.Stop("Helicopter");
    }

    public void PlayWingSound()
    {
        AudioController.Play("Wings");
    }

    public void StopWingSound()
    {
        AudioController.Stop("Wings");
    }

    public void PlayShieldSound()
    {
        AudioController.Play("Shield");
    }    
    
    public void StopShieldSound()
    {
        AudioController.Stop("Shield");
    }



    public void PlayJumpLandSound()
    {
        AudioController.Play("JumpLand");
    }

    public void DoorOpen(Transform door)
    {
        AudioController.Play("DoorOpen", door);
    }
    
    public void DoorClose(Transform door)
    {
        AudioController.Play("DoorClose", door);
    }

    public void LeftFoot(Transform follow)
    {
        AudioController.Play("LeftFoot", follow);   
    }

    public void RightFoot(Transform follow)
    {
        AudioController.Play("RightFoot", follow);
    }

    /// <summary>
    /// isSmall selects the smaller scream clip instead of the scared one.
    /// </summary>
    public void Scared(Transform boy, bool isSmall)
    {
        if(isSmall)
            AudioController.Play("ScreamSmall", boy);
        else
            AudioController.Play("Scared", boy);
    }

    public void FallImpact()
    {
        AudioController.Play("FallImpact");
    }

    /// <summary>
    /// Each dice impact also starts the torque whip sound.
    /// </summary>
    public void DiceImpact(Transform dice)
    {
        AudioController.Play("DiceImpact",dice);
        PlayTorqueWhip(dice);
    }

    public void DiceSwipe()
    {
        AudioController.Play("Swipe");
    }

    /// <summary>
    /// The AudioObject returned by Play is handed to Dice.Instance, so the dice holds the most
    /// recent whip sound.
    /// </summary>
    public void PlayTorqueWhip(Transform dice)
    {
        Dice.Instance.SetAudioObject(AudioController.Play("PlayTorqueWhip", dice));
    }
    
    public void PlayNextClick()
    {
        AudioController.Play("NextButton");
    }
    
    public void PlayPrevClick()
    {
        Debug.Log("Back Button");
        AudioController.Play("PrevButton");
    }
}
