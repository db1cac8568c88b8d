/*
 * Acts as a global UI helper reached through a static instance set in Awake. It runs timed move
 * and scale animations as coroutines shaped by one animation curve. It also pauses and resumes the
 * game by changing the time scale, a pause screen and the global audio volume. Ctrl+Q pauses, and
 * pausing saves the current time scale so resuming can restore it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager2 : MonoBehaviour
{
    public static UIManager2 instance;
    public ScoreEffectView scoreEffectPanel;
    public AnimationCurve diceRollCurve;
    public GameObject photonManagerPrefab;
    public GameObject pauseGameScreen;
    public float originalTimeScale = 0;
    public UIScreens currentScreen;
    private void Awake()
    {
        instance = this;
        // Caps the frame rate at 42 frames per second.
        Application.targetFrameRate = 42;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q) && Input.GetKey(KeyCode.LeftControl))
        {
            PauseGame();
        }
    }

    public void MoveAnObject(Transform objectToMove, Vector3 targetPosition, Vector3 targetScale, float time = 0.5f)
    {
        StartCoroutine(MoveObject(objectToMove, targetPosition, targetScale, time));
    }
    public void ScaleAnObject(Transform objectToScale, Vector3 targetScale, bool canDeactivate = false, float time = 0.5f)
    {
        StartCoroutine(ScaleUpAnyObject(objectToScale, targetScale, canDeactivate, time));
    }
    IEnumerator MoveObject(Transform objectToMove, Vector3 targetPosition, Vector3 targetScale, float time)
    {
        float i = 0.0f;
        Vector3 tempPosition = objectToMove.localPosition;
        Vector3 tempScale = objectToMove.localScale;
        while (i < 1.0f)
        {
            // Progress grows by frame time over duration, so a time of 0.5 reaches 1 in about half
            // a second. Because it uses scaled delta time, these animations stop while the game is
            // paused.
            i += Time.deltaTime / time;
            // The curve reshapes progress before lerping, and Vector3.Lerp clamps it to 0..1.
            objectToMove.localPosition = Vector3.Lerp(tempPosition, targetPosition, diceRollCurve.Evaluate(i));
            objectToMove.localScale = Vector3.Lerp(tempScale, targetScale, diceRollCurve.Evaluate(i));
            yield return 0;
        }
    }
    IEnumerator ScaleUpAnyObject(Transform objectToScale, Vector3 targetScale, bool canDeactivate = false, float time = 0.5f)
    {
        float i = 0.0f;
        Vector3 tempScale = objectToScale.transform.localScale;
        while (i < 1.0f)
        {
            i += Time.deltaTime / time;
            objectToScale.localScale = Vector3.Lerp(tempScale, targetScale, diceRollCurve.Evaluate(i));
            yield return 0;
        }
        // The object is deactivated only after the last scaling frame.
        if (canDeactivate)
        {
            objectToScale.gameObject.SetActive(false);
        }
    }
    public void OnDiceHelperDown()
    {
        DiceSwipeControl.Instance.isDiceHelperDown = true;
    }
    public void OnDiceHelperDrag()
    {

    }
    public void OnDiceHelperUp()
    {

    }
    public void PauseGame()
    {
        // Skipping this when the scale is already 0 keeps a second pause from overwriting the
        // saved scale with zero.
        if (Time.timeScale != 0)
            originalTimeScale = Time.timeScale;
        Time.timeScale = 0;
        pauseGameScreen.SetActive(true);
        AudioController.SetGlobalVolume(0);
    }
    public void ResumeGame()
    {
        Time.timeScale = originalTimeScale;
        pauseGameScreen.SetActive(false);
        AudioController.SetGlobalVolume(1);
    }
    public void GoToMainMenu()
    {
        // Going to the main menu sets the scale to 1 instead of the saved value.
        Time.timeScale = 1;
        pauseGameScreen.SetActive(false);
        AudioController.SetGlobalVolume(1);
    }

}
