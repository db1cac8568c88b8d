/*
 * Animates the mode selection buttons. Choosing multiplayer or network multiplayer hides the other
 * buttons, slides the chosen one to y 82 and fades in the playerSelection group, and OnBack
 * reverses this. isPlayerSelectionActivated records that a choice is open, so OnBack acts only
 * then. MoveObject is the shared tween for position and alpha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ModeSelectionView2 : MonoBehaviour
{
    public GameObject singlePlayer;
    public GameObject multiPlayer;
    public GameObject networkMultiPlayer;
    public CanvasGroup playerSelection;

    private bool isPlayerSelectionActivated;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSinglePlayer()
    {

    }

    public void OnBack()
    {
        if (isPlayerSelectionActivated)
        {
            isPlayerSelectionActivated = false;
            // Both buttons move back, and both coroutines fade the same CanvasGroup to 0 at the
            // same rate; each one re-enables all three buttons when it ends.
            StartCoroutine(MoveObject(multiPlayer.transform, -120, true, 0.3f));
            StartCoroutine(MoveObject(networkMultiPlayer.transform, -322, true, 0.3f));
        }
    }

    public void OnMultiPlayer()
    {
        activeOrDeactiveObject(singlePlayer, false);
        activeOrDeactiveObject(networkMultiPlayer, false);
        StartCoroutine(MoveObject(multiPlayer.transform, 82, false, 0.3f));
        isPlayerSelectionActivated = true;
    }

    public void OnNetworkMultiPlayer()
    {
        activeOrDeactiveObject(singlePlayer, false);
        activeOrDeactiveObject(multiPlayer, false);
        StartCoroutine(MoveObject(networkMultiPlayer.transform, 82, false, 0.3f));
        isPlayerSelectionActivated = true;
    }

    void activeOrDeactiveObject(GameObject objectToActiveOrDeactive, bool canActive)
    {
        objectToActiveOrDeactive.SetActive(canActive);
    }

    /// <summary>
    /// Lerps the local y and the group alpha from their current values over time seconds, e.g. 0.3
    /// s at 60 fps takes about 18 frames. Mathf.Lerp clamps its t, so i overshooting 1 still lands
    /// exactly on the targets.
    /// </summary>
    IEnumerator MoveObject(Transform objectToMove, float targetYPos, bool isFromBack, float time = 0.3f)
    {
        float targetAlpha;
        if (isFromBack)
        {
            targetAlpha = 0;
        }
        else
        {
            targetAlpha = 1;
        }

        float i = 0.0f;
        Vector3 tempPos = objectToMove.localPosition;
        float tempYPos = tempPos.y;
        float tempAlpha = playerSelection.alpha;

        while (i < 1.0)
        {
            i += Time.deltaTime / time;
            playerSelection.alpha = Mathf.Lerp(tempAlpha, targetAlpha, i);
            tempPos.y = Mathf.Lerp(tempYPos, targetYPos, i);
            objectToMove.localPosition = tempPos;
            yield return 0;
        }

        // The buttons are re-enabled only after the backward move has finished.
        if (isFromBack)
        {
            activeOrDeactiveObject(singlePlayer, true);
            activeOrDeactiveObject(multiPlayer, true);
            activeOrDeactiveObject(networkMultiPlayer, true);
        }
    }
}
