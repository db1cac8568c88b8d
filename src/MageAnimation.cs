/*
 * Animates the mage piece on snakes and ladders. The snake path slides the mage straight to
 * wayPoints[snlTargetPosition - 1] after a 1.2 second start clip, facing away from the move. The
 * ladder path fires LadderStart, waits 2.1 seconds, fires LadderOver, shrinks the mage from scale
 * 1.7 to 0.01, waits 3 seconds, moves it to the target, grows it back to 1.7, and fires LadderOver
 * again before updating currentStairPosition and calling ChangeTurn.
 */
using System.Collections;
using UnityEngine;


public class MageAnimation : BoardCharacterAnimationBase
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
        // A 20-square drop gives 1 + 20/5 = 5 seconds, so rate is 0.2 per second.
        float timeToClimbLadder = 1 + (playerControl.currentStairPosition - playerControl.snlTargetPosition) / 5;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("SnakeStart");
        yield return new WaitForSeconds(1.2f);

        config.animator.SetTrigger("SnakeMid");

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            // The half turn about local up leaves the mage facing away from the slide.
            player.Rotate(new Vector3(0f, 180f, 0f));
            yield return 0;
        }

        playerControl.currentStairPosition = playerControl.snlTargetPosition;

        ChangeTurn();
    }

    private IEnumerator StartLadderAnimationCorotine(Transform player, Vector3 target)
    {
        // A 20-square climb gives 1 + 20/10 = 3 seconds.
        float timeToClimbLadder = 1 + (playerControl.snlTargetPosition - playerControl.currentStairPosition) / 10;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("LadderStart");
        yield return new WaitForSeconds(2.1f);
        config.animator.SetTrigger("LadderOver");

        while (i < 1)
        {
            // The factor 100 makes each scale change take a hundredth of the ladder time: at 3
            // seconds the shrink lasts about 0.03 seconds, a frame or two.
            i += rate * Time.deltaTime * 100f;
            player.localScale = Vector3.Lerp(Vector3.one * 1.7f, Vector3.one * 0.01f, i);
            yield return 0;
        }
        yield return new WaitForSeconds(3f);
        // The position jump happens while the scale is 0.01.
        player.position = toPos;

        // i is reset because the first loop left it at 1 or just above.
        i = 0;
        while (i < 1)
        {
            i += rate * Time.deltaTime * 100f;
            player.localScale = Vector3.Lerp(Vector3.one * 0.01f, Vector3.one * 1.7f, i);
            yield return 0;
        }

        // Square recorded before ChangeTurn so the next turn starts from the new waypoint.
        playerControl.currentStairPosition = playerControl.snlTargetPosition;
        config.animator.SetTrigger("LadderOver");
        ChangeTurn();
    }
}
