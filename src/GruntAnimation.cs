/*
 * Animates the grunt piece when it lands on a snake or ladder. Either override saves the
 * controller and runs a coroutine toward wayPoints[snlTargetPosition - 1], the target square being
 * counted from 1. Each coroutine triggers the opening clip, pauses (1.1 seconds for snakes, 2.13
 * for ladders), triggers the middle clip and moves the piece in a straight line; the ladder one
 * also fires LadderOver. Only after the move does it set currentStairPosition and call ChangeTurn.
 */
using System.Collections;
using UnityEngine;


public class GruntAnimation : BoardCharacterAnimationBase
{
    public override void StartLaddernAimation(PlayerControl controler)
    {
        playerControl = controler;
        StartCoroutine(StartLadderAnimationCorotine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));
    }

    public override void StartSnakeAnimation(PlayerControl controler)
    {
        playerControl = controler;
        StartCoroutine(StartSnakeAnimationCoroutine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));
    }

    private IEnumerator StartSnakeAnimationCoroutine(Transform player, Vector3 target)
    {
        // Duration is 1 plus a fifth of the drop; from square 27 to 7 that is 1 + 20/5 = 5
        // seconds.
        float timeToClimbLadder = 1 + (playerControl.currentStairPosition - playerControl.snlTargetPosition) / 5;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("SnakeStart");
        yield return new WaitForSeconds(1.1f);

        config.animator.SetTrigger("SnakeMid");

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            // LookRotation points along the move; the extra half turn about local up leaves the
            // grunt facing away from where it is heading.
            player.Rotate(new Vector3(0f, 180f, 0f));
            yield return 0;
        }

        playerControl.currentStairPosition = playerControl.snlTargetPosition;

        ChangeTurn();
    }


    private IEnumerator StartLadderAnimationCorotine(Transform player, Vector3 target)
    {
        // Climb time is 1 plus a tenth of the squares gained, so a 10-square ladder takes 2
        // seconds.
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
            // Lerp clamps i, so the piece ends exactly on the waypoint.
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            yield return 0;
        }

        // The square is recorded before ChangeTurn so the next turn starts from the new position.
        playerControl.currentStairPosition = playerControl.snlTargetPosition;
        config.animator.SetTrigger("LadderOver");
        ChangeTurn();
    }
}
