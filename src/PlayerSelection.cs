/*
 * Runs the character-selection carousel. Initialize spawns one copy of each
 * PlayerManager.characterTypes prefab, and InitialPlayerPlacement puts the copy at
 * DataManager.Instance.selectedCharacterIndex on characterPoint, with the others queued left and
 * right of leftRightAnchors. OpenSelectionPanel fades the panel in and brings the selected copy to
 * characterMiddleAnchor; MoveLeft and MoveRight change the shared selected index and replay the
 * layout, while isTransitionRunning blocks a new layout and repeated presses shorten
 * transitionTime instead. OnSelectCharacter either opens the shop for an unbought index 0 or
 * animates everything back and restores the render camera depth.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerSelection : MonoBehaviour
{
    public GameObject characterPoint;
    public Transform characterMiddleAnchor;
    public Transform playersParent;
    public Transform[] leftRightAnchors;
    public CanvasGroup selectionPanel;

    public AnimationCurve motionCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve angularCurve;

    public GameObject handInstructions;

    public GameObject leftPoint;
    public GameObject rightPoint;
    public GameObject floorBelowCharacter;

    public Text currentCharacterText;
    public Color startColor;
    public Color toColor;

    public Text selectButtonText;

    /// <summary>
    /// One spawned copy per characterTypes entry, in the same order, so an index here matches
    /// selectedCharacterIndex.
    /// </summary>
    private List<GameObject> playersQueue;

    /// <summary>
    /// True while a Controller*Animation coroutine runs; MoveLeft and MoveRight will not start a
    /// new layout while it is set.
    /// </summary>
    bool isTransitionRunning;
    /// <summary>
    /// Seconds per character move, kept between 0.05 and 0.5 by MoveLeft and MoveRight.
    /// AnimateEachCharacterAtPos reads it every frame, so shortening it also speeds up moves
    /// already running.
    /// </summary>
    float transitionTime = 0.5f;

    /// <summary>
    /// OnEnable runs before Start, so the first SetButtonText call happens before Initialize; it
    /// only reads DataManager and does not need playersQueue.
    /// </summary>
    void Start()
    {
        Initialize();
    }
    void OnEnable()
    {
        SetButtonText();
    }

    /// <summary>
    /// Arrow keys do the same as the move buttons. When neither is pressed, transitionTime eases
    /// back toward 0.5: from 0.05 with a 0.016 second frame it becomes 0.05 + 0.45 * 0.016 ≈ 0.057.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }
        else
        {
            transitionTime = Mathf.Lerp(transitionTime, 0.5f, Time.deltaTime);
        }
    }
    /// <summary>
    /// Needs Initialize to have filled playersQueue. Camera depth 4 stays in place until
    /// ControllerOutAnimation restores PlayerManager.playerRenderCameraDepth; the panel and
    /// carousel coroutines run side by side.
    /// </summary>
    public void OpenSelectionPanel()
    {
        PlayerManager.instance.playerRenderCamera.depth = 4;
        StartCoroutine(AnimatePanelIn(playersQueue[DataManager.Instance.selectedCharacterIndex].transform));
        StartCoroutine(ControllerStartAnimation());
        handInstructions.SetActive(false);
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Change Character", "Change Character", 1L);
        SetButtonText();
    }

    /// <summary>
    /// Index 0 is the purchasable character. If it is not bought, the panel is hidden at once and
    /// the character is snapped back to characterPoint with no animation, then the shop and
    /// purchase panels open.
    /// </summary>
    public void OnSelectCharacter()
    {
        if (DataManager.Instance.selectedCharacterIndex == 0 && !DataManager.Instance.isCharacterPurchased)
        {
            MainUIManager.instance.shopPanel.gameObject.SetActive(true);
            Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Special Character", "Special Character", 1L);
            selectionPanel.gameObject.SetActive(false);
            playersQueue[DataManager.Instance.selectedCharacterIndex].transform.SetParent(characterPoint.transform);
            playersQueue[DataManager.Instance.selectedCharacterIndex].transform.localPosition = Vector3.zero;
            MainUIManager.instance.characterPurchase.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(AnimatePanelOut(playersQueue[DataManager.Instance.selectedCharacterIndex].transform));
            StartCoroutine(ControllerOutAnimation());
        }
    }

    /// <summary>
    /// At index 0 the text slide and anchor turn are skipped, but the clamp keeps the index at 0
    /// and ControllerInAnimation still replays the layout.
    /// </summary>
    public void MoveLeft()
    {
        if (!isTransitionRunning)
        {
            if (DataManager.Instance.selectedCharacterIndex != 0)
            {
                FadeInOutText(rightPoint, leftPoint);
                // The middle anchor is set to 180 degrees about up, the heading AnimatePanelIn
                // turns it toward.
                characterMiddleAnchor.rotation = Quaternion.AngleAxis(180, Vector3.up);
            }

            // From index 0, clamp(-1, 0, Count - 1) stays 0.
            DataManager.Instance.selectedCharacterIndex = Mathf.Clamp(DataManager.Instance.selectedCharacterIndex - 1, 0, playersQueue.Count - 1);
            StartCoroutine(ControllerInAnimation());
        }
        else
        {
            // A press during a transition shortens transitionTime by 0.05 with a floor of 0.05;
            // from 0.5 it becomes 0.45.
            transitionTime = Mathf.Clamp(transitionTime - 0.05f, 0.05f, 0.5f);
        }
        SetButtonText();

    }

    public void MoveRight()
    {
        if (!isTransitionRunning)
        {
            // At the last index the text slide is skipped; the clamp below keeps the index there.
            if (DataManager.Instance.selectedCharacterIndex != playersQueue.Count - 1)
            {
                FadeInOutText(leftPoint, rightPoint);
                characterMiddleAnchor.rotation = Quaternion.AngleAxis(180, Vector3.up);
            }

            DataManager.Instance.selectedCharacterIndex = Mathf.Clamp(DataManager.Instance.selectedCharacterIndex + 1, 0, playersQueue.Count - 1);
            StartCoroutine(ControllerInAnimation());
        }
        else
        {
            transitionTime = Mathf.Clamp(transitionTime - 0.05f, 0.05f, 0.5f);
        }
        SetButtonText();

    }

    /// <summary>
    /// Reads the name from the PlayerManager prefab at the selected index, not from the spawned
    /// copy; the index must be in range.
    /// </summary>
    public void ChangeCurrentCharacterName()
    {
        currentCharacterText.text = string.Empty + PlayerManager.instance.characterTypes[DataManager.Instance.selectedCharacterIndex].transform.
            GetComponent<UICharacterConfig>().characterName;
    }

    /// <summary>
    /// The label slides toward startTarget, jumps to endTarget, then slides back to where it began.
    /// MoveLeft passes rightPoint then leftPoint, so the text leaves to the right and re-enters
    /// from the left; each half lasts transitionTime / 2.
    /// </summary>
    public void FadeInOutText(GameObject startTarget, GameObject endTarget)
    {
        StartCoroutine(FadeIn(transitionTime, startTarget.transform.position, endTarget.transform.position));
    }

    void SetButtonText()
    {
        Debug.LogWarning("Purchased...." + DataManager.Instance.isCharacterPurchased + " " + DataManager.Instance.selectedCharacterIndex);
        // Same condition OnSelectCharacter uses to decide between the shop and selection, so the
        // label matches what the button will do.
        if(DataManager.Instance.selectedCharacterIndex == 0 && !DataManager.Instance.isCharacterPurchased)
        {
            selectButtonText.text = "BUY";
        }
        else
        {
            selectButtonText.text = "Select";
        }
    }
    /// <summary>
    /// Spawn spacing of 400 units and scale 0.75 are provisional; InitialPlayerPlacement sets every
    /// copy's position and scale right after.
    /// </summary>
    void Initialize()
        {
        int counter = 0;

        playersQueue = new List<GameObject>();
        // Start with 0 index 
        foreach (var character in PlayerManager.instance.characterTypes)
        {
            var temp = Instantiate(character) as GameObject;
            temp.transform.SetParent(playersParent);
            temp.transform.localScale = Vector3.one * 0.75f;
            temp.transform.localPosition = (Vector3.zero + (Vector3.right * 400f) * counter);
            temp.transform.localRotation = Quaternion.identity;
            playersQueue.Add(temp);
            counter++;
        }

        InitialPlayerPlacement();

        // The counter is read, compared with 3, and written back one higher on every run, so the
        // hand hint shows only on the first three runs of Initialize.
        int instructionCounter = ObscuredPrefs.GetInt("PlayerSelectInstructionCounter", 0);
        handInstructions.SetActive((instructionCounter < 3));
        ObscuredPrefs.SetInt("PlayerSelectInstructionCounter", instructionCounter + 1);
    }

    /// <summary>
    /// Places copies without animation. Those before the selected index line up leftward from
    /// leftRightAnchors[0], 100 units per step: with currentIndex 3, copy 2 sits 100 left of the
    /// anchor and copy 0 sits 300 left. Copies after it go rightward from leftRightAnchors[1] the
    /// same way.
    /// </summary>
    void InitialPlayerPlacement()
    {
        int currentIndex = DataManager.Instance.selectedCharacterIndex;

        Debug.LogWarning("GG :- " + DataManager.Instance.selectedCharacterIndex);

        int i = 0;
        for (; i < currentIndex; i++)
        {
            playersQueue[i].transform.SetParent(playersParent);
            playersQueue[i].transform.position = (leftRightAnchors[0].transform.position + Vector3.left * 100f * ((currentIndex) - i));
            playersQueue[i].transform.localScale = Vector3.one;
        }

        // The selected copy sits at characterPoint's origin with identity local rotation;
        // selectedCharacterIndex must be a valid index into playersQueue.
        playersQueue[currentIndex].transform.SetParent(characterPoint.transform);
        playersQueue[currentIndex].transform.localPosition = (Vector3.zero);
        playersQueue[currentIndex].transform.localRotation = Quaternion.identity;
        playersQueue[currentIndex].transform.localScale = Vector3.one;

        for (i = currentIndex + 1; i < playersQueue.Count; i++)
        {
            playersQueue[i].transform.SetParent(playersParent);
            playersQueue[i].transform.position = (leftRightAnchors[1].transform.position + Vector3.right * 100f * (i - currentIndex));
            playersQueue[i].transform.localScale = Vector3.one;
        }
    }


    /// <summary>
    /// rate = 1 / (time / 2), so time 0.5 gives rate 4 and a 0.25 second half. Color goes from
    /// startColor to toColor while the position follows motionCurve.
    /// </summary>
    IEnumerator FadeIn(float time, Vector3 targetPosition, Vector3 endPosition)
    {
        float rate = (1f / (time / 2f));
        float i = 0f;
        Vector3 startingPosition = currentCharacterText.transform.position;

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            currentCharacterText.color = Color.Lerp(startColor, toColor, i);
            currentCharacterText.transform.position = Vector3.Lerp(startingPosition, targetPosition, motionCurve.Evaluate(i));
            yield return 0;
        }

        // The label snaps to the far side and gets the new name before FadeOut brings it back.
        // FadeOut uses the current transitionTime, which may differ from the time passed in here.
        currentCharacterText.transform.position = endPosition;
        ChangeCurrentCharacterName();
        StartCoroutine(FadeOut(transitionTime, startingPosition));
    }

    /// <summary>
    /// Reverses the color back to startColor while moving the label to targetPosition.
    /// </summary>
    IEnumerator FadeOut(float time, Vector3 targetPosition)
    {
        float rate = (1f / (time / 2f));
        float i = 0f;
        Vector3 startingPosition = currentCharacterText.transform.position;

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            currentCharacterText.color = Color.Lerp(toColor, startColor, i);
            currentCharacterText.transform.position = Vector3.Lerp(startingPosition, targetPosition, motionCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Staggered layout for a carousel step: left neighbours start first, the selected copy 0.2 *
    /// transitionTime later, the right neighbours after another 0.2 * transitionTime, and the lock
    /// clears after a further transitionTime, 0.7 seconds in all at 0.5.
    /// </summary>
    IEnumerator ControllerInAnimation()
    {
        isTransitionRunning = true;
        int currentIndex = DataManager.Instance.selectedCharacterIndex;
        if (currentIndex != 0)
        {
            int i = 0;
            for (; i < currentIndex; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                // Offsets use (currentIndex - 1) - i, so the nearest left neighbour lands exactly
                // on the anchor: with currentIndex 3, copy 2 goes to the anchor and copy 0 to 200
                // units left.
                Vector3 pos = leftRightAnchors[0].transform.position + Vector3.left * 100f * ((currentIndex - 1) - i);
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[0].transform.rotation));
            }
        }

        yield return new WaitForSeconds(transitionTime * 0.2f);

        // Parenting to characterMiddleAnchor makes the selected copy follow any later turn of that
        // anchor.
        playersQueue[currentIndex].transform.SetParent(characterMiddleAnchor);
        StartCoroutine(AnimateEachCharacterAtPos(playersQueue[currentIndex].transform, characterMiddleAnchor.position, characterMiddleAnchor.rotation));

        yield return new WaitForSeconds(transitionTime * 0.2f);

        if (currentIndex != playersQueue.Count - 1)
        {
            for (int i = currentIndex + 1; i < playersQueue.Count; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                // The first right neighbour, i = currentIndex + 1, lands exactly on
                // leftRightAnchors[1].
                Vector3 pos = leftRightAnchors[1].transform.position + Vector3.right * 100f * (i - (currentIndex + 1));
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[1].transform.rotation));
            }
        }

        yield return new WaitForSeconds(transitionTime);

        isTransitionRunning = false;
    }

    /// <summary>
    /// Same neighbour layout as ControllerInAnimation, but all at once and without moving the
    /// selected copy, since AnimatePanelIn brings that one to the middle anchor.
    /// </summary>
    IEnumerator ControllerStartAnimation()
    {
        isTransitionRunning = true;
        int currentIndex = DataManager.Instance.selectedCharacterIndex;
        if (currentIndex != 0)
        {
            int i = 0;
            for (; i < currentIndex; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                Vector3 pos = leftRightAnchors[0].transform.position + Vector3.left * 100f * ((currentIndex - 1) - i);
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[0].transform.rotation));
            }
        }

        if (currentIndex != playersQueue.Count - 1)
        {
            for (int i = currentIndex + 1; i < playersQueue.Count; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                Vector3 pos = leftRightAnchors[1].transform.position + Vector3.right * 100f * (i - (currentIndex + 1));
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[1].transform.rotation));
            }
        }

        yield return new WaitForSeconds(transitionTime);

        isTransitionRunning = false;
    }


    /// <summary>
    /// Uses the wider spacing of InitialPlayerPlacement: currentIndex - i and i - currentIndex, so
    /// each neighbour sits one step further out than in the open carousel, e.g. copy 2 of
    /// currentIndex 3 ends 100 units left of the anchor.
    /// </summary>
    IEnumerator ControllerOutAnimation()
    {
        isTransitionRunning = true;
        int currentIndex = DataManager.Instance.selectedCharacterIndex;
        if (currentIndex != 0)
        {
            int i = 0;
            for (; i < currentIndex; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                Vector3 pos = leftRightAnchors[0].transform.position + Vector3.left * 100f * ((currentIndex - 0) - i);
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[0].transform.rotation));
            }
        }

        if (currentIndex != playersQueue.Count - 1)
        {
            for (int i = currentIndex + 1; i < playersQueue.Count; i++)
            {
                playersQueue[i].transform.SetParent(playersParent);
                Vector3 pos = leftRightAnchors[1].transform.position + Vector3.right * 100f * (i - (currentIndex));
                StartCoroutine(AnimateEachCharacterAtPos(playersQueue[i].transform, pos, leftRightAnchors[1].transform.rotation));
            }
        }
        yield return new WaitForSeconds(transitionTime);
        isTransitionRunning = false;
        // Camera depth returns to its default only after the move time has passed, undoing the 4
        // set in OpenSelectionPanel.
        PlayerManager.instance.playerRenderCamera.depth = PlayerManager.playerRenderCameraDepth;
    }

    /// <summary>
    /// Moves one copy by motionCurve and eases its scale to Vector3.one and its rotation by
    /// angularCurve. Start values are captured once, so each frame interpolates from the original
    /// pose.
    /// </summary>
    IEnumerator AnimateEachCharacterAtPos(Transform target, Vector3 toPos, Quaternion toRotation)
    {
        float rate = 1.0f / transitionTime;
        float i = 0.0f;

        Vector3 initPos = target.position;
        Vector3 initScale = target.localScale;
        Quaternion initRot = target.rotation;

        while (i < 1.0f)
        {
            // Recomputed every frame so a shortened transitionTime speeds up a move already in
            // progress.
            rate = 1.0f / transitionTime;
            i += rate * Time.deltaTime;
            target.position = Vector3.Lerp(initPos, toPos, motionCurve.Evaluate(i));
            target.localScale = Vector3.Lerp(initScale, Vector3.one, angularCurve.Evaluate(i));
            target.rotation = Quaternion.Slerp(initRot, toRotation, angularCurve.Evaluate(i));
            yield return 0;
        }

    }

    /// <summary>
    /// Fixed rate 2, so the panel-in takes 0.5 seconds whatever transitionTime is.
    /// </summary>
    IEnumerator AnimatePanelIn(Transform target)
    {
        float rate = 2f;
        float i = 0.0f;

        selectionPanel.gameObject.SetActive(true);

        Vector3 initPos = target.position;
        Quaternion initRot = target.rotation;
        // SetParent keeps the world position by default, and initPos is taken first, so the copy
        // starts its move from where it stood.
        target.SetParent(characterMiddleAnchor);
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            selectionPanel.alpha = alphaCurve.Evaluate(i);
            // The anchor's y angle goes from 540 to 180, one full extra turn, ending on the
            // heading MoveLeft and MoveRight also set.
            characterMiddleAnchor.eulerAngles = Vector3.Lerp(new Vector3(0f, 540f, 0f), new Vector3(0f, 180f, 0f), motionCurve.Evaluate(i));
            target.transform.position = Vector3.Lerp(initPos, characterMiddleAnchor.position, motionCurve.Evaluate(i));
            target.transform.rotation = Quaternion.Slerp(initRot, characterMiddleAnchor.rotation, angularCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Also 0.5 seconds; the alpha runs as 1 minus alphaCurve, the reverse of AnimatePanelIn.
    /// </summary>
    IEnumerator AnimatePanelOut(Transform target)
    {
        float rate = 2f;
        float i = 0.0f;

        Vector3 initPos = target.position;
        Quaternion initRot = target.rotation;
        target.SetParent(characterPoint.transform);
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            selectionPanel.alpha = 1 - alphaCurve.Evaluate(i);
            target.transform.position = Vector3.Lerp(initPos, characterPoint.transform.position, motionCurve.Evaluate(i));
            target.transform.rotation = Quaternion.Slerp(initRot, characterPoint.transform.rotation, angularCurve.Evaluate(i));
            yield return 0;
        }
        // The panel is deactivated only after the fade ends, so it stays visible while fading out.
        selectionPanel.gameObject.SetActive(false);
    }
}
