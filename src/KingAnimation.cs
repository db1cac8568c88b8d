/*
 * Animates the king piece on snakes and ladders. The snake path matches the other pieces: start
 * trigger, a 0.35 second pause, middle trigger, then a straight slide to
 * wayPoints[snlTargetPosition - 1] while facing away from the move. The ladder path swaps the
 * skinned mesh onto the dissol material, raises its _Level property from 0 toward 1, teleports the
 * king to the target, lowers _Level again, fires LadderOver and restores the saved material before
 * ChangeTurn.
 */
using System.Collections;
using UnityEngine;


public class KingAnimation : BoardCharacterAnimationBase
{
    public SkinnedMeshRenderer skinRenderer;
    public Material dissol;
    /// <summary>
    /// Material in use before a ladder move; saved in StartLaddernAimation and put back at the end
    /// of the ladder coroutine.
    /// </summary>
    private Material originle;
    public override void StartLaddernAimation(PlayerControl controler)
    {
        playerControl = controler;
        originle = skinRenderer.material;
        skinRenderer.material = dissol;
        StartCoroutine(StartLadderAnimationCorotine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));
    }

    public override void StartSnakeAnimation(PlayerControl controler)
    {
        playerControl = controler;
        StartCoroutine(StartSnakeAnimationCoroutine(transform, BoardView.instace.wayPoints[playerControl.snlTargetPosition - 1].position));

    }

    private IEnumerator StartSnakeAnimationCoroutine(Transform player, Vector3 target)
    {
        // A 20-square drop gives 1 + 20/5 = 5 seconds of sliding.
        float timeToClimbLadder = 1 + (playerControl.currentStairPosition - playerControl.snlTargetPosition) / 5;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("SnakeStart");
        yield return new WaitForSeconds(0.35f);

        config.animator.SetTrigger("SnakeMid");

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = toRot;
            // The extra 180 degree turn about local up makes the king face away from its direction
            // of travel.
            player.Rotate(new Vector3(0f, 180f, 0f));
            yield return 0;
        }

        playerControl.currentStairPosition = playerControl.snlTargetPosition;

        ChangeTurn();
    }

    private IEnumerator StartLadderAnimationCorotine(Transform player, Vector3 target)
    {
        // Ladder time starts at 2 rather than 1: a 10-square climb gives 2 + 10/10 = 3 seconds for
        // each half of the dissolve, about 6 seconds in all.
        float timeToClimbLadder = 2 + (playerControl.snlTargetPosition - playerControl.currentStairPosition) / 10;
        float i = 0.0f;
        float rate = 1 / timeToClimbLadder;
        Vector3 fromPos = player.position;
        Vector3 toPos = target;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        config.animator.SetTrigger("LadderStart");
        yield return new WaitForSeconds(1.01f);
        config.animator.SetTrigger("LadderMiddle");
        yield return new WaitForSeconds(0.5f);


        while (i < 1)
        {
            i += rate * Time.deltaTime;
            // The shader property follows i frame by frame; the king stays in place while it
            // rises.
            dissol.SetFloat("_Level", i);
            yield return 0;
        }
        // The jump happens between the two loops, so the piece changes square while _Level is at
        // its peak.
        player.position = toPos;
        playerControl.currentStairPosition = playerControl.snlTargetPosition;
        // The second loop counts i back down from wherever the first loop left it, reversing the
        // dissolve at the same rate.
        while (i > 0f)
        {
            i -= rate * Time.deltaTime;
            dissol.SetFloat("_Level", i);
            yield return 0;
        }

        config.animator.SetTrigger("LadderOver");
        yield return new WaitForSeconds(0.5f);
        // The original material comes back 0.5 seconds after LadderOver, and only then does the
        // turn pass.
        skinRenderer.material = originle;
        ChangeTurn();
    }
}
