/*
 * Plays the crossbowman's board moves for ladder and snake squares. Each public entry point stores
 * the PlayerControl and starts a coroutine aimed at the waypoint of snlTargetPosition. The
 * coroutine fires the start trigger, waits for that clip, fires the middle trigger, then slides
 * the character in a straight line to the waypoint. Afterwards it copies snlTargetPosition into
 * currentStairPosition and calls ChangeTurn.
 */
using System.Collections;
using UnityEngine;
public class CrossBowmanBoardAnimation : BoardCharacterAnimationBase
{
    public override void StartLaddernAimation(PlayerControl controler)
    {
        playerControl = controler;
        // Squares are counted from 1, so square 1 maps to wayPoints[0].
        StartCoroutine(StartLadderAnimationCoroutine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));
    }

    public override void StartSnakeAnimation(PlayerControl controler)
    {
        playerControl = controler;
        StartCoroutine(StartSnakeAnimationCoroutine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));
    }

    private IEnumerator StartSnakeAnimationCoroutine(Transform player, Vector3 target)
    {
        // Slide time grows with the number of squares fallen: a 20-square drop gives 1 + 20/5 = 5
        // seconds, so rate is 0.2 per second.
        float timeToClimbLadder = 1 + (playerControl.currentStairPosition - playerControl.snlTargetPosition) / 5;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("SnakeStart");
        yield return new WaitForSeconds(2.13f);

        config.animator.SetTrigger("SnakeMid");

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            // The half turn about the local up axis leaves the character facing away from the
            // direction it slides.
            player.Rotate(new Vector3(0f, 180f, 0f));
            yield return 0;
        }

        // The stored square is updated before ChangeTurn, so the new position is already in place
        // when the turn passes.
        playerControl.currentStairPosition = playerControl.snlTargetPosition;

        ChangeTurn();
    }


    private IEnumerator StartLadderAnimationCoroutine(Transform player, Vector3 target)
    {
        // Ladders divide by 10 instead of 5: a 20-square climb takes 1 + 20/10 = 3 seconds.
        float timeToClimbLadder = 1 + (playerControl.snlTargetPosition - playerControl.currentStairPosition) / 10;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);


        config.animator.SetTrigger("LadderStart");
        yield return new WaitForSeconds(2.13f);
        config.animator.SetTrigger("LadderMid");

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            // Vector3.Lerp clamps its factor, so the last frame lands exactly on the target even
            // when i overshoots 1.
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            yield return 0;
        }

        playerControl.currentStairPosition = playerControl.snlTargetPosition;
        config.animator.SetTrigger("LadderOver");
        ChangeTurn();
    }
}
