/*
 * Drives a carousel of characters: left and right presses step an index through charactersList's
 * children, slide the list to bring the chosen child into view, and pass the swipe-to-rotate
 * component from the old character to the new one. Other scripts read the choice through the
 * static instance and GetCurrentCharacter. Start captures the list position and rotation that
 * every later slide and reset is measured against.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectionSubScreen : MonoBehaviour
{
    public Transform charactersList;
    public AnimationCurve animationCurve;
    public Transform currentSelectedCharacter;
    public static CharacterSelectionSubScreen instance;

    /// <summary>
    /// Each step in the index shifts the list 4 units along local x, in the negative direction (see
    /// AnimateCharacterList).
    /// </summary>
    private Vector3 displacementAmount = new Vector3(4f,0,0);
    private int characterCount = 0;
    private Vector3 initialCharacterListPosition;
    private Quaternion initialRotationOfCharacters;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        initialCharacterListPosition = charactersList.localPosition;
        // Every character is later reset to this one rotation, taken from whichever character is
        // selected at Start.
        initialRotationOfCharacters = currentSelectedCharacter.rotation;
    }

    void OnEnable()
    {
        EnableSwipeMotionOfCurrentCharacter();
    }

    void OnDisable()
    {
        DisableSwipeMotionOfCurrentCharacter();
    }

    public void OnLeftButtonPressed()
    {
        if(characterCount > 0)
        {
            characterCount--;
            // The disable, reset and animate steps act on the old character before
            // SetCurrentSelectedCharacter swaps it. The reset coroutine therefore holds the old
            // transform and restores its rotation after 0.3 s.
            DisableSwipeMotionOfCurrentCharacter();
            StartCoroutine(ResetCharacterRotation(currentSelectedCharacter,0.3f));
            StartCoroutine(AnimateCharacterList(0.3f));
            SetCurrentSelectedCharacter();
            EnableSwipeMotionOfCurrentCharacter();
        }
    }

    public void OnRightButtonPressed()
    {
        if(characterCount < charactersList.childCount -1)
        {
            characterCount++;
            DisableSwipeMotionOfCurrentCharacter();
            StartCoroutine(ResetCharacterRotation(currentSelectedCharacter,0.3f));
            StartCoroutine(AnimateCharacterList(0.3f));
            SetCurrentSelectedCharacter();
            EnableSwipeMotionOfCurrentCharacter();
        }
    }

    public Transform GetCurrentCharacter()
    {
        return currentSelectedCharacter;
    }

    void SetCurrentSelectedCharacter()
    {
        currentSelectedCharacter = charactersList.GetChild(characterCount);
    }

    void EnableSwipeMotionOfCurrentCharacter()
    {
        currentSelectedCharacter.GetComponent<SwipeCharacterMotion>().enabled = true;
    }

    void DisableSwipeMotionOfCurrentCharacter()
    {
        SwipeCharacterMotion tempSwipeMotion = currentSelectedCharacter.GetComponent<SwipeCharacterMotion>();
        if (tempSwipeMotion != null)
        {
            tempSwipeMotion.enabled = false;
        }
    }

    IEnumerator AnimateCharacterList(float animationTime)
    {
        float timeCount = 0;
        float rate = 1 /animationTime;
        Vector3 initialPosition = charactersList.localPosition;
        // The target is measured from the start position, not the current one, so positions never
        // drift: index 2 gives initial x minus 8.
        Vector3 toPosition = initialCharacterListPosition + (displacementAmount * -characterCount);
        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            charactersList.localPosition = Vector3.Lerp(initialPosition, toPosition, animationCurve.Evaluate(timeCount));
            yield return 0;
        }
    }

    IEnumerator ResetCharacterRotation(Transform character, float time)
    {
        yield return new WaitForSeconds(time);
        character.rotation = initialRotationOfCharacters;
    }
}
