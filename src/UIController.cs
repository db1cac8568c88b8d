/*
 * Coordinates the menu's moves between the main view and the character, dice and tower selection
 * views. Each Open method flies the camera to a preset point, shows the sub screen through
 * MainScreenPanel and plays AnimationHelper ins and outs. Each Close method reads the pick from
 * the matching sub screen singleton, hides the other items in that list and returns to the main
 * view. The currentCharacter, currentDice and currentTower fields hold the picks between views and
 * decide which list item stays visible.
 */
using UnityEngine;
using System.Collections;

public class UIController : MonoBehaviour
{
    public Transform cameraTransform;
    public Transform characterTransform;
    public Transform characterListParent;
    public Transform diceListParent;
    public Transform towerListParent;
    public AnimationHelper characterSelectionScreenAnimationHelper;
    public AnimationHelper topMainScreenPanelAnimationHelper;
    public AnimationHelper diceSelectionAnimationHelper;
    public AnimationHelper stairsSelectionAnimationHelper;
    public Transform currentCharacter;
    public Transform currentDice;
    public Transform currentTower;
    public AnimationCurve animationCurve;
    public Transform initialCameraPoint, characterSelectionPoint, DiceSelectionPoint, towerCameraPoint;
    public static UIController instance;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The inspector value is replaced by this object's own transform. Every camera move and
        // the CameraMapOrbiter lookup therefore act on the object this script sits on.
        cameraTransform = transform;
    }

    public void OpenCharacterSelectionView()
    {
        // The camera move and the panel animations start together; the move lasts 0.3 s.
        StartCoroutine(PerformCameraAnimation(characterSelectionPoint.position, characterSelectionPoint.rotation, 0.3f));
        MainScreenPanel.instance.OpenCharacterSelectionSubScreen();
        currentCharacter.GetComponent<AnimationHelper>().AnimateIn();
        topMainScreenPanelAnimationHelper.AnimateOut();
        characterSelectionScreenAnimationHelper.AnimateIn();
        ActivateCharacters();
    }

    public void CloseCharacterSelectionScreen()
    {
        characterSelectionScreenAnimationHelper.AnimateOut();
        // Read before DeActivateCharacters, which keeps active only the child equal to
        // currentCharacter. Also read before OpenMainMenuScreen, which animates that character
        // out.
        currentCharacter = CharacterSelectionSubScreen.instance.GetCurrentCharacter();
        // The sub screen stays active for 0.3 s, the same span as the camera move back.
        MainScreenPanel.instance.CloseCharacterSelectionSubScreenInSeconds(0.3f);
        DeActivateCharacters();
        OpenMainMenuScreen();
    }

    public void OpenDiceSelectionView()
    {
        StartCoroutine(PerformCameraAnimation(DiceSelectionPoint.position, DiceSelectionPoint.rotation, 0.3f));
        MainScreenPanel.instance.OpenDiceSelectionSubScreen();
        topMainScreenPanelAnimationHelper.AnimateOut();
        diceSelectionAnimationHelper.AnimateIn();
        ActivateAllDice();
    }

    public void CloseDiceSelectionView()
    {
        diceSelectionAnimationHelper.AnimateOut();
        currentDice = DiceSelectionSubScreen.instance.GetCurrentDice();
        MainScreenPanel.instance.CloseDiceSelectionSubScreenInSeconds(0.3f);
        DeActivateDice();
        OpenMainMenuScreen();
    }

    public void OpenTowerSelectionView()
    {
        StartCoroutine(PerformCameraAnimation(towerCameraPoint.position, towerCameraPoint.rotation, 0.3f));
        // Orbiting is switched on only after the 0.3 s move, so it starts from the tower camera
        // point rather than competing with the lerp each frame.
        StartCoroutine(StartRotatingAroundStairsAfter(0.3f));
        topMainScreenPanelAnimationHelper.AnimateOut();
        MainScreenPanel.instance.OpenStairsSelectionSubScreen();
        stairsSelectionAnimationHelper.AnimateIn();
        ActivateAllTowers();
    }

    public void CloseTowerSelectionView()
    {
        // Orbiting is turned off first so it stops moving the camera before the move back to the
        // initial point begins.
        cameraTransform.GetComponent<CameraMapOrbiter>().enabled = false;
        stairsSelectionAnimationHelper.AnimateOut();
        currentTower = TowerSelectionSubScreen.instance.GetCurrentTower();
        MainScreenPanel.instance.CloseStairsSelectionSubScreen(0.3f);
        DeActivateAllTowers();
        OpenMainMenuScreen();
    }

    public void OpenMainMenuScreen()
    {
        StartCoroutine(PerformCameraAnimation(initialCameraPoint.position, initialCameraPoint.rotation, 0.3f));
        currentCharacter.GetComponent<AnimationHelper>().AnimateOut();
        topMainScreenPanelAnimationHelper.AnimateIn();
    }

    // helper methods

    void ActivateCharacters()
    {
        for (int i = 0; i < characterListParent.childCount; i++)
        {
            characterListParent.GetChild(i).gameObject.SetActive(true);
        }
    }

    void DeActivateCharacters()
    {
        for (int i = 0; i < characterListParent.childCount; i++)
        {
            // Transforms are compared by reference; the current pick stays active and every other
            // child is hidden.
            if (characterListParent.GetChild(i) != currentCharacter)
            {
                characterListParent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void ActivateAllDice()
    {
        for(int i = 0; i< diceListParent.childCount; i++)
        {
            diceListParent.GetChild(i).gameObject.SetActive(true);
        }
    }

    void DeActivateDice()
    {
        for (int i = 0; i < diceListParent.childCount; i++)
        {
            if (diceListParent.GetChild(i) != currentDice)
            {
                diceListParent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void ActivateAllTowers()
    {
        for(int i=0; i< towerListParent.childCount;i++)
        {
            towerListParent.GetChild(i).gameObject.SetActive(true);
        }
    }

    void DeActivateAllTowers()
    {
        for (int i = 0; i < towerListParent.childCount; i++)
        {
            if (towerListParent.GetChild(i) != currentTower)
            {
                towerListParent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the camera toward toPosition while spinning it about its local x axis at 360 times
    /// rate degrees per second, one full turn over the run. With animationTime 0.3, rate is about
    /// 3.33, giving 1200 degrees per second for 0.3 s. The last frame can overshoot, so the end
    /// angles are set exactly afterwards.
    /// </summary>
    IEnumerator PerformFlipAndMoveToCameraAnimation(Vector3 toPosition, Vector3 toRotationAngle, float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        float totalRotationAngle = 360;
        Vector3 axis = Vector3.right;
        Vector3 initialPosition = cameraTransform.position;
        Vector3 initialRotation = currentCharacter.eulerAngles;
        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            cameraTransform.position = Vector3.Lerp(initialPosition, toPosition, animationCurve.Evaluate(timeCount));
            cameraTransform.Rotate(axis, totalRotationAngle * rate * Time.deltaTime);
            yield return 0;
        }
        cameraTransform.eulerAngles = toRotationAngle;
    }

    IEnumerator PerformCameraAnimation(Vector3 toPosition, Quaternion toRotation, float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        Vector3 initialPosition = cameraTransform.position;
        Quaternion initialRotation = cameraTransform.rotation;
        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            cameraTransform.position = Vector3.Lerp(initialPosition, toPosition, animationCurve.Evaluate(timeCount));
            // Both Lerp calls clamp t to 0..1. On the last frame, when timeCount has passed 1, the
            // camera settles on the target provided the curve reaches 1 at the end.
            cameraTransform.rotation = Quaternion.Lerp(initialRotation, toRotation, animationCurve.Evaluate(timeCount));
            yield return 0;
        }

    }

    /// <summary>
    /// Spins the given character one full turn about y over animationTime. It then restores the
    /// starting euler angles so frame-time rounding leaves no leftover angle.
    /// </summary>
    IEnumerator PerformCharacterAnimation(Transform currentCharacter, float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        float totalRotationAngle = 360;
        Vector3 axis = Vector3.up;
        Vector3 initialRotation = currentCharacter.eulerAngles;

        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            currentCharacter.Rotate(axis, totalRotationAngle * rate * Time.deltaTime);
            yield return 0;
        }
        currentCharacter.eulerAngles = initialRotation;
    }

    /// <summary>
    /// Slides a UI element by moveAmount from its current anchored position. The z of the sum is
    /// dropped when it is assigned back to the two-dimensional anchoredPosition.
    /// </summary>
    IEnumerator AnimateRectTransformToPosition(RectTransform currentTransform, Vector3 moveAmount, float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        Vector3 initialPosition = currentTransform.anchoredPosition;
        Vector3 newPosition = initialPosition + moveAmount;

        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            currentTransform.anchoredPosition = Vector3.Lerp(initialPosition, newPosition, animationCurve.Evaluate(timeCount));
            yield return 0;
        }
    }

    IEnumerator StartRotatingAroundStairsAfter(float time)
    {
        yield return new WaitForSeconds(time);
        cameraTransform.GetComponent<CameraMapOrbiter>().enabled = true;
    }
}
