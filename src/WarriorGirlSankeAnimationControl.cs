/*
 * Holds the state for the hand snake animation: a static Instance set on enable, an isEaten flag
 * that WarriorGirlSnake polls, and handlers that play sounds and toggle the renderer. DragBoy
 * starts DragBoyInDoor, which pulls the snake and the current player toward the camera's
 * walk-cycle point. DragBoyInDoor then waits on EndDragBoyInDoor, which restores the time scale
 * and sets isEaten.
 */
using System.Collections;
using UnityEngine;

public class WarriorGirlSankeAnimationControl : MonoBehaviour
{
    public static WarriorGirlSankeAnimationControl Instance;

    public bool isEaten;

    public AnimationCurve timescaleCurve;

    public SkinnedMeshRenderer renderer;

    public Transform snakeMouth;

    
    internal bool isSnakeMovebackward;
    internal bool isSnakeDragBoy;
    internal bool isScenematic;

    private void OnEnable()
    {
        // The most recently enabled instance replaces Instance, and nothing here clears it.
        Instance = this;

        Debug.Log("------------------- " + gameObject.name);
    }

    private void OnDestroy()
    {

    }

    public void OnEat()
    {

    }
    public void SnakeHiss()
    {
        SoundManager.soundInstance.SnakeHiss(snakeMouth);
        SoundManager.soundInstance.Scared(GameManager.Instance.currentPlayer.thisTransform, true);
    }
    public void SnakeDrag()
    {
        SoundManager.soundInstance.SnakeDrag(snakeMouth);
    }

    public void ViewSnake()
    {
        renderer.enabled = true;
    }

    public void HideSnake()
    {
        renderer.enabled = false;
    }

    public IEnumerator NotifyFade()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public void SlowDownTime()
    {
        isScenematic = true;
    }

    public void RearrangeTime()
    {

    }

    public void FasterTime()
    {
    }

    public void FreezTime()
    {
    }

    public void DragBoy()
    {
        StartCoroutine(DragBoyInDoor(AnimationController.instance.snake.transform, 2.3f));
    }

    public void SnakeWoose()
    {
    }

    public void EndAnimation()
    {
        isEaten = true;
    }

    void CloseThisDoor(Animator doorAnimator)
    {

        doorAnimator.SetBool("IsOpen", false);
    }

    /// <summary>
    /// Time.deltaTime is scaled by Time.timeScale, so lowering the scale here also slows i, and a
    /// ramp toward a value below 1 takes longer than time seconds. The line after the loop snaps to
    /// the exact target once i passes 1.
    /// </summary>
    IEnumerator TimeScaleFromTo(float from, float to, float time)
    {
        float rate = 1 / time;
        float i = 0;

        while (i < 1)
        {
            i += Time.deltaTime * rate;

            Time.timeScale = Mathf.Lerp(from, to, timescaleCurve.Evaluate(i));
            yield return 0;
        }
        Time.timeScale = to;
    }

    IEnumerator DragBoyInDoor(Transform target, float time)
    {
        float rate = 1 / time;
        float i = 0;

        // The drag goal is walkCycleVector at the dragged object's current height, so the drag
        // stays horizontal.
        Vector3 pos = CameraScenematic.instance.walkCycleVector.position;
        pos.y = target.position.y;

        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;

        SoundManager.soundInstance.Scared(GameManager.Instance.currentPlayer.thisTransform, true);

        SnakeDrag();

        while (i < 1)
        {

            i += Time.deltaTime * rate;
            // Each frame covers a fraction 1 - curve(1 - 0.4i) of the remaining gap from the
            // current position, with the curve sampled only between 1 and 0.6. With a linear
            // 0-to-1 curve, i = 0.5 gives 1 - 0.8 = 0.2 of the gap. The player is snapped onto the
            // dragged object every frame.
            target.position = Vector3.Lerp(target.position, pos, 1 - timescaleCurve.Evaluate(1 - i * .4f));
            GameManager.Instance.currentPlayer.thisTransform.position = target.position;

            // The door closes on the first frame past 55% of the drag while IsOpen is still set.
            if (i > .55f && currDor.GetBool("IsOpen"))
            {
                CloseThisDoor(currDor);
            }

            yield return 0;
        }
        yield return StartCoroutine(EndDragBoyInDoor());
    }

    IEnumerator EndDragBoyInDoor()
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        yield return new WaitForSeconds(1f);
        SoundManager.soundInstance.Scared(GameManager.Instance.currentPlayer.thisTransform, false);
        // Time scale is reset to the game's currently selected speed.
        Time.timeScale = GameManager.Instance.gameSpeeds[GameManager.Instance.currentGameSpeedIndex];
        isScenematic = false;
        // Setting isEaten here releases any coroutine polling it, such as
        // WarriorGirlSnake.SnakeAnimation.
        isEaten = true;
        CinematicAnimator.Instance.SnakeExit();
        yield return 0;
    }
}
